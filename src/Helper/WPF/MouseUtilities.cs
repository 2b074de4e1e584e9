using System.Runtime.InteropServices;
using System.Windows;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Reads the mouse position from the system, which stays right while a drag is under way.
    /// </summary>
    public static class MouseUtilities
    {
        #region Native Methods

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(ref Win32Point point);

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the mouse position relative to a visual.
        /// </summary>
        /// <param name="relativeTo">The visual; it must be shown in a window.</param>
        /// <returns>The mouse position in the visual's coordinates.</returns>
        public static Point GetMousePosition(System.Windows.Media.Visual relativeTo)
        {
            Win32Point mouse = new Win32Point();
            GetCursorPos(ref mouse);

            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }

        #endregion
    }
}
