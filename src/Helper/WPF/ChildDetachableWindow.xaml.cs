/*
 * Hosts a decorator's parent UserControl inside this window's grid. Assigning a decorator to Child
 * moves the control into the window, records its declared size and links the decorator back to
 * this window. While attached, window resizes are copied onto the control. Assigning null or
 * calling OnClose removes the control, restores its recorded size and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Interop;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Interaction logic for ChildDetachableWindow.xaml
    /// </summary>
    public partial class ChildDetachableWindow : Window
    {
        private ChildWindowDecorator _decorator;
        private double _originalWidth;
        private double _originalHeight;

        public ChildDetachableWindow()
        {
            InitializeComponent();
        }

        public ChildWindowDecorator Child
        {            
            set
            {
                if (value == null)
                {
                    // Takes the hosted control out of the grid, which expects it to be the first
                    // child.
                    griContent.Children.RemoveAt(0);

                    UserControl oUserControl = _decorator.Parent as UserControl;

                    oUserControl.Width = _originalWidth;
                    oUserControl.Height = _originalHeight;

                    _decorator.DetachableWindow = null;
                    _decorator = null;

                    this.SizeChanged -= new SizeChangedEventHandler(ChildDetachableWindow_SizeChanged);
                    this.Close();
                }
                else
                {
                    _decorator = value;
                    UserControl w = _decorator.Parent as UserControl;
                    // The declared size is saved before the window starts driving it, so detaching
                    // can give the control its own sizing back.
                    _originalWidth = w.Width;
                    _originalHeight = w.Height;
                    griContent.Children.Add(w);
                    _decorator.DetachableWindow = this;
                    // The window opens at the control's rendered size, not its declared one.
                    this.Width = w.ActualWidth;
                    this.Height = w.ActualHeight;
                    this.SizeChanged += new SizeChangedEventHandler(ChildDetachableWindow_SizeChanged);
                }
            }
        }

        /// <summary>
        /// Detaches like assigning null to Child, but keeps the decorator reference and the resize
        /// handler.
        /// </summary>
        public void OnClose()
        {
            griContent.Children.RemoveAt(0);
            UserControl oUserControl = _decorator.Parent as UserControl;
            oUserControl.Width = _originalWidth;
            oUserControl.Height = _originalHeight;
            _decorator.DetachableWindow = null;
            this.Close();           
        }

        void ChildDetachableWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UserControl oControl = _decorator.Parent as UserControl;
            // Copies the window's actual size onto the control so it fills the window.
            oControl.Width = this.ActualWidth;
            oControl.Height = this.ActualHeight;
        }
    }
}
