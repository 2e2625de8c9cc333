/*
 * Supplies property-grid drop-down lists for properties of the PropertyBagEx being edited. The
 * property's name is looked up in that bag, and the bag's string list becomes the standard values.
 * A null list means the property has no drop-down.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace EasyNaviBar.TypeConverters
{
    static class ConverterUtils
    {
        public static ENBBaseControl.PropertyBagEx GetPropertyBag(ITypeDescriptorContext context)
        {
            // Assumes the grid is editing a PropertyBagEx; any other instance makes this cast
            // throw.
            return (ENBBaseControl.PropertyBagEx)context.Instance;
        }

        public static string GetPropName(ITypeDescriptorContext context)
        {
            // The name comes from the context's property descriptor, which every grid context has.
            return context.PropertyDescriptor.Name;

        }
    }

    public class ListConverter : TypeConverter
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            string propName = ConverterUtils.GetPropName(context);
            ENBBaseControl.PropertyBagEx pb = ConverterUtils.GetPropertyBag(context);
            List<string> validstrings = pb.GetPropValues(propName);
            if (validstrings == null)
            {
                return null;
            }
            else
            {
                StandardValuesCollection values = new StandardValuesCollection(validstrings);
                return values;
            }
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            string propName = ConverterUtils.GetPropName(context);
            ENBBaseControl.PropertyBagEx pb = ConverterUtils.GetPropertyBag(context);
            // Uses the same lookup as GetStandardValues, so both methods agree on which properties
            // offer a list.
            bool bSupported = pb.GetPropValues(propName) != null;
            return bSupported;
        }

    }
}
