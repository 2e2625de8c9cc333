/*
 * Specializes the control proxy for UserControl, adding no behaviour.
 */
using System.Windows.Forms;


namespace EasyNaviBar
{
    internal class ENBProxy : PInvoke.ControlProxy<UserControl>
    {
        public ENBProxy(UserControl uc)
            : base(uc)
        {
        }
    }

}
