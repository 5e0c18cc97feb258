/// <summary>
/// The popups PopupSystem makes: the first five through ShowPopup(type, keyOrText, isText), the
/// others through the overload with title, image, buttons and callbacks.
/// </summary>
public enum PopupTypes
{
    Info,
    Warning,
    Error,
    SlowConnection,
    EarnedGem,
    OkCancel,
    Ok,
    OkCancelNoPic,
    OkNoPic,
    NoBtns
}
