// Stand-in for the Flobbster.Windows.Forms PropertyBag library, which no package registry serves.
// Written from ENBBaseControl's calls: only the members it uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Flobbster.Windows.Forms
{
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; private set; }
        public object Value { get; set; }
    }

    public class PropertySpec
    {
        public PropertySpec(string name, Type type, string category, string description, object defaultValue)
        {
            Name = name;
            Type = type;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public string Category { get; private set; }
        public string Description { get; private set; }
        public object DefaultValue { get; private set; }
        public Attribute[] Attributes { get; set; }
        public string ConverterTypeName { get; set; }
    }

    public class PropertySpecCollection : Collection<PropertySpec>
    {
        // the index of the spec with that name, -1 when there is none
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Name == name)
                    return i;
            return -1;
        }
    }

    /// <summary>
    /// Shows its specs as properties to a PropertyGrid; values are read and written through the
    /// GetValue and SetValue events.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        private readonly PropertySpecCollection properties = new PropertySpecCollection();

        public PropertySpecCollection Properties { get { return properties; } }
        public string DefaultProperty { get; set; }

        public event PropertySpecEventHandler GetValue;
        public event PropertySpecEventHandler SetValue;

        protected virtual void OnGetValue(PropertySpecEventArgs e)
        {
            if (GetValue != null)
                GetValue(this, e);
        }

        protected virtual void OnSetValue(PropertySpecEventArgs e)
        {
            if (SetValue != null)
                SetValue(this, e);
        }

        // one descriptor for a spec, built from the spec's attributes as they are now
        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag bag;
            private readonly PropertySpec spec;

            public PropertySpecDescriptor(PropertySpec spec, PropertyBag bag)
                : base(spec.Name, spec.Attributes.Concat(new Attribute[] { new CategoryAttribute(spec.Category), new DescriptionAttribute(spec.Description) }).ToArray())
            {
                this.bag = bag;
                this.spec = spec;
            }

            public override Type ComponentType { get { return bag.GetType(); } }
            public override Type PropertyType { get { return spec.Type; } }
            public override bool IsReadOnly { get { return Attributes.Contains(ReadOnlyAttribute.Yes); } }

            public override TypeConverter Converter
            {
                get
                {
                    if (spec.ConverterTypeName == null)
                        return base.Converter;
                    return (TypeConverter)Activator.CreateInstance(Type.GetType(spec.ConverterTypeName, true));
                }
            }

            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(spec, spec.DefaultValue);
                bag.OnGetValue(e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                bag.OnSetValue(new PropertySpecEventArgs(spec, value));
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertySpec spec in properties)
            {
                PropertyDescriptor pd = new PropertySpecDescriptor(spec, this);
                if (attributes == null || attributes.All(a => pd.Attributes.Contains(a)))
                    list.Add(pd);
            }
            return new PropertyDescriptorCollection(list.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return DefaultProperty == null ? null : GetProperties().Find(DefaultProperty, false);
        }

        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
    }
}
