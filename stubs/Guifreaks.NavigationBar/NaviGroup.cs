// Stand-in for the Guifreaks.NavigationBar library, which no package registry serves.
// Written from the calls that EasyNaviBar makes: only the members it uses.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guifreaks.NavigationBar
{
    /// <summary>
    /// A collapsible group: its Caption is drawn in a header strip in the top padding, and a
    /// click on the header toggles Expanded. Collapsed it shows only the header.
    /// </summary>
    public class NaviGroup : Panel
    {
        private string caption;
        private bool expanded = true;
        private int expandedHeight = 100;

        public NaviGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public NaviGroup(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Invalidate(); }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; Height = expanded ? expandedHeight : Padding.Top; }
        }

        public int ExpandedHeight
        {
            get { return expandedHeight; }
            set
            {
                expandedHeight = value;
                if (expanded)
                    Height = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle header = new Rectangle(0, 0, ClientSize.Width, Padding.Top);
            e.Graphics.FillRectangle(SystemBrushes.GradientInactiveCaption, header);
            using (Font bold = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, (expanded ? "- " : "+ ") + caption, bold, header,
                    SystemColors.ControlText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Y < Padding.Top)
                Expanded = !Expanded;
        }
    }
}
