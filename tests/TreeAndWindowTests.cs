/*
 * Covers hosting the control inside a region of a native window, the WinForms TreeView kind, and a
 * check that the WPF tree's XAML is compiled into the library's resources. The window test sets up
 * its windows by calling MoveWindow, SetParent and SendMessage through libwin32.so, then reads the
 * control's Bounds. The tree test builds nodes by id and checks the nodes, fonts, images and
 * options against the TreeView it finds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace EasyNaviBar.Tests
{
    public class TreeAndWindowTests
    {
        // the host's own window calls, on the Win32 stand-in
        [DllImport("libwin32.so")]
        static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("libwin32.so")]
        static extern IntPtr SetParent(IntPtr hWndChild, int hWndNewParent);

        [DllImport("libwin32.so")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [Fact]
        public void ControlFollowsTheRegionWindowOfItsHost()
        {
            using (Host host = new Host())
            {
                IntPtr window = new IntPtr(7001), region = new IntPtr(7002);
                MoveWindow(window, 100, 50, 800, 600, true);
                SetParent(region, 7001);
                host.Bar.SetParentControl(7001, 7002);
                MoveWindow(region, 110, 80, 400, 200, true);
                // The region at (110, 80) lies inside the window at (100, 50), so the control sits
                // at (10, 30) and takes the region's 400 × 200 size.
                Assert.Equal(new Rectangle(10, 30, 400, 200), host.Bar.Bounds);
                // minimized (1) leaves it, maximized (2) sizes it
                SendMessage(region, 5, 1, 0);
                Assert.Equal(new Rectangle(10, 30, 400, 200), host.Bar.Bounds);
                // lParam packs the width into the low 16 bits and the height into the high bits,
                // so 300 | 150 << 16 resizes the control to 300 × 150 and keeps its position.
                SendMessage(region, 5, 2, 300 | 150 << 16);
                Assert.Equal(new Rectangle(10, 30, 300, 150), host.Bar.Bounds);
            }
        }

        [Fact]
        public void WinFormsTreeTakesNodesFontsImagesAndOptions()
        {
            using (Host host = new Host())
            {
                host.Bar.AddBand("b", "Band");
                host.Bar.AddControl("b", null, "tree", ENBControlType.TreeView, "", null);
                host.Bar.AddControl("b", null, "ok", ENBControlType.Button, "OK", null);
                // A null parent id makes a root node, and the last argument expands the node, as
                // the IsExpanded checks below show.
                host.Bar.AddTreeNode("tree", "root", "Root", null, null, true);
                host.Bar.AddTreeNode("tree", "child", "Child", null, "root", false);
                host.Bar.AddTreeNode("tree", "leaf", "Leaf", null, "child", false);
                TreeView tv = host.Find<TreeView>();
                TreeNode child = tv.Nodes.Find("child", true).Single();
                Assert.Equal("Root", child.Parent.Text);
                Assert.True(child.Parent.IsExpanded);
                Assert.False(child.IsExpanded);
                // An unknown parent id throws ArgumentNullException, while an unknown control id
                // or a control that is not a tree throws ArgumentException.
                Assert.Throws<ArgumentNullException>(() => host.Bar.AddTreeNode("tree", "x", "X", null, "missing", false));
                Assert.Throws<ArgumentException>(() => host.Bar.AddTreeNode("none", "x", "X", null, null, false));
                Assert.Throws<ArgumentException>(() => host.Bar.AddTreeNode("ok", "x", "X", null, null, false));

                host.Bar.SetTreeNodeFont("tree", "child", "Arial", 11, 700, 0);
                Assert.Equal(FontStyle.Bold, child.NodeFont.Style);
                // As with SetControlFont, an empty name and a size of 0 keep the family and size
                // of 11 and change only the style.
                host.Bar.SetTreeNodeFont("tree", "child", "", 0, 4096, 0);
                Assert.Equal(FontStyle.Italic, child.NodeFont.Style);
                Assert.Equal(11, child.NodeFont.Size);
                string image = Host.ImageFile();
                host.Bar.SetTreeNodeImage("tree", "leaf", image);
                // The node's ImageKey is the image file's path.
                Assert.Equal(image, tv.Nodes.Find("leaf", true)[0].ImageKey);

                host.Bar.SetTreeViewFullRowSelect("tree", true);
                host.Bar.SetTreeViewHideSelection("tree", false);
                host.Bar.SetTreeViewHotTracking("tree", true);
                host.Bar.SetTreeViewShowLines("tree", false);
                // The colour is BGR, so 0x0000FF means red.
                host.Bar.SetTreeViewLineColor("tree", 0x0000FF);
                host.Bar.SetTreeViewShowRootLines("tree", false);
                host.Bar.SetTreeViewShowPlusMinus("tree", false);
                Assert.True(tv.FullRowSelect && !tv.HideSelection && tv.HotTracking);
                Assert.False(tv.ShowLines || tv.ShowRootLines || tv.ShowPlusMinus);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0), tv.LineColor);
                Assert.Throws<ArgumentException>(() => host.Bar.SetTreeViewShowLines("ok", true));

                host.Sink.Events.Clear();
                tv.SelectedNode = child;
                // Selecting a node reports a click carrying the node's id and false.
                Assert.Equal(new[] { "Click child False" }, host.Sink.Events);
            }
        }

        [Fact]
        public void WpfTreeViewXamlIsCompiledIntoTheLibrary()
        {
            // "EasyNaviBar.g.resources" is the assembly's compiled resource set, and the test
            // checks that it lists the tree view's BAML entry.
            using (Stream stream = typeof(ENBBaseControl).Assembly.GetManifestResourceStream("EasyNaviBar.g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
                Assert.Contains("wpfcontrols/treeviewusercontrol.baml", reader.Cast<DictionaryEntry>().Select(e => (string)e.Key));
        }
    }
}
