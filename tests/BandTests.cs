/*
 * Exercises the band, group, settings and options-menu calls of ENBBaseControl through a Host,
 * which puts the control on a shown form and registers a Sink that records each event as a string.
 * Each test drives the public methods, then checks the NaviBar controls found by walking the
 * control tree, or the Sink's event list. Within a test the order of calls matters, because later
 * assertions rely on the state that earlier steps left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Guifreaks.NavigationBar;
using Xunit;

namespace EasyNaviBar.Tests
{
    public class BandTests
    {
        [Fact]
        public void BandsAreAddedSwitchedAndRemoved()
        {
            using (Host host = new Host())
            {
                // Only the first band raises an event, because it becomes the active one; the
                // third call reuses the id "mail" and is ignored, adding no band and keeping the
                // text "Mail".
                host.Bar.AddBand("mail", "Mail");
                host.Bar.AddBand("notes", "Notes");
                host.Bar.AddBand("mail", "Again");
                Assert.Equal(new[] { "Band mail" }, host.Sink.Events);
                Assert.Equal(new[] { "Mail", "Notes" }, Host.All<NaviBand>(host.Bar).Select(b => b.Text));
                Assert.Equal("mail", host.Bar.ActiveBand);

                // SetBandText also renames the band's button, so the button is then found by its
                // new text.
                host.Bar.SetBandText("notes", "Notebook");
                NaviButton notes = host.Find<NaviButton>(b => b.Text == "Notebook");
                // PerformClick takes the same path as a user's click: it switches the band and
                // reports "Band notes" to the sink.
                notes.PerformClick();
                Assert.Equal("notes", host.Bar.ActiveBand);
                Assert.Equal("Band notes", host.Sink.Events.Last());
                // an unknown id changes nothing
                host.Bar.ActiveBand = "none";
                Assert.Equal("notes", host.Bar.ActiveBand);
                host.Bar.ActiveBand = "mail";
                // Setting ActiveBand in code also reports the change, which gives three entries;
                // the rejected "none" added none.
                Assert.Equal(new[] { "Band mail", "Band notes", "Band mail" }, host.Sink.Events);

                // Unlike ActiveBand, which ignores an unknown id, SetBandImages throws for one.
                Assert.Throws<ArgumentOutOfRangeException>(() => host.Bar.SetBandImages("none", null, null));
                host.Bar.VisibleLargeButtons = 1;
                Assert.Equal(1, host.Bar.VisibleLargeButtons);
                // With only one large button allowed, the second band's button is drawn small.
                Assert.True(notes.Small);
                host.Bar.SetLayout(NaviLayoutStyle.Black);
                Assert.Equal(NaviLayoutStyle.Black, host.Find<NaviBar>().LayoutStyle);

                // Removing the active band moves the selection to the band that is left.
                host.Bar.RemoveBand("mail");
                Assert.Equal("notes", host.Bar.ActiveBand);
                Assert.Single(Host.All<NaviBand>(host.Bar));
            }
        }

        [Fact]
        public void GroupsLayOutTheirControls()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                host.Bar.AddGroup("b", "table", "Table", 100, true);
                host.Bar.AddGroup("b", "flow", "Flow", 100, false);
                // A group for an unknown band is skipped without an error, so only two captions
                // are listed.
                host.Bar.AddGroup("nowhere", "lost", "Lost", 100, true);
                host.Bar.SetGroupText("b", "table", "Tabled");
                Assert.Equal(new[] { "Tabled", "Flow" }, Host.All<NaviGroup>(host.Bar).Select(g => g.Caption));
                // A group added collapsed is only as high as its header, which NaviGroup sets to
                // Padding.Top; here that is 22 rather than the 100 given.
                Assert.Equal(22, host.Find<NaviGroup>(g => g.Caption == "Flow").Height);

                host.Bar.SetGroupLayout("b", "table", ENBGroupLayout.Table);
                host.Bar.SetGroupLayout("b", "flow", ENBGroupLayout.Flow);
                host.Bar.AddControl("b", "table", "t1", ENBControlType.Button, "T1", null);
                host.Bar.AddControl("b", "table", "t2", ENBControlType.Button, "T2", null);
                host.Bar.AddControl("b", "flow", "f1", ENBControlType.Label, "F1", null);
                // A Table group puts its controls in a TableLayoutPanel, in the order they were
                // added.
                Assert.Equal(new[] { "T1", "T2" }, host.Find<TableLayoutPanel>().Controls.Cast<Control>().Select(c => c.Text));
                Assert.Equal("LayoutPanel", host.Find<FlowLayoutPanel>(p => p.Controls.Count == 1).Name);
                // The group itself holds a single child, the layout panel, and the controls sit
                // inside that panel.
                Assert.Single(host.Find<NaviGroup>(g => g.Caption == "Tabled").Controls);

                // each group but the last over a splitter, the first as high as it was
                host.Bar.AddGroup("b", "last", "Last", 100, true);
                // With three groups, the outer SplitContainer holds the first group in Panel1 and
                // a nested SplitContainer in Panel2 for the other two; Panel1 keeps the first
                // group's height of 100.
                host.Bar.CreateSplitters();
                SplitContainer sc = Host.All<SplitContainer>(host.Bar).First();
                Assert.Equal("Tabled", ((NaviGroup)sc.Panel1.Controls[0]).Caption);
                Assert.Equal(100, sc.Panel1.Height);
                SplitContainer inner = (SplitContainer)sc.Panel2.Controls[0];
                Assert.Equal("Flow", ((NaviGroup)inner.Panel1.Controls[0]).Caption);
                Assert.Equal("Last", ((NaviGroup)inner.Panel2.Controls[0]).Caption);
            }
        }

        [Fact]
        public void SettingsSaveAndLoadTheLayout()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("a", "A");
                host.Bar.AddBand("b", "B");
                host.Bar.ActiveBand = "b";
                host.Bar.VisibleLargeButtons = 1;
                string file = Path.Combine(Path.GetTempPath(), "enb-test-settings.xml");
                host.Bar.SaveSettings(file);
                // the same layout saved collapsed
                File.WriteAllText(file, File.ReadAllText(file).Replace("<Collapsed>false</Collapsed>", "<Collapsed>true</Collapsed>"));

                host.Bar.ActiveBand = "a";
                host.Bar.VisibleLargeButtons = 2;
                // A missing file is ignored, and the band chosen on the line above stays active.
                host.Bar.LoadSettings(file + ".missing");
                Assert.Equal("a", host.Bar.ActiveBand);
                host.Sink.Events.Clear();
                host.Bar.LoadSettings(file);
                Assert.Equal("b", host.Bar.ActiveBand);
                Assert.Equal(1, host.Bar.VisibleLargeButtons);
                Assert.True(host.Find<NaviBar>().Collapsed);
                // Loading reports the band switch first, then the collapse with the width it
                // produced, which the next line bounds below 50.
                Assert.Equal(new[] { "Band b", "Collapsed True " + host.Bar.Width }, host.Sink.Events);
                Assert.True(host.Bar.Width < 50);
            }
        }

        [Fact]
        public void OptionsMenuTextsAndButton()
        {
            using (Host host = new Host())
            {
                NaviLayoutOff menu = host.Find<NaviBar>().NaviLayout;
                // Menu items can be picked either by the enum or by its int value, and a number
                // with no item, such as 9, changes nothing; the assertion lists the texts in menu
                // order.
                host.Bar.ChangeOptionsMenuText(ENBOptionsItemIndex.ShowMoreButtons, "More");
                host.Bar.ChangeOptionsMenuText(2, "Less");
                host.Bar.ChangeOptionsMenuText((int)ENBOptionsItemIndex.ShowMoreOptions, "Options");
                host.Bar.ChangeOptionsMenuText(ENBOptionsItemIndex.AddOrRemoveButtons, "Bands");
                host.Bar.ChangeOptionsMenuText(9, "ignored");
                Assert.Equal(new[] { "More", "Less", "Options", "Bands" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

                // Hiding the options menu also hides the ">" button that opens it; showing it
                // brings the button back.
                host.Bar.SetOptionsMenuVisible(false);
                Assert.False(host.Find<NaviBar>().ShowMoreOptionsButton);
                Assert.DoesNotContain(Host.All<Button>(host.Bar), b => b.Visible && b.Text == ">");
                host.Bar.SetOptionsMenuVisible(true);
                Assert.Contains(Host.All<Button>(host.Bar), b => b.Visible && b.Text == ">");
            }
        }
    }
}
