/*
 * Extends the navigation bar's group with a layout setting that both constructors start at None
 * until a caller assigns one.
 */
using Guifreaks.NavigationBar;

namespace EasyNaviBar
{
    internal class NaviGroupEx : NaviGroup
    {
        public ENBGroupLayout GroupLayout { get; set; }

        public NaviGroupEx()
            : base()
        {
            this.GroupLayout = ENBGroupLayout.None;
        }

        public NaviGroupEx(System.ComponentModel.IContainer container)
            : base(container)
        {
            this.GroupLayout = ENBGroupLayout.None;
        }
    }
}
