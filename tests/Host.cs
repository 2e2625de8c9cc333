using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EasyNaviBar;

namespace EasyNaviBar.Tests
{
    /// <summary>
    /// The host's event sink: records each event, and supplies and keeps property values.
    /// </summary>
    class Sink : IENBControlEvents
    {
        public readonly List<string> Events = new List<string>();
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void OnControlClick(string controlId, bool state) { Events.Add("Click " + controlId + " " + state); }
        public void OnCollapsedChanged(bool collapse, int width) { Events.Add("Collapsed " + collapse + " " + width); }
        public void OnActiveBandChanged(string id) { Events.Add("Band " + id); }

        public object OnGetPropertyValue(string pgId, string prop)
        {
            object value;
            Values.TryGetValue(prop, out value);
            return value;
        }

        public void OnSetPropertyValue(string pgId, string prop, ref object value) { Values[prop] = value; }
    }

    /// <summary>
    /// Does the host's part as the example does: a shown form holds the control, and a sink is
    /// registered.
    /// </summary>
    class Host : IDisposable
    {
        public readonly Form Form = new Form();
        public readonly ENBBaseControl Bar = new ENBBaseControl();
        public readonly Sink Sink = new Sink();

        public Host()
        {
            Form.Controls.Add(Bar);
            Form.Show();
            Bar.RegisterEventHandler(Sink);
        }

        // every control of type T under root, depth first
        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T t in All<T>(c))
                    yield return t;
            }
        }

        // a bitmap file for the image setters
        public static string ImageFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "enb-test.png");
            using (Bitmap bmp = new Bitmap(8, 8))
                bmp.Save(file);
            return file;
        }

        public T Find<T>(Func<T, bool> match = null) where T : Control
        {
            return All<T>(Bar).First(c => match == null || match(c));
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
