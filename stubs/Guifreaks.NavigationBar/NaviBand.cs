// Stand-in for the Guifreaks.NavigationBar library, which no package registry serves.
// Written from the calls that EasyNaviBar makes: only the members it uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Guifreaks.NavigationBar
{
    /// <summary>
    /// One band of the bar: the band itself is the client area that takes the content, and its
    /// button sits at the bottom of the bar.
    /// </summary>
    public class NaviBand : Panel
    {
        private readonly NaviButton button;
        private bool visible = true;
        private Image largeImage;
        private Image smallImage;

        public NaviBand()
        {
            button = new NaviButton(this);
            BackColor = SystemColors.Window;
        }

        public NaviButton Button { get { return button; } }

        public Panel ClientArea { get { return this; } }

        /// <summary>
        /// Whether the band takes part in the bar and shows a button; only the active band is
        /// on screen.
        /// </summary>
        public new bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                NaviBar bar = Parent as NaviBar;
                if (bar != null)
                    bar.BandVisibleChanged();
            }
        }

        public Image LargeImage
        {
            get { return largeImage; }
            set { largeImage = value; button.Small = button.Small; }
        }

        public Image SmallImage
        {
            get { return smallImage; }
            set { smallImage = value; button.Small = button.Small; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // the bar's header shows the active band's text
            if (Parent != null)
                Parent.Invalidate();
        }
    }

    /// <summary>
    /// A band's button: large with LargeImage and the text, small with SmallImage (or the
    /// text's first letter). A click makes its band active.
    /// </summary>
    public class NaviButton : Button
    {
        private readonly NaviBand band;
        private bool small;

        public NaviButton(NaviBand band)
        {
            this.band = band;
            FlatStyle = FlatStyle.Flat;
            TabStop = false;
            TextAlign = ContentAlignment.MiddleLeft;
            ImageAlign = ContentAlignment.MiddleLeft;
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        /// <summary>
        /// Setting it lays the button out again with the band's current text and images.
        /// </summary>
        public bool Small
        {
            get { return small; }
            set
            {
                small = value;
                if (!small)
                    Text = band.Text;
                else if (band.SmallImage == null && !string.IsNullOrEmpty(band.Text))
                    Text = band.Text.Substring(0, 1);
                else
                    Text = "";
                Image = small ? band.SmallImage : band.LargeImage;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            NaviBar bar = band.Parent as NaviBar;
            if (bar != null)
                bar.ActiveBand = band;
        }
    }
}
