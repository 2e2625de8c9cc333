/*
 * Code-behind for a WPF control holding a TreeView. It builds items with an optional 16-pixel icon
 * and a text header, and keeps each item's expansion in step with its toggle button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace WPFControls
{
	/// <summary>
	/// Interaction logic for TreeViewUserControl.xaml
	/// </summary>
	public partial class TreeViewUserControl : UserControl
	{
		public TreeViewUserControl()
		{
			InitializeComponent();
		}

		public TreeView GetTreeView()
		{
			return treeView1;
		}

		public TreeViewItem CreateTreeViewItem(string header, string iconName)
		{
			TreeViewItem tvi = new TreeViewItem();
			// On major version 6 or higher, new items get an empty style. Older systems instead
			// expand or collapse an item on a left double-click.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				//clear style as a workaround of a TreeView bug on Vista.
				tvi.Style = new Style();
			}
			else
			{
				tvi.MouseDoubleClick += new MouseButtonEventHandler(TreeViewItem_MouseDoubleClick);
			}
			StackPanel sp = new StackPanel();
			// Without an icon file on disk, the text gets four leading spaces; with one, it gets
			// two after the image.
			if (iconName != null && File.Exists(iconName))
			{
				sp.Orientation = Orientation.Horizontal;
				// OnLoad caching reads the whole file when the decoder is created, and only the
				// first frame is shown.
				BitmapDecoder dec = BitmapDecoder.Create(new Uri(iconName, UriKind.RelativeOrAbsolute), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
				Image img = new Image();
				img.Height = 16;
				img.Source = dec.Frames[0];
				sp.Children.Add(img);
				sp.Children.Add(new TextBlock(new System.Windows.Documents.Run("  " + header)));
			}
			else
			{
				sp.Children.Add(new TextBlock(new System.Windows.Documents.Run("    " + header)));
			}
			tvi.Header = sp;
			return tvi;
		}

		public static ToggleButton GetToggleButton(TreeViewItem item)
		{
			if (VisualTreeHelper.GetChildrenCount(item) == 0)
			{
				//No toggle button exist
				return null;
			}
			// Assumes the item's template root is a Grid whose first child is the toggle button;
			// any other template makes these casts throw.
			Grid g = (Grid)VisualTreeHelper.GetChild(item, 0);
			ToggleButton t = (ToggleButton)g.Children[0];
			return t;
		}

		void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				TreeViewItem item = (TreeViewItem)sender;
				ToggleButton expander = TreeViewUserControl.GetToggleButton(item);
				item.IsExpanded = !item.IsExpanded;
				// The toggle button is set by hand so its checked state matches the new IsExpanded
				// value.
				expander.IsChecked = item.IsExpanded;
				e.Handled = true;
			}
		}

		void Expander_Checked(object sender, RoutedEventArgs e)
		{
			ToggleButton expander = (ToggleButton)sender;
			// TemplatedParent leads back to the item whose template holds this button; a button
			// with any other parent is ignored.
			TreeViewItem item = expander.TemplatedParent as TreeViewItem;
			if (item != null)
				item.IsExpanded = true;
		}

		void Expander_Unchecked(object sender, RoutedEventArgs e)
		{
			ToggleButton expander = (ToggleButton)sender;
			TreeViewItem item = expander.TemplatedParent as TreeViewItem;
			if (item != null)
				item.IsExpanded = false;
		}

	}
}
