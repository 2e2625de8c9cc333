/*
 * Tests the controls that ENBBaseControl places on bands and in groups, each addressed by a string
 * id. They cover event-sink registration, the setters and getters for each kind, how unknown ids
 * and wrong kinds fail, RTF files, link labels, resource images, and the static font and colour
 * helpers. Most tests add a band and some controls, find the WinForms control that was created
 * through Host.Find, and compare its properties with the values the setter was given. Sink events
 * are compared as strings in the form "Click id state".
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EasyNaviBar.Tests
{
    public class ControlTests
    {
        [Fact]
        public void EventSinksRegisterOnceAndUnregister()
        {
            using (Host host = new Host())
            {
                // Host has already registered this sink, so registering it again adds no second
                // copy, and one click gives exactly one event.
                host.Bar.RegisterEventHandler(host.Sink);
                host.Bar.AddBand("b", "Band");
                host.Bar.AddControl("b", null, "ok", ENBControlType.Button, "OK", null);
                host.Sink.Events.Clear();
                host.Find<Button>(b => b.Text == "OK").PerformClick();
                Assert.Equal(new[] { "Click ok False" }, host.Sink.Events);

                host.Bar.UnregisterEventHandler(host.Sink);
                host.Find<Button>(b => b.Text == "OK").PerformClick();
                // After unregistering, the click adds nothing, and the list still holds only the
                // earlier event.
                Assert.Single(host.Sink.Events);
            }
        }

        [Fact]
        public void ControlsOfEveryKindGoOnBandsAndInGroups()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                host.Bar.AddGroup("b", "g", "Group", 300, true);
                int n = 0;
                foreach (ENBControlType type in Enum.GetValues(typeof(ENBControlType)))
                {
                    // WPFTreeView is skipped, and n counts only the kinds that are actually added,
                    // so ids and texts share the same index.
                    if (type == ENBControlType.WPFTreeView)
                        continue;
                    // A null group id puts the control straight on the band; the next line puts
                    // the same kind into group "g".
                    host.Bar.AddControl("b", null, "band" + n, type, "text" + n, null);
                    host.Bar.AddControl("b", "g", "group" + n, type, "grouped" + n, null);
                    n++;
                }
                // Controls are told apart by their parent: a control placed on a band has a
                // NaviBand as its parent, and a control in a group has the NaviGroup as its
                // parent.
                Assert.Equal(n, Host.All<Control>(host.Bar).Count(c => c.Text.StartsWith("text") && c.Parent is Guifreaks.NavigationBar.NaviBand));
                Assert.Equal(n, Host.All<Control>(host.Bar).Count(c => c.Text.StartsWith("grouped") && c.Parent is Guifreaks.NavigationBar.NaviGroup));
                // The second kind added, at index 1, builds a CheckBox, which is why "band1" is
                // used later for check state.
                Assert.IsType<CheckBox>(host.Find<Control>(c => c.Text == "grouped1"));

                Assert.True(host.Bar.GetControlVisible("band0"));
                host.Bar.SetControlVisible("band0", false);
                Assert.False(host.Bar.GetControlVisible("band0"));
                host.Bar.SetControlEnabled("group0", false);
                Assert.False(host.Bar.GetControlEnabled("group0"));
                host.Bar.SetControlText("b", null, "band0", "renamed");
                Assert.Equal("renamed", host.Bar.GetControlText("band0"));

                // Font flags add up: 4096 asks for italic and a weight of 700 asks for bold, at
                // size 12.
                host.Bar.SetControlFont("band0", "Arial", 12, 4096 + 700, 0);
                Control button = host.Find<Button>(c => c.Text == "renamed");
                Assert.Equal(12, button.Font.Size);
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, button.Font.Style);
                // An empty family name and a size of 0 keep the current font and size and change
                // only the style; 8192 alone gives underline, and the size stays 12.
                host.Bar.SetControlFont("band0", "", 0, 8192, 0);
                Assert.Equal(FontStyle.Underline, button.Font.Style);
                Assert.Equal(12, button.Font.Size);

                host.Bar.SetControlImage("band0", Host.ImageFile());
                Assert.NotNull(((Button)button).Image);
                // Index 7 is a Label and index 6 a RichTextBox, as the lookups by kind on the
                // following lines confirm.
                host.Bar.SetControlBorderStyle("band7", ENBBorderStyle.FixedSingle);
                Assert.Equal(BorderStyle.FixedSingle, host.Find<Label>(c => c.Text == "text7").BorderStyle);
                host.Bar.SetControlHeight("band6", 77);
                Assert.Equal(77, host.Find<RichTextBox>(c => c.Text == "text6").Height);

                host.Sink.Events.Clear();
                // Setting a check state also reports a click carrying the new state, as the event
                // list checked below shows.
                host.Bar.SetControlCheckState("band1", true);
                Assert.True(host.Bar.GetControlCheckState("band1"));
                // a control that can't be checked keeps its state but still reports a click
                host.Bar.SetControlCheckState("group0", true);
                Assert.False(host.Bar.GetControlCheckState("group0"));
                Assert.Equal(new[] { "Click band1 True", "Click group0 False" }, host.Sink.Events);
            }
        }

        [Fact]
        public void UnknownIdsAndWrongTypes()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                host.Bar.AddControl("b", null, "ok", ENBControlType.Button, "OK", null);
                // For unknown ids the getters fall back to false and "", and SetControlVisible
                // does nothing.
                Assert.False(host.Bar.GetControlVisible("none"));
                Assert.Equal("", host.Bar.GetControlText("none"));
                host.Bar.SetControlVisible("none", true);
                // The other setters throw instead: the font setter throws
                // ArgumentOutOfRangeException, and the image and kind-specific setters throw
                // ArgumentException, including when the id belongs to the wrong kind of control.
                Assert.Throws<ArgumentOutOfRangeException>(() => host.Bar.SetControlFont("none", "Arial", 9, 0, 0));
                Assert.Throws<ArgumentException>(() => host.Bar.SetControlImage("none", null));
                Assert.Throws<ArgumentException>(() => host.Bar.SetTextBoxMaxLength("ok", 3));
                Assert.Throws<ArgumentException>(() => host.Bar.SetLabelAutoEllipsis("none", true));
                Assert.Throws<ArgumentException>(() => host.Bar.SetPictureSizeMode("ok", ENBPictureBoxSizeMode.Zoom));
                // a control on an unknown band is not made
                host.Bar.AddControl("nowhere", null, "lost", ENBControlType.Button, "Lost", null);
                Assert.Equal("", host.Bar.GetControlText("lost"));
                // A duplicate id is rejected even when the new control is of a different kind.
                Assert.Throws<ArgumentException>(() => host.Bar.AddControl("b", null, "ok", ENBControlType.Label, "again", null));
            }
        }

        [Fact]
        public void TextBoxesAndRtfRoundTrip()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                // The TextBox starts with empty text, and the RichTextBox gets text so that the
                // RTF round trip has something to compare.
                host.Bar.AddControl("b", null, "tb", ENBControlType.TextBox, "", null);
                host.Bar.AddControl("b", null, "rtb", ENBControlType.RichTextBox, "Rich text", null);
                host.Bar.SetTextBoxMaxLength("tb", 5);
                host.Bar.SetTextBoxMultiline("tb", true);
                host.Bar.SetTextBoxReadOnly("tb", true);
                host.Bar.SetTextBoxWordWrap("tb", false);
                host.Bar.SetTextBoxScrollBars("tb", ENBScrollBars.Vertical);
                TextBox tb = host.Find<TextBox>();
                Assert.Equal(5, tb.MaxLength);
                Assert.True(tb.Multiline && tb.ReadOnly && !tb.WordWrap);
                Assert.Equal(ScrollBars.Vertical, tb.ScrollBars);
                // The scroll-bar setter works on both kinds, mapping to ScrollBars for a TextBox
                // and to RichTextBoxScrollBars for a RichTextBox.
                host.Bar.SetTextBoxScrollBars("rtb", ENBScrollBars.Both);
                Assert.Equal(RichTextBoxScrollBars.Both, host.Find<RichTextBox>().ScrollBars);

                string file = Path.Combine(Path.GetTempPath(), "enb-test.rtf");
                host.Bar.SaveRTF("rtb", file);
                host.Bar.SetControlText("b", null, "rtb", "changed");
                // Loading the saved file replaces the "changed" text; the comparison trims
                // trailing whitespace and checks only the content.
                host.Bar.LoadRTF("rtb", file);
                Assert.Equal("Rich text", host.Bar.GetControlText("rtb").TrimEnd());
                // A missing file is reported as an ArgumentException.
                Assert.Throws<ArgumentException>(() => host.Bar.LoadRTF("rtb", file + ".missing"));
                // an RTF file needs a rich text box
                Assert.Throws<ArgumentException>(() => host.Bar.LoadRTF("tb", file));
            }
        }

        [Fact]
        public void LabelsLinksAndPictures()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                host.Bar.AddControl("b", null, "lbl", ENBControlType.Label, "Label", null);
                host.Bar.AddControl("b", null, "link", ENBControlType.LinkLabel, "Link", null);
                host.Bar.AddControl("b", null, "pic", ENBControlType.Picture, "", Host.ImageFile());
                host.Bar.SetLabelAutoEllipsis("lbl", true);
                host.Bar.SetLabelTextAlign("lbl", ENBContentAlignment.BottomRight);
                host.Bar.SetLabelImageAlign("lbl", ENBContentAlignment.TopCenter);
                host.Bar.SetLabelFlatStyle("lbl", ENBFlatStyle.Popup);
                Label lbl = host.Find<Label>(l => l.Text == "Label");
                Assert.True(lbl.AutoEllipsis);
                Assert.Equal(ContentAlignment.BottomRight, lbl.TextAlign);
                Assert.Equal(ContentAlignment.TopCenter, lbl.ImageAlign);
                Assert.Equal(FlatStyle.Popup, lbl.FlatStyle);
                host.Bar.SetPictureSizeMode("pic", ENBPictureBoxSizeMode.Zoom);
                Assert.Equal(PictureBoxSizeMode.Zoom, host.Find<PictureBox>().SizeMode);
                // a link label is a label, a label is not a link label
                host.Bar.SetLabelAutoEllipsis("link", true);
                // The label setter accepted the link label above, while the URL getter rejects a
                // plain Label.
                Assert.Throws<ArgumentException>(() => host.Bar.GetLinkLabelURL("lbl"));

                // the URL here is a script that leaves a mark when it is started
                string mark = Path.Combine(Path.GetTempPath(), "enb-link-mark");
                string script = mark + ".sh";
                File.Delete(mark);
                // The script only touches the mark file, so whether the file exists afterwards
                // shows whether the link's target was started.
                File.WriteAllText(script, "#!/bin/sh\ntouch " + mark + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
                LinkLabel link = host.Find<LinkLabel>();
                // OnLinkClicked is protected, so it is called through reflection to simulate
                // clicking the link.
                MethodInfo onLinkClicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
                // With the third argument false, a left click must start nothing.
                host.Bar.SetLinkLabelURL("link", script, false);
                Assert.Equal(script, host.Bar.GetLinkLabelURL("link"));
                onLinkClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0], MouseButtons.Left) });
                // With it true, a right click must still start nothing; the 500 ms wait below
                // gives any process that was started time to leave its mark.
                host.Bar.SetLinkLabelURL("link", script, true);
                onLinkClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0], MouseButtons.Right) });
                System.Threading.Thread.Sleep(500);
                Assert.False(File.Exists(mark));
                // Only a left click with the flag set starts the target.
                onLinkClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0], MouseButtons.Left) });
                // Starting a process is asynchronous, so the loop polls for up to 50 × 100 ms,
                // that is 5 s.
                for (int i = 0; i < 50 && !File.Exists(mark); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(File.Exists(mark));
            }
        }

        [Fact]
        public void ResourceImagesNeedTheAppInstanceAndAreNotFoundHere()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                // A "~" image name refers to a resource, and adding one before SetAppInstance
                // throws NullReferenceException.
                Assert.Throws<NullReferenceException>(() => host.Bar.AddControl("b", null, "early", ENBControlType.Button, "Early", "~logo.bmp"));
                host.Bar.SetAppInstance(0x400000);
                // Once the instance is set, the resource lookup returns IntPtr.Zero and the button
                // gets no image instead of an error.
                Assert.Equal(IntPtr.Zero, host.Bar.GetHImage("logo_bmp", 0));
                host.Bar.AddControl("b", null, "ok", ENBControlType.Button, "OK", "~logo.bmp");
                Assert.Null(host.Find<Button>(b => b.Text == "OK").Image);
            }
        }

        /// <summary>
        /// This subclass only makes the protected ToBGR helper reachable from the test.
        /// </summary>
        class Colours : ENBBaseControl
        {
            public static int Bgr(Color color) { return ToBGR(color); }
        }

        [Fact]
        public void FontAndColourHelpers()
        {
            // An empty family name gives no font at all, rather than a default one.
            Assert.Null(ENBBaseControl.GetFont("", 10, 700, 0));
            // 700 + 16384 asks for bold plus strikeout; the size of 10 is kept in points.
            Font font = ENBBaseControl.GetFont("Arial", 10, 700 + 16384, 0);
            Assert.Equal(10, font.SizeInPoints);
            Assert.Equal(FontStyle.Bold | FontStyle.Strikeout, font.Style);
            // Bold starts at a weight of 700, so 699 stays regular; 400 in the next line adds
            // nothing beyond italic and underline.
            Assert.Equal(FontStyle.Regular, ENBBaseControl.GetFontStyle(699));
            Assert.Equal(FontStyle.Italic | FontStyle.Underline, ENBBaseControl.GetFontStyle(4096 + 8192 + 400));
            // the weight is the low twelve bits only
            Assert.Equal(FontStyle.Italic, ENBBaseControl.GetFontStyle(4096));

            // BGR packing puts red in the low byte: 0x123456 gives red 0x56, green 0x34 and blue
            // 0x12, all fully opaque; -1 gives Color.Empty.
            Assert.Equal(Color.FromArgb(255, 0x56, 0x34, 0x12), ENBBaseControl.FromBGR(0x123456));
            Assert.Equal(Color.Empty, ENBBaseControl.FromBGR(-1));
            // ToBGR ignores alpha, so alpha 128 still gives 0x123456; Color.Empty maps to -1,
            // while transparent black maps to 0, which keeps the two apart.
            Assert.Equal(0x123456, Colours.Bgr(Color.FromArgb(128, 0x56, 0x34, 0x12)));
            Assert.Equal(-1, Colours.Bgr(Color.Empty));
            Assert.Equal(0, Colours.Bgr(Color.FromArgb(0)));
        }
    }
}
