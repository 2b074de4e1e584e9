using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using TorleLin.HostContract.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// The frame of a child window: a title bar with minimise, detach and close buttons, a resize
    /// grip, and the dialog's content. Its Parent is the dialog, and the dialog is what the desktop
    /// places on its canvas.
    /// </summary>
    public class ChildWindowDecorator : ContentControl
    {
        #region Private Fields

        /// <summary>
        /// One document for all desktops: an element per desktop key, holding an element per
        /// window.
        /// </summary>
        private static XmlDocument _xmlDocument;

        private Desktop _desktop;
        private ChildWindowDialogClosedHandler _closedHandler;
        private ChildDetachableWindow _detachableWindow;
        private WindowStartupLocation _startupPosition = WindowStartupLocation.CenterOwner;
        private bool _isModal;
        private MediaData _mediaData;
        private DesktopIcon _desktopIcon;
        private ChildWindowDecoratorState _windowState = ChildWindowDecoratorState.Opened;
        private XmlElement _xmlElement;
        private bool _isClosed;

        public static DependencyProperty TitleProperty;

        #endregion

        #region Events

        /// <summary>
        /// Raised once, after the window has first been shown on the desktop.
        /// </summary>
        public event EventHandler VisuallyReady;

        #endregion

        #region Constructors

        static ChildWindowDecorator()
        {
            // Override the default Style for this custom control
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChildWindowDecorator), new FrameworkPropertyMetadata(typeof(ChildWindowDecorator)));
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ChildWindowDecorator), new FrameworkPropertyMetadata(""));

            _xmlDocument = new XmlDocument();
            _xmlDocument.AppendChild(_xmlDocument.CreateElement("Desktops"));
        }

        #endregion

        #region Template

        /// <summary>
        /// Applies the template and connects the title bar, the buttons and the resize grip.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // In the designer, template parts are not looked up.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            ((FrameworkElement)GetTemplateChild("griTitleBar")).MouseLeftButtonDown += new MouseButtonEventHandler(griTitleBar_MouseLeftButtonDown);
            ((Button)GetTemplateChild("btnMinimize")).Click += new RoutedEventHandler(btnMinimize_Click);
            ((Button)GetTemplateChild("btnDetach")).Click += new RoutedEventHandler(btnDetach_Click);
            ((Button)GetTemplateChild("btnClose")).Click += new RoutedEventHandler(btnClose_Click);

            Thumb thuResizeGrip = (Thumb)GetTemplateChild("thuResizeGrip");
            thuResizeGrip.DragStarted += new DragStartedEventHandler(thuResizeGrip_DragStarted);
            thuResizeGrip.DragDelta += new DragDeltaEventHandler(thuResizeGrip_DragDelta);
            thuResizeGrip.DragCompleted += new DragCompletedEventHandler(thuResizeGrip_DragCompleted);
        }

        #endregion

        #region Public properties

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Desktop Desktop
        {
            get { return _desktop; }
        }

        /// <summary>
        /// The top-level window holding this one while it is detached, otherwise null. The
        /// detachable window sets it when it takes or gives back the window.
        /// </summary>
        public ChildDetachableWindow DetachableWindow
        {
            get { return _detachableWindow; }
            set { _detachableWindow = value; }
        }

        /// <summary>
        /// With CenterOwner, the desktop centres the window once it is loaded.
        /// </summary>
        public WindowStartupLocation StartupPosition
        {
            get { return _startupPosition; }
            set { _startupPosition = value; }
        }

        /// <summary>
        /// A modal window disables the desktop's main content while it is open, and it can't be
        /// detached. Set it before the window is shown.
        /// </summary>
        public bool IsModal
        {
            get { return _isModal; }
            set { _isModal = value; }
        }

        /// <summary>
        /// The media the window shows, or null for the library. Its title changes reach the
        /// window's desktop icon.
        /// </summary>
        public MediaData MediaData
        {
            get { return _mediaData; }
            set
            {
                if (_mediaData != null)
                {
                    _mediaData.PropertyChanged -= new PropertyChangedEventHandler(mediaData_PropertyChanged);
                }

                _mediaData = value;

                if (_mediaData != null)
                {
                    _mediaData.PropertyChanged += new PropertyChangedEventHandler(mediaData_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// The icon of the last minimise, or null if the window was never minimised.
        /// </summary>
        public DesktopIcon DesktopIcon
        {
            get { return _desktopIcon; }
        }

        public ChildWindowDecoratorState WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Puts the window on the desktop. The handler is called with this decorator once the
        /// window is closed.
        /// </summary>
        public void ShowDialog(Desktop container, ChildWindowDialogClosedHandler handler)
        {
            _desktop = container;
            _closedHandler = handler;
            _isClosed = false;

            this.Loaded += new RoutedEventHandler(ChildWindowDecorator_Loaded);
            _desktop.AddChildWindow(this, _isModal);
        }

        public void ShowDialog(Desktop container)
        {
            ShowDialog(container, null);
        }

        /// <summary>
        /// Takes the window off the desktop, or closes its detachable window, and then calls the
        /// handler given to ShowDialog.
        /// </summary>
        public void Close()
        {
            // A window that is already closed keeps its handler from running twice.
            if (_isClosed) return;
            _isClosed = true;

            if (_detachableWindow != null)
            {
                _detachableWindow.OnClose();
            }
            else
            {
                _desktop.RemoveChildWindow(this);
            }

            // Only open windows have an entry.
            if (_xmlElement != null)
            {
                _xmlElement.ParentNode.RemoveChild(_xmlElement);
                _xmlElement = null;
            }

            if (_closedHandler != null)
            {
                _closedHandler(this);
            }
        }

        public void BringToTop()
        {
            _desktop.BringToTop((Control)Parent);
        }

        /// <summary>
        /// Writes the window's position, size and state, and its icon's position, into its entry
        /// under the desktop's key. The entry is made on the first call.
        /// </summary>
        public void UpdateXml()
        {
            FrameworkElement element = (FrameworkElement)Parent;

            if (_xmlElement == null)
            {
                _xmlElement = _xmlDocument.CreateElement("ChildWindow");
                FindDesktopElement(_desktop.Key).AppendChild(_xmlElement);
            }

            _xmlElement.SetAttribute("Type", element.GetType().FullName);
            _xmlElement.SetAttribute("Left", XmlConvert.ToString(Canvas.GetLeft(element)));
            _xmlElement.SetAttribute("Top", XmlConvert.ToString(Canvas.GetTop(element)));
            _xmlElement.SetAttribute("Width", XmlConvert.ToString(element.ActualWidth));
            _xmlElement.SetAttribute("Height", XmlConvert.ToString(element.ActualHeight));
            _xmlElement.SetAttribute("WindowState", _windowState.ToString());

            if (_mediaData != null)
            {
                _xmlElement.SetAttribute("Path", XmlConvert.EncodeLocalName(_mediaData.Path));
            }

            if (_desktopIcon != null)
            {
                _xmlElement.SetAttribute("IconLeft", XmlConvert.ToString(Canvas.GetLeft(_desktopIcon)));
                _xmlElement.SetAttribute("IconTop", XmlConvert.ToString(Canvas.GetTop(_desktopIcon)));
            }
        }

        /// <summary>
        /// Returns the entries of the open windows of the desktop with this key.
        /// </summary>
        public static XmlNodeList FindXml(string key)
        {
            return FindDesktopElement(key).ChildNodes;
        }

        #endregion

        #region Event handlers

        private void ChildWindowDecorator_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again whenever the window goes back on the canvas, as on bringing it
            // to the top or attaching it, but the window is made ready only once.
            this.Loaded -= new RoutedEventHandler(ChildWindowDecorator_Loaded);

            // Loaded comes before the first render. ContextIdle runs after it, so the window
            // is on screen, and already centred, when VisuallyReady is raised.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new DelegateInvoker(delegate
                {
                    UpdateXml();

                    if (VisuallyReady != null)
                    {
                        VisuallyReady(this, EventArgs.Empty);
                    }
                }));
        }

        private void griTitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A detached window is moved by the frame of its own top-level window.
            if (_detachableWindow != null)
            {
                return;
            }

            _desktop.OnStartMoveChildWindow(this, e);
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            // The icon of a detached window would bring the window back onto the canvas while
            // the detachable window still holds it.
            if (_detachableWindow != null)
            {
                return;
            }

            Minimize();
        }

        private void btnDetach_Click(object sender, RoutedEventArgs e)
        {
            if (_detachableWindow == null)
            {
                _desktop.Detach(this);
            }
            else
            {
                _desktop.Attach(this);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void thuResizeGrip_DragStarted(object sender, DragStartedEventArgs e)
        {
            _desktop.OnStartResizingChildWindow();
        }

        private void thuResizeGrip_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // A detached window takes the size of its top-level window.
            if (_detachableWindow != null)
            {
                return;
            }

            FrameworkElement element = (FrameworkElement)Parent;
            element.Width = Math.Max(0, element.ActualWidth + e.HorizontalChange);
            element.Height = Math.Max(0, element.ActualHeight + e.VerticalChange);
        }

        private void thuResizeGrip_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _desktop.OnEndResizingChildWindow();
            UpdateXml();
        }

        private void mediaData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_desktopIcon != null)
            {
                _desktopIcon.mediaData_PropertyChanged(sender, e);
            }
        }

        #endregion

        #region Low-level methods

        /// <summary>
        /// Hides the window and shows it as an icon on the desktop. The icon's template shows the
        /// media through its DataContext. DesktopIcon.Restore brings the window back.
        /// </summary>
        private void Minimize()
        {
            FrameworkElement element = (FrameworkElement)Parent;
            DesktopIcon previousIcon = _desktopIcon;

            _desktopIcon = new DesktopIcon(this);
            _desktopIcon.DataContext = _mediaData;

            // The first icon takes the window's place. Later ones go where the last icon was left.
            if (previousIcon != null)
            {
                Canvas.SetLeft(_desktopIcon, Canvas.GetLeft(previousIcon));
                Canvas.SetTop(_desktopIcon, Canvas.GetTop(previousIcon));
            }
            else
            {
                Canvas.SetLeft(_desktopIcon, Canvas.GetLeft(element));
                Canvas.SetTop(_desktopIcon, Canvas.GetTop(element));
            }

            _desktop.AddDesktopIcon(_desktopIcon);
            element.Visibility = Visibility.Collapsed;
            _windowState = ChildWindowDecoratorState.Minimized;
            UpdateXml();
        }

        private static XmlElement FindDesktopElement(string key)
        {
            foreach (XmlElement desktopElement in _xmlDocument.DocumentElement.ChildNodes)
            {
                if (desktopElement.GetAttribute("Key") == key)
                {
                    return desktopElement;
                }
            }

            XmlElement newDesktopElement = _xmlDocument.CreateElement("Desktop");
            newDesktopElement.SetAttribute("Key", key);
            _xmlDocument.DocumentElement.AppendChild(newDesktopElement);

            return newDesktopElement;
        }

        #endregion
    }
}
