namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// A parameterless method, as handed to Dispatcher.Invoke and Dispatcher.BeginInvoke.
    /// </summary>
    public delegate void DelegateInvoker();
}
