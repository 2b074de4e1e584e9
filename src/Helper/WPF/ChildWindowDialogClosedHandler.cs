namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Called once a child window has been closed. The window's Parent is the dialog, so the
    /// handler reads the dialog's results through it.
    /// </summary>
    /// <param name="window">The decorator of the closed window.</param>
    public delegate void ChildWindowDialogClosedHandler(ChildWindowDecorator window);
}
