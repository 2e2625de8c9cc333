using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using WPFControls;

namespace EasyNaviBar
{
	partial class TreeViewWPFControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tvHost = new System.Windows.Forms.Integration.ElementHost();
			this.treeViewUserControl1 = new WPFControls.TreeViewUserControl();
			this.SuspendLayout();
			// 
			// tvHost
			// 
			this.tvHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvHost.Location = new System.Drawing.Point(0, 0);
			this.tvHost.Name = "tvHost";
			this.tvHost.Size = new System.Drawing.Size(150, 150);
			this.tvHost.TabIndex = 0;
			this.tvHost.Text = "elementHost1";
			this.tvHost.Child = treeViewUserControl1;
			// 
			// TreeViewWPFControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tvHost);
			this.Name = "TreeViewWPFControl";
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Integration.ElementHost tvHost;
		private WPFControls.TreeViewUserControl treeViewUserControl1;
	}
}
