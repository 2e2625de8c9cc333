// Stand-in for the Guifreaks.NavigationBar library, which no package registry serves.
// Written from the calls that EasyNaviBar makes: only the members it uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Guifreaks.NavigationBar
{
    public enum NaviLayoutStyle
    {
        Blue,
        Silver,
        Olive,
        Black
    }

    /// <summary>
    /// What a user can change in the bar's layout; XmlSerializer round-trips it.
    /// </summary>
    public class NaviBarSettings
    {
        public bool Collapsed;
        public int VisibleLargeButtons;
        // index of the active band among the bar's bands, -1 for none
        public int ActiveBand = -1;
        public bool[] BandVisible = new bool[0];
    }

    /// <summary>
    /// The options menu that the bar's options button opens.
    /// </summary>
    public class NaviLayoutOff : ContextMenuStrip
    {
        public ToolStripMenuItem miShowMoreButtons = new ToolStripMenuItem("Show More Buttons");
        public ToolStripMenuItem miShowLessButtons = new ToolStripMenuItem("Show Fewer Buttons");
        public ToolStripMenuItem miShowMoreOptions = new ToolStripMenuItem("Navigation Pane Options...");
        public ToolStripMenuItem miAddOrRemoveButtons = new ToolStripMenuItem("Add or Remove Buttons");

        public NaviLayoutOff(NaviBar bar)
        {
            Items.AddRange(new ToolStripItem[] { miShowMoreButtons, miShowLessButtons, miShowMoreOptions, miAddOrRemoveButtons });
            miShowMoreButtons.Click += delegate { bar.VisibleLargeButtons++; };
            miShowLessButtons.Click += delegate
            {
                bar.VisibleLargeButtons = Math.Min(bar.VisibleLargeButtons, bar.Bands.Count(b => b.Visible)) - 1;
            };
            // the bands are listed anew each time the menu opens, checked while visible
            Opening += delegate
            {
                miAddOrRemoveButtons.DropDownItems.Clear();
                foreach (NaviBand band in bar.Bands)
                {
                    NaviBand b = band;
                    ToolStripMenuItem item = new ToolStripMenuItem(b.Text);
                    item.Checked = b.Visible;
                    item.Click += delegate { b.Visible = !b.Visible; };
                    miAddOrRemoveButtons.DropDownItems.Add(item);
                }
            };
        }
    }

    /// <summary>
    /// The active band's caption at the top, its client area below, and a button per visible
    /// band at the bottom: the first VisibleLargeButtons large, the rest small in one row.
    /// </summary>
    public class NaviBar : Control, ISupportInitialize
    {
        private const int HeaderHeight = 26;
        private const int LargeHeight = 32;
        private const int SmallSize = 26;
        private const int CollapsedWidth = 32;

        // header, header text, button, active button, border
        private static readonly Color[][] Palettes =
        {
            new[] { Color.FromArgb(89, 135, 214), Color.White, Color.FromArgb(203, 225, 252), Color.FromArgb(255, 213, 140), Color.FromArgb(0, 45, 150) },
            new[] { Color.FromArgb(168, 167, 191), Color.Black, Color.FromArgb(232, 232, 240), Color.FromArgb(255, 213, 140), Color.FromArgb(124, 124, 148) },
            new[] { Color.FromArgb(175, 192, 130), Color.Black, Color.FromArgb(236, 240, 213), Color.FromArgb(255, 213, 140), Color.FromArgb(96, 128, 88) },
            new[] { Color.FromArgb(83, 83, 83), Color.White, Color.FromArgb(200, 200, 200), Color.FromArgb(255, 213, 140), Color.FromArgb(40, 40, 40) }
        };

        private readonly List<NaviBand> bands = new List<NaviBand>();
        private readonly Button collapseButton = new Button();
        private readonly Button optionsButton = new Button();
        private readonly NaviLayoutOff layout;
        private NaviBand activeBand;
        private NaviLayoutStyle layoutStyle;
        private NaviBarSettings settings;
        private bool collapsed;
        private bool showCollapseButton = true;
        private bool showMoreOptionsButton = true;
        private int visibleLargeButtons = 4;
        private int expandedWidth;

        public event EventHandler ActiveBandChanged;

        public NaviBar(IContainer container)
        {
            container.Add(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            layout = new NaviLayoutOff(this);
            collapseButton.FlatStyle = FlatStyle.Flat;
            collapseButton.TabStop = false;
            collapseButton.Click += delegate { SetCollapsed(!collapsed); };
            optionsButton.FlatStyle = FlatStyle.Flat;
            optionsButton.TabStop = false;
            optionsButton.Text = ">";
            optionsButton.Click += delegate { layout.Show(optionsButton, new Point(0, optionsButton.Height)); };
            Controls.Add(collapseButton);
            Controls.Add(optionsButton);
        }

        internal IList<NaviBand> Bands { get { return bands; } }

        /// <summary>
        /// A change shows that band's client area and raises ActiveBandChanged once. Having no
        /// band active is not reported.
        /// </summary>
        public NaviBand ActiveBand
        {
            get { return activeBand; }
            set
            {
                if (value == activeBand)
                    return;
                activeBand = value;
                PerformLayout();
                Invalidate();
                if (value != null && ActiveBandChanged != null)
                    ActiveBandChanged(this, EventArgs.Empty);
            }
        }

        public bool Collapsed { get { return collapsed; } }

        public bool ShowCollapseButton
        {
            get { return showCollapseButton; }
            set { showCollapseButton = value; PerformLayout(); }
        }

        public bool ShowMoreOptionsButton
        {
            get { return showMoreOptionsButton; }
            set { showMoreOptionsButton = value; PerformLayout(); }
        }

        public int VisibleLargeButtons
        {
            get { return visibleLargeButtons; }
            set { visibleLargeButtons = Math.Max(0, value); PerformLayout(); }
        }

        public NaviLayoutStyle LayoutStyle
        {
            get { return layoutStyle; }
            set { layoutStyle = value; PerformLayout(); Invalidate(true); }
        }

        public NaviLayoutOff NaviLayout { get { return layout; } }

        /// <summary>
        /// Reading gives the layout as it is now; setting stores one for ApplySettings.
        /// </summary>
        public NaviBarSettings Settings
        {
            get
            {
                NaviBarSettings s = new NaviBarSettings();
                s.Collapsed = collapsed;
                s.VisibleLargeButtons = visibleLargeButtons;
                s.ActiveBand = bands.IndexOf(activeBand);
                s.BandVisible = bands.Select(b => b.Visible).ToArray();
                return s;
            }
            set { settings = value; }
        }

        public void ApplySettings()
        {
            if (settings == null)
                return;
            for (int i = 0; i < Math.Min(bands.Count, settings.BandVisible.Length); i++)
                bands[i].Visible = settings.BandVisible[i];
            VisibleLargeButtons = settings.VisibleLargeButtons;
            if (settings.ActiveBand >= 0 && settings.ActiveBand < bands.Count)
                ActiveBand = bands[settings.ActiveBand];
            SetCollapsed(settings.Collapsed);
        }

        public void AddBand(NaviBand band)
        {
            bands.Add(band);
            Controls.Add(band);
            Controls.Add(band.Button);
            PerformLayout();
        }

        public void RemoveBand(NaviBand band)
        {
            bands.Remove(band);
            Controls.Remove(band);
            Controls.Remove(band.Button);
            BandVisibleChanged();
        }

        // keeps a visible band active, when there is one
        internal void BandVisibleChanged()
        {
            if (activeBand == null || !activeBand.Visible || !bands.Contains(activeBand))
                ActiveBand = bands.FirstOrDefault(b => b.Visible);
            PerformLayout();
        }

        // narrows the bar to a strip, or widens it back, then lays it out for "Collapsed"
        private void SetCollapsed(bool value)
        {
            if (value == collapsed)
                return;
            collapsed = value;
            if (value)
            {
                expandedWidth = Width;
                Width = CollapsedWidth;
            }
            else
                Width = expandedWidth;
            PerformLayout(this, "Collapsed");
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Color[] colors = Palettes[(int)layoutStyle];
            int width = ClientSize.Width;
            collapseButton.Visible = showCollapseButton;
            collapseButton.Text = collapsed ? ">>" : "<<";
            collapseButton.SetBounds(width - HeaderHeight + 2, 2, HeaderHeight - 4, HeaderHeight - 4);
            optionsButton.Visible = showMoreOptionsButton && !collapsed;

            List<NaviBand> shown = bands.Where(b => b.Visible).ToList();
            int large = collapsed ? 0 : Math.Min(visibleLargeButtons, shown.Count);
            int y = ClientSize.Height;
            if (collapsed)
            {
                // a strip: every button small, one above the other
                for (int i = shown.Count - 1; i >= 0; i--)
                {
                    y -= SmallSize;
                    PlaceButton(shown[i], true, new Rectangle(0, y, width, SmallSize), colors);
                }
            }
            else
            {
                if (shown.Count > large || showMoreOptionsButton)
                {
                    y -= SmallSize;
                    for (int i = large; i < shown.Count; i++)
                        PlaceButton(shown[i], true, new Rectangle((i - large) * SmallSize, y, SmallSize, SmallSize), colors);
                    optionsButton.SetBounds(width - SmallSize, y, SmallSize, SmallSize);
                    optionsButton.BackColor = colors[2];
                }
                for (int i = large - 1; i >= 0; i--)
                {
                    y -= LargeHeight;
                    PlaceButton(shown[i], false, new Rectangle(0, y, width, LargeHeight), colors);
                }
            }

            foreach (NaviBand band in bands)
            {
                band.Button.Visible = band.Visible;
                ((Control)band).Visible = band == activeBand && !collapsed;
                if (band == activeBand)
                    band.SetBounds(1, HeaderHeight, width - 2, Math.Max(0, y - HeaderHeight));
            }
        }

        private void PlaceButton(NaviBand band, bool small, Rectangle bounds, Color[] colors)
        {
            NaviButton button = band.Button;
            button.Bounds = bounds;
            button.Small = small;
            button.BackColor = band == activeBand ? colors[3] : colors[2];
            button.FlatAppearance.BorderColor = colors[4];
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color[] colors = Palettes[(int)layoutStyle];
            Rectangle header = new Rectangle(0, 0, ClientSize.Width, HeaderHeight);
            using (Brush brush = new SolidBrush(colors[0]))
                e.Graphics.FillRectangle(brush, header);
            if (activeBand != null && !collapsed)
                using (Font bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(e.Graphics, activeBand.Text, bold, header, colors[1],
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (Pen pen = new Pen(colors[4]))
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
