/*
 * Tests the PropertyGrid kind of control, whose rows are declared with AddProperty and whose
 * values live in the host's Sink. The grid reads each value through OnGetPropertyValue and writes
 * it back through OnSetPropertyValue, keyed by property name. Results are checked in two ways:
 * through the grid's own GridItem tree, and through TypeDescriptor on the grid's SelectedObject,
 * which shows the types, read-only flags and converters the control built.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EasyNaviBar.Tests
{
    public class PropertyGridTests
    {
        /// <summary>
        /// Gives each test a band and a grid with the id "pg"; the caller disposes the Host.
        /// </summary>
        static Host GridHost()
        {
            Host host = new Host();
            host.Bar.AddBand("b", "Band");
            host.Bar.AddControl("b", null, "pg", ENBControlType.PropertyGrid, "", null);
            return host;
        }

        // the grid's own row for a property
        static GridItem Row(PropertyGrid grid, string label)
        {
            // The climb from the selected item up to the root lets the search cover every
            // category, not just the branch that is currently selected.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            // Returns null when no row has that label, which is how a hidden property is detected.
            return Rows(root).FirstOrDefault(i => i.Label == label);
        }

        static System.Collections.Generic.IEnumerable<GridItem> Rows(GridItem item)
        {
            foreach (GridItem child in item.GridItems)
            {
                yield return child;
                foreach (GridItem row in Rows(child))
                    yield return row;
            }
        }

        [Fact]
        public void GridShowsValuesFromTheSinkAndWritesToIt()
        {
            using (Host host = GridHost())
            {
                // The value is put in the sink before the row exists, and the row's value shows
                // that the grid reads it from the sink.
                host.Sink.Values["Name"] = "Alice";
                host.Bar.AddProperty("pg", "Name", "STRING", "Person", "The name", "");
                host.Bar.AddProperty("pg", "Age", "LONG", "Person", "The age", 0);
                PropertyGrid grid = host.Find<PropertyGrid>();
                Assert.Equal("Alice", Row(grid, "Name").Value);

                PropertyDescriptor age = TypeDescriptor.GetProperties(grid.SelectedObject)["Age"];
                // Writing through the property descriptor reaches the sink as an int stored under
                // "Age".
                age.SetValue(grid.SelectedObject, 7);
                Assert.Equal(7, host.Sink.Values["Age"]);
                host.Sink.Values["Name"] = "Bob";
                // Rows read from the sink again only after a refresh, so the changed name appears
                // only after this call.
                host.Bar.RefreshPropertyGrid("pg");
                Assert.Equal("Bob", Row(grid, "Name").Value);
                Assert.Equal(7, Row(grid, "Age").Value);

                host.Bar.SetDefaultProperty("pg", "Age");
                Assert.Equal("Age", TypeDescriptor.GetDefaultProperty(grid.SelectedObject).Name);
            }
        }

        [Fact]
        public void HostTypeNamesMapToDotNetTypes()
        {
            using (Host host = GridHost())
            {
                // Type names match regardless of case, so "long" works too; LONG and DATE both
                // become int, and a name not in the mapping, such as "System.Decimal", is loaded
                // as a .NET type.
                string[] names = { "STRING", "long", "DATE", "ULONG", "SHORT", "BYTE", "REAL", "SREAL", "System.Decimal" };
                Type[] types = { typeof(string), typeof(int), typeof(int), typeof(uint), typeof(short), typeof(byte), typeof(double), typeof(float), typeof(decimal) };
                foreach (string name in names)
                    host.Bar.AddProperty("pg", name, name, "Types", "", null);
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(host.Find<PropertyGrid>().SelectedObject);
                Assert.Equal(types, names.Select(n => props[n].PropertyType));
                // An unknown type name throws TypeLoadException.
                Assert.Throws<TypeLoadException>(() => host.Bar.AddProperty("pg", "Bad", "NoSuchType", "Types", "", null));
            }
        }

        [Fact]
        public void ReadOnlyAndVisibleChangeOnlyOnAChange()
        {
            using (Host host = GridHost())
            {
                host.Bar.AddProperty("pg", "Name", "STRING", "Person", "The name", "");
                host.Bar.AddProperty("pg", "Age", "LONG", "Person", "The age", 0);
                PropertyGrid grid = host.Find<PropertyGrid>();
                int reloads = 0;
                grid.SelectedObjectsChanged += delegate { reloads++; };

                // Setting a flag to the value it already has does not reload the grid, so the
                // counter stays at 0.
                host.Bar.SetPropertyReadOnly("pg", "Name", false);
                host.Bar.SetPropertyVisible("pg", "Name", true);
                Assert.Equal(0, reloads);
                host.Bar.SetPropertyReadOnly("pg", "Name", true);
                Assert.True(Row(grid, "Name").PropertyDescriptor.IsReadOnly);
                host.Bar.SetPropertyVisible("pg", "Name", false);
                Assert.Null(Row(grid, "Name"));
                Assert.NotNull(Row(grid, "Age"));
                // The two real changes count four reloads between them; the hidden row is gone
                // while "Age" is still there.
                Assert.Equal(4, reloads);
                // An unknown property name throws ArgumentOutOfRangeException from both setters.
                Assert.Throws<ArgumentOutOfRangeException>(() => host.Bar.SetPropertyReadOnly("pg", "None", true));
                Assert.Throws<ArgumentOutOfRangeException>(() => host.Bar.SetPropertyVisible("pg", "None", true));
            }
        }

        [Fact]
        public void ComboListsReachTheGridThroughListConverter()
        {
            using (Host host = GridHost())
            {
                host.Bar.AddProperty("pg", "Colour", "STRING", "Person", "A colour", "");
                host.Bar.SetPropertyCombo("pg", "Colour", new object[] { "Red", 2, null });
                PropertyGrid grid = host.Find<PropertyGrid>();
                GridItem row = Row(grid, "Colour");
                // The GridItem for the row is cast to ITypeDescriptorContext, which the
                // converter's standard-value calls expect.
                ITypeDescriptorContext context = (ITypeDescriptorContext)row;
                TypeConverter converter = row.PropertyDescriptor.Converter;
                Assert.IsType<TypeConverters.ListConverter>(converter);
                Assert.True(converter.GetStandardValuesSupported(context));
                // ListConverter turns each entry into a string, so 2 becomes "2" and null becomes
                // "".
                Assert.Equal(new object[] { "Red", "2", "" }, converter.GetStandardValues(context).Cast<object>());
                // A value that is not an array is rejected with an ArgumentException.
                Assert.Throws<ArgumentException>(() => host.Bar.SetPropertyCombo("pg", "Colour", "Red"));
            }
        }
    }
}
