namespace EasyNaviBar
{
    /// <summary>
    /// This Event indicate that Activeband is changed.
    /// </summary>
    /// <param name="id">The ID of the outergroup that has been activated.</param>
    internal delegate void ActiveBandChangedEventHandler(string id);
    internal delegate void ControlClickEventHandler(string controlId, bool state);
    /// <summary>
    /// The value comes back untyped as object, so callers must cast it.
    /// </summary>
    internal delegate object GetPropertyValueEventHandler(string pgId, string prop);
}
