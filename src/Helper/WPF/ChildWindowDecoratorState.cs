namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Whether a child window is shown on the desktop or stands there as a desktop icon.
    /// </summary>
    public enum ChildWindowDecoratorState
    {
        Opened,
        Minimized
    }
}
