using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EasyNaviBar;

namespace Example
{
    /// <summary>
    /// The host's event sink: prints each event and keeps the property grid's values.
    /// </summary>
    class Sink : IENBControlEvents
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>
        {
            { "props.Name", "Alice" }, { "props.Age", 42 }, { "props.Colour", "Blue" }
        };

        public void OnControlClick(string controlId, bool state)
        {
            Console.WriteLine("OnControlClick({0}, {1})", controlId, state);
        }

        public void OnCollapsedChanged(bool collapse, int width)
        {
            Console.WriteLine("OnCollapsedChanged({0}, {1})", collapse, width);
        }

        public void OnActiveBandChanged(string id)
        {
            Console.WriteLine("OnActiveBandChanged({0})", id);
        }

        public object OnGetPropertyValue(string pgId, string prop)
        {
            object value;
            values.TryGetValue(pgId + "." + prop, out value);
            return value;
        }

        public void OnSetPropertyValue(string pgId, string prop, ref object value)
        {
            Console.WriteLine("OnSetPropertyValue({0}, {1}, {2})", pgId, prop, value);
            values[pgId + "." + prop] = value;
        }
    }

    /// <summary>
    /// Does the Visual Objects host's part: a form holds the bar, and a few bands, groups and
    /// controls are added.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ENBBaseControl bar = new ENBBaseControl();
            bar.Dock = DockStyle.Fill;
            bar.RegisterEventHandler(new Sink());

            bar.AddBand("mail", "Mail");
            bar.AddGroup("mail", "actions", "Actions", 110, true);
            bar.AddControl("mail", "actions", "new", ENBControlType.Button, "New message", null);
            bar.AddControl("mail", "actions", "send", ENBControlType.Button, "Send and receive", null);
            bar.AddControl("mail", "actions", "offline", ENBControlType.CheckBox, "Work offline", null);
            bar.AddGroup("mail", "folders", "Folders", 200, true);
            bar.AddControl("mail", "folders", "tree", ENBControlType.TreeView, "", null);
            bar.AddTreeNode("tree", "inbox", "Inbox", null, null, true);
            bar.AddTreeNode("tree", "work", "Work", null, "inbox", false);
            bar.AddTreeNode("tree", "sent", "Sent", null, null, false);

            bar.AddBand("props", "Properties");
            bar.AddControl("props", null, "props", ENBControlType.PropertyGrid, "", null);
            bar.AddProperty("props", "Name", "STRING", "Person", "The person's name", "");
            bar.AddProperty("props", "Age", "LONG", "Person", "The person's age", 0);
            bar.AddProperty("props", "Colour", "STRING", "Person", "A colour from the list", "");
            bar.SetPropertyCombo("props", "Colour", new object[] { "Red", "Green", "Blue" });

            bar.AddBand("notes", "Notes");
            bar.AddControl("notes", null, "link", ENBControlType.LinkLabel, "Project page", null);
            bar.SetLinkLabelURL("link", "http://localhost/", false);
            bar.AddControl("notes", null, "note", ENBControlType.TextBox, "A note", null);
            bar.SetTextBoxMultiline("note", true);
            bar.SetControlHeight("note", 80);

            Form form = new Form();
            form.Text = "EasyNaviBar";
            form.Size = new Size(300, 560);
            form.Controls.Add(bar);
            Application.Run(form);
        }
    }
}
