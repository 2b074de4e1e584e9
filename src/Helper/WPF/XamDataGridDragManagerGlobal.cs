namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Class containing global definitions for the XamDataGrid DragManager.
    /// </summary>
    public static class XamDataGridDragManagerGlobal
    {
        // Fields
        public static bool CanDrag = true;
    }
}
