using System.Runtime.InteropServices;

namespace EasyNaviBar
{
    /// <summary>
    /// The event sink that the client VO hands to RegisterEventHandler.
    /// </summary>
    [ComVisible(true)]
    [Guid("A981E955-AEE7-4E88-B79D-1C3770250C67")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IENBControlEvents
    {
        void OnControlClick(string controlId, bool state);
        void OnCollapsedChanged(bool collapse, int width);
        void OnActiveBandChanged(string id);
        object OnGetPropertyValue(string pgId, string prop);
        void OnSetPropertyValue(string pgId, string prop, ref object value);
    }
}
