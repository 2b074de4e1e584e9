/*
 * A WPF control that represents a child window on the desktop while that window is hidden: it
 * shows the window's media title, toggles selection on a single click, restores the window on a
 * double click, and offers a context menu for removing the selected icons. OnApplyTemplate finds
 * the template parts and wires the mouse, menu and load handlers; until it runs, UpdateTitle does
 * nothing. Selection is held in the IsSelected dependency property and mirrored in the desktop's
 * SelectedDesktopIcons collection. The corner helpers shift a given point by where the icon image
 * sits inside this control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TorleLin.View;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// A desktop icon control
    /// </summary>
    public class DesktopIcon : Control
    {
        /// <summary>
        /// The owning decorator supplies the desktop, the media data and the window state; most
        /// members dereference it, so the constructor must receive a non-null one.
        /// </summary>
        public ChildWindowDecorator Decorator;
        private TextBlock _txtTitle;
        private Icon _imgDesktopIcon;
        public static DependencyProperty IsSelectedProperty;

        #region Constructors

        static DesktopIcon()
        {
            // Override the default Style for this custom control
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesktopIcon), new FrameworkPropertyMetadata(typeof(DesktopIcon)));
            // Registered with a default of false, so a new icon starts unselected and is not in
            // the desktop's selection list.
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesktopIcon), new FrameworkPropertyMetadata(false));
        }

        internal DesktopIcon(ChildWindowDecorator decorator)
        {
            this.Decorator = decorator;
        }

        #endregion
        #region Template

        /// <summary>
        /// Applies the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // In the designer the template parts and resources used below may be absent, so no
            // lookups or wiring are done.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Each part is looked up in the template first and then by name on the control; a part
            // of another type makes the cast throw.
            _imgDesktopIcon = (Icon)SearchFrameworkElement("imgDesktopIcon");
            _txtTitle = (TextBlock)SearchFrameworkElement("txtTitle");

            this.PreviewMouseRightButtonDown += new MouseButtonEventHandler(DesktopIcon_PreviewMouseRightButtonDown);
            ContextMenu menu = (ContextMenu)FindResource("DesktopIconContextMenu");
            ((MenuItem)(menu.Items[0])).Click += new RoutedEventHandler(DesktopIcon_RemoveSelectedDesktopIcons_Click);

            // This call follows the text block lookup because UpdateTitle returns early while
            // _txtTitle is still null.
            UpdateTitle();
            _imgDesktopIcon.MouseLeftButtonDown += new MouseButtonEventHandler(imgDesktopIcon_MouseLeftButtonDown);
            this.Loaded += new RoutedEventHandler(DesktopIcon_Loaded);
        }

        private void DesktopIcon_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Animation.Storyboard storyboard = FindResource("ShowDesktopIcon") as System.Windows.Media.Animation.Storyboard;
            // The cloned storyboard is begun with the template as its name scope, so it can target
            // named elements inside this icon's template.
            storyboard = storyboard.Clone();
            storyboard.Begin(this, Template);
        }

        /// <summary>
        /// update properties of the desktop, like the title
        /// </summary>
        public void UpdateTitle()
        {
            if (_txtTitle == null)
            {
                return;
            }

            // Without media data the localized library label is shown instead of a title.
            if (Decorator.MediaData == null)
            {
                SetTitle(TorleLin.Properties.Globalization.DesktopIcon_Library);
            }
            else
            {
                SetTitle(Decorator.MediaData.Title);
            }
        }

        #endregion

        #region Public properties
        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(DesktopIcon.IsSelectedProperty);
            }
            set
            {                
                // Locking on the desktop serializes changes to the selection list that all icons
                // of that desktop share.
                lock (Decorator.Desktop)
                {
                    // Returning when the value is unchanged keeps the icon from being added to or
                    // removed from the list twice and from replaying the animation.
                    if (this.IsSelected == value)
                        return;
                    this.SetValue(DesktopIcon.IsSelectedProperty, value);
                    if (value)
                    {
                        System.Windows.Media.Animation.Storyboard storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("stoShowSelection");
                        storyboard.Begin(this, Template);
                        Decorator.Desktop.SelectedDesktopIcons.Add(this);
                    }
                    else
                    {
                        System.Windows.Media.Animation.Storyboard storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("stoHideSelection");
                        storyboard.Begin(this, Template);
                        Decorator.Desktop.SelectedDesktopIcons.Remove(this);
                    }
                }
            }
        }


        public UserControl RepresentingControl
        {
            get
            {
                return (UserControl)Decorator.Parent;
            }
        }


        internal Point TopLeft(Point point)
        {
            // The image's top-left corner in this control's coordinates; for example, a point
            // (100, 50) with the image at (8, 4) gives TopLeft (108, 54), and with an image width
            // of 48 it gives TopRight (156, 54).
            Point offset = _imgDesktopIcon.TransformToAncestor(this).Transform(new Point(0, 0));
            return new Point(point.X + offset.X, point.Y + offset.Y);
        }

        internal Point TopRight(Point point)
        {
            Point offset = _imgDesktopIcon.TransformToAncestor(this).Transform(new Point(0, 0));
            return new Point(point.X + offset.X + _imgDesktopIcon.ActualWidth, point.Y + offset.Y);
        }

        internal Point BottomLeft(Point point)
        {
            Point offset = _imgDesktopIcon.TransformToAncestor(this).Transform(new Point(0, 0));
            return new Point(point.X + offset.X, point.Y + offset.Y + _imgDesktopIcon.ActualHeight);
        }

        internal Point BottomRight(Point point)
        {
            Point offset = _imgDesktopIcon.TransformToAncestor(this).Transform(new Point(0, 0));
            return new Point(point.X + offset.X + _imgDesktopIcon.ActualWidth, point.Y + offset.Y + _imgDesktopIcon.ActualHeight);
        }

        #endregion

        #region Event handlers
  
        private void imgDesktopIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click restores the window; a single click toggles selection unless an icon
            // is being moved, and an icon that becomes selected starts a move on the desktop.
            if (e.ClickCount == 2)
            {
                Restore();
            }
            else if (e.ClickCount == 1 && !Decorator.Desktop.IsMovingDesktopIcon)
            {
                this.IsSelected = !this.IsSelected;
                if (this.IsSelected)
                {
                    Decorator.Desktop.OnStartMoveDesktopIcon(this, e);
                }
            }
        }

        #endregion
        #region Low-level methods
        /// <summary>
        /// Restores this instance.
        /// </summary>
        private void Restore()
        {
            // Deselecting first takes the icon out of the desktop's selection list before the icon
            // is removed from the desktop.
            IsSelected = false;
            // Close passes true here instead of false.
            Decorator.Desktop.RemoveDesktopIcon(this, false);
            Decorator.WindowState = TorleLin.Helper.WPF.ChildWindowDecoratorState.Opened;
            Decorator.Desktop.BringToTop((UserControl)Decorator.Parent);
            RepresentingControl.Visibility = Visibility.Visible;
            RepresentingControl.Opacity = 1;
            // The XML is updated last, after the window state and visibility have been set.
            Decorator.UpdateXml();
        }


        private void SetTitle(string title)
        {
            // Be sure its not called from outside the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new DelegateInvoker(delegate
            {
                _txtTitle.Text = title;
                // Titles longer than 25 characters are cut to 22 characters plus "...", so a
                // 30-character title is shown as 25 characters.
                if (title.Length > 25)
                {
                    _txtTitle.Text = title.Substring(0, 22) + "...";
                }
            }));
        }

        public void Close()
        {
            Decorator.Desktop.RemoveDesktopIcon(this, true);
        }
      
        #endregion

        /// <summary>
        /// Handles property changes from the media data; only a change to Title refreshes the text.
        /// </summary>
        internal void mediaData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Title")
            {
                SetTitle(Decorator.MediaData.Title);
            }
        }

        /// <summary>
        /// Handles the PreviewMouseRightButtonDown event of the DesktopIcon control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        void DesktopIcon_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The context menu opens only when at least one icon on the desktop is selected.
            if (Decorator.Desktop.SelectedDesktopIcons.Count < 1)
            {
                return;
            }
            e.GetPosition(Decorator.Desktop.ChildWindowsCanvas);

            ContextMenu menu = (ContextMenu)FindResource("DesktopIconContextMenu");
            menu.IsOpen = true;
        }

        void DesktopIcon_RemoveSelectedDesktopIcons_Click(object sender, RoutedEventArgs e)
        {
            // The menu acts on every selected icon, not only the one that was right-clicked.
            Decorator.Desktop.RemoveSelectedDesktopIcons();
        }

        /// <summary>
        /// Returns null when neither the template nor the control's name scope has an element with
        /// that name.
        /// </summary>
        private object SearchFrameworkElement(string name)
        {
            // try to find item in template
            object element = Template.FindName(name, this);
            if (element != null)
            {
                return element;
            }
            // try to find item is control or its parents
            return this.FindName(name);
        }
    }
}
