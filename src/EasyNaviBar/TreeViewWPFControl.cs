/*
 * Wraps the hosted WPF TreeViewUserControl in a Windows Forms control, handing tree and
 * item-creation calls to it and searching its items by name, depth first.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace EasyNaviBar
{
	public partial class TreeViewWPFControl : System.Windows.Forms.UserControl
	{
		public TreeViewWPFControl()
		{
			InitializeComponent();
		}

		public System.Windows.Controls.TreeView GetTreeView()
		{
			return ((WPFControls.TreeViewUserControl) tvHost.Child).GetTreeView();
		}

		public List<TreeViewItem> FindNodes(string name)
		{
			System.Windows.Controls.TreeView treeView = GetTreeView();
			return FindNodes(name, treeView.Items);
		}

		static List<TreeViewItem> FindNodes(string name, ItemCollection items)
		{
			List<TreeViewItem> tvis = new List<TreeViewItem>();
			// Entries that are not TreeViewItems are skipped along with their children. Matches at
			// any depth are returned in item order, with each parent before its descendants.
			foreach (ItemsControl treeNode in items)
			{
				if (treeNode is TreeViewItem)
				{
					if (treeNode.Name == name)
						tvis.Add((TreeViewItem) treeNode);

					tvis.AddRange(FindNodes(name, treeNode.Items));
				}
			}

			return tvis;
		}

		public TreeViewItem CreateTreeViewItem(string header, string iconName)
		{
			return ((WPFControls.TreeViewUserControl) tvHost.Child).CreateTreeViewItem(header, iconName);
		}
	}


}
