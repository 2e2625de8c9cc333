/*
 * Extends NaviBar with an OnCollapseChanged event that passes the current Collapsed value whenever
 * a layout pass names Collapsed as the affected property.
 */
using System.ComponentModel;
using Guifreaks.NavigationBar;

namespace EasyNaviBar
{
	class NaviBarEx : NaviBar
	{
		public NaviBarEx(IContainer container):base(container)
		{
		}

		OnCollapseChangedDelegate m_pOnCollapseChanged = null;
		public event OnCollapseChangedDelegate OnCollapseChanged
		{
			add{m_pOnCollapseChanged += value;}
			remove{m_pOnCollapseChanged-= value;}
		}

		public delegate void OnCollapseChangedDelegate(bool collapse);

		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Only layout passes caused by Collapsed notify, and the base layout has already run
			// when subscribers are called.
			if (e.AffectedProperty == "Collapsed")
			{
				if (m_pOnCollapseChanged != null)
				{
					m_pOnCollapseChanged(this.Collapsed);
				}
			}
		}
	}
}
