/*
 * Runs a desktop surface on a WPF canvas. The canvas holds floating child windows (each
 * ChildWindowDecorator's parent element), desktop icons, a lasso path and a full-size content
 * presenter behind them. Mouse handlers on the canvas share the drag anchor and the moving and
 * selection flags. A press sets those flags, each move shifts the dragged window or the selected
 * icons (or extends the lasso), and the release saves positions through UpdateXml and turns the
 * lasso into a selection. While any drag is in progress, drag-and-drop on the data grid drag
 * managers is frozen. Icons can also be snapped or laid out on a fixed grid and pulled back inside
 * the visible area.
 */
namespace TorleLin.Helper.WPF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Xml;
    using TorleLin.HostContract;
    using TorleLin.HostContract.Media;
    using Path = System.Windows.Shapes.Path;

    public sealed class Desktop
    {
        private string _key;

        /// <summary>
        /// Last mouse position in canvas coordinates. Every mouse move overwrites it, so each move
        /// applies only the delta since the previous event.
        /// </summary>
        private Point _startDrag;
        private bool _isMovingWindow;
        private bool _isMovingDesktopIcons;
        public Canvas ChildWindowsCanvas;
        private ContentPresenter _contentPresenter;
        private double _percentSpace = -1;
        private List<ChildWindowDecorator> _detachedChildren = new List<ChildWindowDecorator>();
        /// <summary>
        /// Null while drag-and-drop is not frozen. A non-null list marks the frozen state, which
        /// lets FreezeDragDrop and UnfreezeDragDrop each run safely more than once.
        /// </summary>
        private List<FrameworkElement> _freezedDragDrop;
        /// <summary>
        /// Child window that mouse moves drag while _isMovingWindow is set. ClearSelection,
        /// RemoveChildWindow and Detach reset it to null.
        /// </summary>
        private ChildWindowDecorator _selectedChildWindow;

        private List<DesktopIcon> _selectedDesktopIcons = new List<DesktopIcon>(0);
        private bool _supportSelection = false;
        private bool _startSelection = false;
        private Path _selectionPath;
        /// <summary>
        /// Segment inside _selectionPath that receives the lasso points. Clearing its Points hides
        /// the lasso.
        /// </summary>
        private PolyQuadraticBezierSegment _selectionCurve;

        /// <summary>
        /// Grid cell size in pixels, used by AlignIconsToGrid and OrganizeIconsToGrid.
        /// </summary>
        private int gridWidth = 50;
        private int gridHeight = 50;
        /// <summary>
        /// Grid origin offset. The grid methods subtract it before snapping and add it back when
        /// placing icons.
        /// </summary>
        private int offsetX;
        private int offsetY;

        public Desktop(string key, Canvas childWindowsCanvas, ContentPresenter contentPresenter)
        {
            _key = key;
            ChildWindowsCanvas = childWindowsCanvas;
            _contentPresenter = contentPresenter;

            // Lets the canvas take keyboard focus, which the FocusManager calls below depend on.
            ChildWindowsCanvas.Focusable = true;

            ChildWindowsCanvas.SizeChanged +=
                new SizeChangedEventHandler(childWindowsCanvas_SizeChanged);
            ChildWindowsCanvas.PreviewMouseLeftButtonDown +=
                new MouseButtonEventHandler(_childWindowsCanvas_PreviewMouseLeftButtonDown);
            ChildWindowsCanvas.MouseLeftButtonUp +=
                new MouseButtonEventHandler(childWindowsCanvas_PreviewMouseLeftButtonUp);
            ChildWindowsCanvas.MouseMove +=
                new MouseEventHandler(childWindowsCanvas_MouseMove);

            // Registered on the application window rather than the canvas, so Delete is seen
            // wherever focus is in the window. The handler itself checks the mouse position.
            Keyboard.AddKeyDownHandler(Host.ApplicationWindow,
                new KeyEventHandler(_childWindowsCanvas_KeyDown));

            // The lasso path is built by parsing XAML so its fill and stroke can bind to dynamic
            // resources. It has one figure holding one empty PolyQuadraticBezierSegment.
            string xaml = "<Path Fill=\"{DynamicResource VOColor02}\" Stroke=\"{DynamicResource VOColor13}\" StrokeThickness=\"2\" Opacity=\"0.3\"";
            xaml += " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            xaml += " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">";
            xaml += "<Path.Data>";
            xaml += "<PathGeometry>";
            xaml += "<PathGeometry.Figures>";
            xaml += "<PathFigureCollection>";
            xaml += "<PathFigure StartPoint=\"0,0\">";
            xaml += "<PathFigure.Segments>";
            xaml += "<PolyQuadraticBezierSegment/>";
            xaml += "</PathFigure.Segments>";
            xaml += "</PathFigure>";
            xaml += "</PathFigureCollection>";
            xaml += "</PathGeometry.Figures>";
            xaml += "</PathGeometry>";
            xaml += "</Path.Data>";
            xaml += "</Path>";
            StringReader stringReader = new StringReader(xaml);
            XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings());
            _selectionPath = (Path)XamlReader.Load(xmlReader);
            // Reaches the single segment through the exact nesting of the XAML above. Changing
            // that markup would break this cast chain.
            _selectionCurve = (PolyQuadraticBezierSegment)((PathGeometry)_selectionPath.Data).Figures[0].Segments[0];
            // The path gets no Canvas.Left or Top, so it sits at the canvas origin and its
            // geometry coordinates equal canvas coordinates. The lasso hit test on mouse up relies
            // on this.
            ChildWindowsCanvas.Children.Add(_selectionPath);
        }

        public string Key
        {
            get { return _key; }
        }

        public bool SupportSelection
        {
            get { return _supportSelection; }
            set { _supportSelection = value; }
        }

        public List<DesktopIcon> SelectedDesktopIcons
        {
            get { return _selectedDesktopIcons; }
        }

        internal bool IsMovingDesktopIcon
        {
            get { return _isMovingDesktopIcons; }
        }

        /// <summary>
        /// Adds the decorator's container element to the canvas. A modal window disables the
        /// background content presenter until RemoveChildWindow re-enables it; that re-enabling
        /// uses decorator.IsModal, so the isModal argument must match it.
        /// </summary>
        public void AddChildWindow(ChildWindowDecorator decorator, bool isModal)
        {
            FrameworkElement frameworkElement = decorator.Parent as FrameworkElement;
            ChildWindowsCanvas.Children.Add(frameworkElement);

            if (decorator.StartupPosition == WindowStartupLocation.CenterOwner)
            {
                // Centring waits for Loaded because ActualWidth and ActualHeight are still zero
                // before the first layout pass.
                frameworkElement.Loaded += new RoutedEventHandler(childWindow_LoadedCenterOwner);
            }

            if (isModal)
            {
                _contentPresenter.IsEnabled = false;
            }
        }

        /// <summary>
        /// Places a just-loaded child window in the middle of the canvas using the two sizes'
        /// actual dimensions.
        /// </summary>
        private void childWindow_LoadedCenterOwner(object sender, RoutedEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;

            if (this._percentSpace < 0)
            {
                Canvas.SetLeft(frameworkElement, (ChildWindowsCanvas.ActualWidth - frameworkElement.ActualWidth) / 2);
                Canvas.SetTop(frameworkElement, (ChildWindowsCanvas.ActualHeight - frameworkElement.ActualHeight) / 2);
            }
            else
            {
                int wi = (int)(ChildWindowsCanvas.ActualWidth * this._percentSpace), hi = (int)(ChildWindowsCanvas.ActualHeight * this._percentSpace), l = (int)(ChildWindowsCanvas.ActualWidth * ((1 - this._percentSpace) / 2)), t = (int)(ChildWindowsCanvas.ActualHeight * ((1 - this._percentSpace) / 2));

                frameworkElement.Width = wi;
                frameworkElement.Height = hi;
                Canvas.SetLeft(frameworkElement, l);
                Canvas.SetTop(frameworkElement, t);
            }

            this._percentSpace = -1;
            // Unsubscribes itself so that later Loaded events, for example after re-adding the
            // element, do not move the window back to the centre.
            frameworkElement.Loaded -= new RoutedEventHandler(childWindow_LoadedCenterOwner);
        }

        internal void RemoveChildWindow(ChildWindowDecorator child)
        {
            // Drops the drag target first so a later mouse move cannot try to move a window that
            // is no longer on the canvas.
            if (child == _selectedChildWindow)
            {
                _selectedChildWindow = null;
            }

            FrameworkElement frameworkElement = (FrameworkElement)child.Parent;
            ChildWindowsCanvas.Children.Remove(frameworkElement);
            if (child.IsModal)
                _contentPresenter.IsEnabled = true;
        }

        /// <summary>
        /// Moves a child window's container and then saves the new position through UpdateXml.
        /// </summary>
        internal void MoveChildWindow(ChildWindowDecorator decorator, Point location)
        {
            FrameworkElement element = (FrameworkElement)decorator.Parent;
            Canvas.SetLeft(element, location.X);
            Canvas.SetTop(element, location.Y);
            decorator.UpdateXml();
        }

        /// <summary>
        /// Adding and then calling BringToTopDesktopIcon moves the new icon to the end of the icon
        /// block, above earlier icons.
        /// </summary>
        public void AddDesktopIcon(DesktopIcon icon)
        {
            ChildWindowsCanvas.Children.Add(icon);
            BringToTopDesktopIcon(icon);

            icon.UpdateTitle();
        }

        /// <summary>
        /// Takes the icon out of the selection and off the canvas. When closeRepresentingControl is
        /// true, it also closes the window the icon stands for.
        /// </summary>
        internal void RemoveDesktopIcon(DesktopIcon icon, bool closeRepresentingControl)
        {
            if (_selectedDesktopIcons.Contains(icon))
            {
                _selectedDesktopIcons.Remove(icon);
            }

            ChildWindowsCanvas.Children.Remove(icon);

            if (closeRepresentingControl)
            {
                icon.Decorator.Close();
            }
        }

        internal void MoveDesktopIcon(DesktopIcon icon, Point location)
        {
            Canvas.SetLeft(icon, location.X);
            Canvas.SetTop(icon, location.Y);

            icon.Decorator.UpdateXml();
        }

        /// <summary>
        /// Linear scan of the canvas children that compares MediaData with ==. Returns the first
        /// matching icon, or null when none matches.
        /// </summary>
        public DesktopIcon FindDesktopIcon(MediaData mediaData)
        {
            foreach (FrameworkElement frameworkElement in ChildWindowsCanvas.Children)
            {
                if (frameworkElement is DesktopIcon && ((DesktopIcon)frameworkElement).Decorator.MediaData == mediaData)
                {
                    return (DesktopIcon)frameworkElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Called around a child-window resize so drops cannot fire while the user is resizing.
        /// </summary>
        public void OnStartResizingChildWindow()
        {
            FreezeDragDrop();
        }

        public void OnEndResizingChildWindow()
        {
            UnfreezeDragDrop();
        }

        /// <summary>
        /// The order matters here: ClearSelection sets _selectedChildWindow to null, so the child
        /// is assigned only after it. Otherwise mouse moves would not drag the window.
        /// </summary>
        internal void OnStartMoveChildWindow(ChildWindowDecorator child, MouseButtonEventArgs e)
        {
            child.BringToTop();
            FreezeDragDrop();

            _startDrag = e.GetPosition(ChildWindowsCanvas);
            _isMovingWindow = true;
            
            ClearSelection();
            _selectedChildWindow = child;
        }

        /// <summary>
        /// Starts dragging icons when selection is supported. Holding either Ctrl key adds the icon
        /// to the current selection; otherwise every other icon is deselected first.
        /// </summary>
        internal void OnStartMoveDesktopIcon(DesktopIcon desktopIcon, MouseButtonEventArgs e)
        {
            if (!_supportSelection)
            {
                return;
            }

            BringToTop(desktopIcon);
            // Gives the canvas keyboard focus.
            FocusManager.SetFocusedElement(ChildWindowsCanvas, ChildWindowsCanvas);

            _startDrag = e.GetPosition(ChildWindowsCanvas);
            _isMovingDesktopIcons = true;
            FreezeDragDrop();

            bool ctrlIsPressed =
                (Keyboard.GetKeyStates(System.Windows.Input.Key.LeftCtrl) & KeyStates.Down) > 0 ||
                (Keyboard.GetKeyStates(System.Windows.Input.Key.RightCtrl) & KeyStates.Down) > 0;

            if (!ctrlIsPressed)
            {
                ClearSelectionExcept(desktopIcon);
            }

            desktopIcon.IsSelected = true;
        }

        /// <summary>
        /// This tunnelling handler runs before the children's own handlers. It therefore decides
        /// with bounds checks rather than routed sources. Any ClickCount other than 1 (a double
        /// click, for example) is ignored.
        /// </summary>
        private void _childWindowsCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 1)
            {
                return;
            }

            if (!_supportSelection)
            {
                return;
            }

            // The lasso starts only on empty canvas, with no child window selected and no icon
            // drag in progress. It begins by resetting the curve and moving the figure's start
            // point to the press position.
            if (_selectedChildWindow == null &&
                !IsMouseOverDekstopElement(e.GetPosition(ChildWindowsCanvas)) &&
                !_isMovingDesktopIcons)
            {
                _startSelection = true;
                _selectionCurve.Points.Clear();
                ((PathGeometry)_selectionPath.Data).Figures[0].StartPoint =
                    new Point(
                        e.GetPosition(ChildWindowsCanvas).X,
                        e.GetPosition(ChildWindowsCanvas).Y);
                FreezeDragDrop();
                FocusManager.SetFocusedElement(ChildWindowsCanvas, ChildWindowsCanvas);
            }

            // A single click on empty canvas drops the whole selection, including the selected
            // child window.
            if (e.ClickCount == 1 &&
                !IsMouseOverDekstopElement(e.GetPosition(ChildWindowsCanvas)))
            {
                ClearSelection();
            }

            // Pressing on an already selected icon starts moving the whole selection from this
            // point.
            if (_selectedDesktopIcons.Count > 0 &&
                IsMouseOverSelectedDesktopIcon(e.GetPosition(ChildWindowsCanvas)))
            {
                _isMovingDesktopIcons = true;
                FreezeDragDrop();
                _startDrag = e.GetPosition(ChildWindowsCanvas);
            }
        }

        /// <summary>
        /// Ends any drag. It saves the dragged window's position and each selected icon's position,
        /// clears both moving flags and unfreezes drag-and-drop. After that it applies the lasso if
        /// one was being drawn.
        /// </summary>
        private void childWindowsCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_selectedChildWindow != null)
            {
                _selectedChildWindow.UpdateXml();
            }

            if (_selectedDesktopIcons.Count > 0)
            {
                foreach (DesktopIcon icon in _selectedDesktopIcons)
                {
                    icon.Decorator.UpdateXml();
                }
            }

            _isMovingWindow = false;
            _isMovingDesktopIcons = false;
            UnfreezeDragDrop();

            if (!_supportSelection)
            {
                return;
            }

            // Starts a fresh selection. An icon is selected when any of its four corners lies
            // inside the lasso fill; the fill closes the open figure back to its start point.
            if (_startSelection)
            {
                _startSelection = false;
                ClearSelection();

                foreach (FrameworkElement element in ChildWindowsCanvas.Children)
                {
                    if (element is DesktopIcon)
                    {
                        DesktopIcon icon = (DesktopIcon)element;
                        Point iconLocation = new Point(
                            Canvas.GetLeft(element),
                            Canvas.GetTop(element));

                        if (_selectionPath.RenderedGeometry.FillContains(icon.TopLeft(iconLocation)) ||
                            _selectionPath.RenderedGeometry.FillContains(icon.TopRight(iconLocation)) ||
                            _selectionPath.RenderedGeometry.FillContains(icon.BottomLeft(iconLocation)) ||
                            _selectionPath.RenderedGeometry.FillContains(icon.BottomRight(iconLocation)))
                        {
                            icon.IsSelected = true;
                        }
                    }
                }

                // Clears the curve so the lasso disappears once the selection is made.
                _selectionCurve.Points.Clear();
                FocusManager.SetFocusedElement(ChildWindowsCanvas, ChildWindowsCanvas);
            }
        }

        /// <summary>
        /// Window dragging runs even when selection is off. Icon dragging and lasso drawing need
        /// SupportSelection.
        /// </summary>
        private void childWindowsCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_selectedChildWindow != null && _isMovingWindow)
            {
                Point pt = e.GetPosition(ChildWindowsCanvas);
                double x = Canvas.GetLeft((FrameworkElement)_selectedChildWindow.Parent);
                double y = Canvas.GetTop((FrameworkElement)_selectedChildWindow.Parent);

                // Adds the delta since the last event. For example, an anchor of (100,100) and a
                // pointer at (105,98) shift the window by +5 and -2.
                Canvas.SetLeft((FrameworkElement)_selectedChildWindow.Parent, x + pt.X - _startDrag.X);
                Canvas.SetTop((FrameworkElement)_selectedChildWindow.Parent, y + pt.Y - _startDrag.Y);

                _startDrag = pt;
            }

            if (!_supportSelection)
            {
                return;
            }

            if (_selectedDesktopIcons.Count > 0 && _isMovingDesktopIcons)
            {
                Point pt = e.GetPosition(ChildWindowsCanvas);

                // Every selected icon gets the same delta, so the group keeps its layout while it
                // moves.
                foreach (FrameworkElement element in _selectedDesktopIcons)
                {
                    double x = Canvas.GetLeft(element);
                    double y = Canvas.GetTop(element);

                    Canvas.SetLeft(element, x + pt.X - _startDrag.X);
                    Canvas.SetTop(element, y + pt.Y - _startDrag.Y);
                }

                _startDrag = pt;
            }

            if (_startSelection)
            {
                // Points are added only while no icon is selected. Marking the event handled stops
                // other handlers from reacting to the move.
                if (_selectedDesktopIcons.Count < 1)
                {
                    _selectionCurve.Points.Add(
                          new Point(
                              e.GetPosition(ChildWindowsCanvas).X,
                              e.GetPosition(ChildWindowsCanvas).Y));

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Keeps the content presenter at the canvas origin and sized to the whole canvas, so it
        /// stays a full background behind the windows and icons.
        /// </summary>
        private void childWindowsCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Canvas.SetLeft(_contentPresenter, 0);
            Canvas.SetTop(_contentPresenter, 0);
            _contentPresenter.Width = e.NewSize.Width;
            _contentPresenter.Height = e.NewSize.Height;
        }

        /// <summary>
        /// Sets the static freeze flag on the drag managers for MediaData. The non-null list
        /// records that the freeze is active, and the null check makes repeated calls harmless.
        /// </summary>
        private void FreezeDragDrop()
        {
            if (_freezedDragDrop != null)
            {
                return;
            }

            XamDataGridDragManager<MediaData>.FreezeAllManagers = true;
            _freezedDragDrop = new List<FrameworkElement>();
        }

        private void FreezeDragDropLogicalTree(FrameworkElement current)
        {
            if (current.AllowDrop)
            {
                _freezedDragDrop.Add(current);
                current.AllowDrop = false;
            }

            foreach (object objChild in LogicalTreeHelper.GetChildren(current))
            {
                if (objChild is FrameworkElement)
                {
                    FreezeDragDropLogicalTree((FrameworkElement)objChild);
                }
            }
        }

        /// <summary>
        /// Reverses FreezeDragDrop. It clears the static flag, turns AllowDrop back on for every
        /// element in the list and then returns to the unfrozen null state.
        /// </summary>
        private void UnfreezeDragDrop()
        {
            if (_freezedDragDrop == null)
            {
                return;
            }

            XamDataGridDragManager<MediaData>.FreezeAllManagers = false;

            foreach (FrameworkElement element in _freezedDragDrop)
            {
                element.AllowDrop = true;
            }

            _freezedDragDrop = null;
        }

        private void _childWindowsCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_supportSelection)
            {
                return;
            }

            // Delete removes the selected icons only when the mouse is over something on the
            // canvas and not over a child window. Delete keys meant for other parts of the window
            // are left alone.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                Point mouse = Mouse.GetPosition(this.ChildWindowsCanvas);
                if (this.ChildWindowsCanvas.InputHitTest(mouse) != null && !IsMouseOverChildWindow(mouse))
                    RemoveSelectedDesktopIcons();
            }
        }

        /// <summary>
        /// Walks from the end, which keeps the indexes valid if closing an icon removes it from the
        /// list.
        /// </summary>
        public void RemoveSelectedDesktopIcons()
        {
            for (int i = _selectedDesktopIcons.Count - 1; i > -1; i--)
            {
                _selectedDesktopIcons[i].Close();
            }
        }

        /// <summary>
        /// Moves a non-modal window that is still docked out into its own ChildDetachableWindow.
        /// Modal windows and windows that are already detached are left unchanged.
        /// </summary>
        public void Detach(ChildWindowDecorator decorator)
        {
            if (decorator.IsModal)
            {
                return;
            }

            if (decorator.DetachableWindow != null)
            {
                return;
            }

            // Drops the drag target so canvas mouse moves no longer touch the window being
            // detached.
            if (decorator == _selectedChildWindow)
            {
                _selectedChildWindow = null;
            }

            FrameworkElement frameworkElement = decorator.Parent as FrameworkElement;
            ChildWindowsCanvas.Children.Remove(frameworkElement);

            ChildDetachableWindow childWindow = new ChildDetachableWindow();
            childWindow.Child = decorator;

            // Runs layout before showing the new window.
            childWindow.UpdateLayout();
            childWindow.Show();
        }

        /// <summary>
        /// Brings a detached, non-modal window back onto the canvas. It first releases the
        /// decorator from the separate window and then adds the decorator's container element back
        /// to the canvas.
        /// </summary>
        public void Attach(ChildWindowDecorator decorator)
        {
            if (decorator.IsModal)
            {
                return;
            }

            if (decorator.DetachableWindow == null)
            {
                return;
            }

            ChildDetachableWindow childWindow = decorator.DetachableWindow;
            childWindow.Child = null;
            FrameworkElement frameworkElement = decorator.Parent as FrameworkElement;
            ChildWindowsCanvas.Children.Add(frameworkElement);
        }

        /// <summary>
        /// Snaps each icon's centre to the nearest grid line, in canvas child order. When that cell
        /// is taken, it walks down the column and wraps to the top of the next column at the bottom
        /// edge.
        /// </summary>
        public void AlignIconsToGrid()
        {
            // Pulls windows and icons back inside the canvas first, so the snapping starts from
            // visible positions.
            InsureVisibleDesktopIcons();

            for (int i = 0; i < this.ChildWindowsCanvas.Children.Count; i++)
            {
                if (this.ChildWindowsCanvas.Children[i] is DesktopIcon)
                {
                    DesktopIcon dI = this.ChildWindowsCanvas.Children[i] as DesktopIcon;
                    // Gets the icon's centre relative to the grid origin. The half-cell added
                    // below turns the integer truncation into rounding. For example, with a 50
                    // grid, Left 112 and width 40 give a centre of 132, then 157, then 3 cells, so
                    // x = 150.
                    double left = Canvas.GetLeft(dI) - offsetX + dI.ActualWidth / 2;
                    double top = Canvas.GetTop(dI) - offsetY + dI.ActualHeight / 2;
                    // For a negative top, the centre is shifted down one grid row before rounding.
                    if (Canvas.GetTop(dI) < 0)
                    {
                        top = gridHeight + Canvas.GetTop(dI) - offsetY + dI.ActualHeight / 2;
                    }
                    left += gridWidth / 2;
                    top += gridHeight / 2;

                    double x = gridWidth * (int)(left / gridWidth);
                    double y = gridHeight * (int)(top / gridHeight);

                    // Only icons earlier in the child order are checked; they have already been
                    // snapped, so their centres sit on grid points and exact equality is enough.
                    List<DesktopIcon> overlappedIcons = IsOverIcon(x, y, i);
                    while (overlappedIcons.Count > 0)
                    {
                        y += gridHeight;
                        if (y > this.ChildWindowsCanvas.ActualHeight - gridHeight)
                        {
                            y = 0;
                            x += gridWidth;
                        }
                        overlappedIcons = IsOverIcon(x, y, i);
                    }

                    // Turns the snapped centre back into a top-left corner and adds the grid
                    // offset. MoveDesktopIcon also saves the position.
                    x -= dI.ActualWidth / 2;
                    y -= dI.ActualHeight / 2;

                    MoveDesktopIcon(dI, new Point(offsetX + x, offsetY + y));

                }
            }
        }

        /// <summary>
        /// Returns the icons before iconIndex whose centre, measured from the grid origin, equals
        /// (left, top) exactly. Callers only use the count. Math.Min keeps the loop in range if
        /// iconIndex is past the end.
        /// </summary>
        private List<DesktopIcon> IsOverIcon(double left, double top, int iconIndex)
        {
            List<DesktopIcon> overlappedIcon = new List<DesktopIcon>(0);
            for (int i = 0; i < Math.Min(iconIndex, this.ChildWindowsCanvas.Children.Count); i++)
            {
                if (this.ChildWindowsCanvas.Children[i] is DesktopIcon)
                {
                    DesktopIcon dI = this.ChildWindowsCanvas.Children[i] as DesktopIcon;
                    double iconLeft = Canvas.GetLeft(dI) - offsetX + dI.ActualWidth / 2;
                    double iconTop = Canvas.GetTop(dI) - offsetY + dI.ActualHeight / 2;
                    if (left == iconLeft && top == iconTop)
                    {
                        overlappedIcon.Add(dI);
                    }
                }
            }
            return overlappedIcon;
        }

        /// <summary>
        /// Lays out all icons column by column from the grid origin, filling each column down
        /// before moving right. It ignores where the icons were before.
        /// </summary>
        public void OrganizeIconsToGrid()
        {
            double x = offsetX, y = offsetY, wtemp, htemp;
            for (int i = 0; i < this.ChildWindowsCanvas.Children.Count; i++)
            {
                if (this.ChildWindowsCanvas.Children[i] is DesktopIcon)
                {
                    wtemp = x + gridWidth / 2;
                    htemp = y + gridHeight / 2;

                    DesktopIcon dI = this.ChildWindowsCanvas.Children[i] as DesktopIcon;

                    // Centres the icon in the cell one step in. For example, with x = 0, a 50 grid
                    // and a width of 40, Left is 25 + 5 = 30, so the centre lands on the grid line
                    // at 50.
                    wtemp += (gridWidth - dI.ActualWidth) / 2;
                    htemp += (gridHeight - dI.ActualHeight) / 2;

                    MoveDesktopIcon(dI, new Point(wtemp, htemp));

                    y += gridHeight;
                    // Moves to the next column once another row would pass the canvas bottom less
                    // one cell.
                    if (y > this.ChildWindowsCanvas.ActualHeight - gridHeight)
                    {
                        y = offsetY;
                        x += gridWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Icons and windows are reordered differently because icons must stay below every window.
        /// </summary>
        internal void BringToTop(Control window)
        {
            if (window is DesktopIcon)
            {
                BringToTopDesktopIcon((DesktopIcon)window);
                return;
            }

            BringToTopChildWindow(window);
        }

        /// <summary>
        /// Re-adding moves the window to the end of Children, so the canvas draws it above its
        /// siblings.
        /// </summary>
        private void BringToTopChildWindow(Control window)
        {
            ChildWindowsCanvas.Children.Remove(window);
            ChildWindowsCanvas.Children.Add(window);
        }

        /// <summary>
        /// Takes the icon and the control it represents off the canvas. It re-inserts the icon at
        /// the first non-icon index after index 0, then appends the control at the end. For
        /// example, [A, I1, I2, W1] becomes [A, I1, I2, X, W1, control].
        /// </summary>
        private void BringToTopDesktopIcon(DesktopIcon icon)
        {
            ChildWindowsCanvas.Children.Remove(icon);
            ChildWindowsCanvas.Children.Remove(icon.RepresentingControl);

            for (int i = 1; i < ChildWindowsCanvas.Children.Count; i++)
            {
                DesktopIcon desktopIcon = ChildWindowsCanvas.Children[i] as DesktopIcon;

                if (desktopIcon == null)
                {
                    ChildWindowsCanvas.Children.Insert(i, icon);
                    ChildWindowsCanvas.Children.Add(icon.RepresentingControl);
                    return;
                }
            }
        }

        /// <summary>
        /// Walks from the end, which keeps the indexes valid if clearing IsSelected removes the
        /// icon from the list. It also drops the selected child window.
        /// </summary>
        public void ClearSelection()
        {
            lock (_selectedDesktopIcons)
            {
                for (int i = _selectedDesktopIcons.Count - 1; i > -1; i--)
                {
                    DesktopIcon icon = _selectedDesktopIcons[i];
                    icon.IsSelected = false;
                }
            }

            _selectedChildWindow = null;
        }

        /// <summary>
        /// Deselects every icon except exceptIcon and drops the selected child window. It walks
        /// from the end for the same reason as ClearSelection.
        /// </summary>
        public void ClearSelectionExcept(DesktopIcon exceptIcon)
        {
            lock (_selectedDesktopIcons)
            {
                for (int i = _selectedDesktopIcons.Count - 1; i > -1; i--)
                {
                    DesktopIcon icon = _selectedDesktopIcons[i];

                    if (exceptIcon != icon)
                    {
                        icon.IsSelected = false;
                    }
                }
            }

            _selectedChildWindow = null;
        }

        /// <summary>
        /// Looks up the saved layout entries for this desktop by its key.
        /// </summary>
        public XmlNodeList FindXml()
        {
            return ChildWindowDecorator.FindXml(_key);
        }

        /// <summary>
        /// Edge-inclusive bounds check against every Control child. The lasso path is a Shape and
        /// the content presenter is not a Control, so neither counts.
        /// </summary>
        public bool IsMouseOverDekstopElement(Point mousePosition)
        {
            foreach (UIElement element in ChildWindowsCanvas.Children)
            {
                if (element is Control)
                {
                    Control control = (Control)element;
                    if ((mousePosition.X >= Canvas.GetLeft(control)) &&
                            (mousePosition.X <= (Canvas.GetLeft(control) + control.ActualWidth)) &&
                            (mousePosition.Y >= Canvas.GetTop(control)) &&
                            (mousePosition.Y <= (Canvas.GetTop(control) + control.ActualHeight)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only UserControl children count here, which is what child window containers are, as the
        /// cast in InsureVisible shows.
        /// </summary>
        public bool IsMouseOverChildWindow(Point mousePosition)
        {
            foreach (UIElement element in ChildWindowsCanvas.Children)
            {
                if (element is UserControl)
                {
                    UserControl window = (UserControl)element;
                    if ((mousePosition.X >= Canvas.GetLeft(window)) &&
                            (mousePosition.X <= (Canvas.GetLeft(window) + window.ActualWidth)) &&
                            (mousePosition.Y >= Canvas.GetTop(window)) &&
                            (mousePosition.Y <= (Canvas.GetTop(window) + window.ActualHeight)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses each icon's IsSelected flag rather than the _selectedDesktopIcons list. It returns
        /// true only when the point is on a selected icon.
        /// </summary>
        public bool IsMouseOverSelectedDesktopIcon(Point mousePosition)
        {
            foreach (UIElement element in ChildWindowsCanvas.Children)
            {
                if (element is DesktopIcon)
                {
                    DesktopIcon icon = (DesktopIcon)element;
                    if (icon.IsSelected &&
                        (mousePosition.X >= Canvas.GetLeft(icon)) &&
                            (mousePosition.X <= (Canvas.GetLeft(icon) + icon.ActualWidth)) &&
                            (mousePosition.Y >= Canvas.GetTop(icon)) &&
                            (mousePosition.Y <= (Canvas.GetTop(icon) + icon.ActualHeight)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs InsureVisible for every icon's decorator, so both the window and its icon are
        /// clamped.
        /// </summary>
        private void InsureVisibleDesktopIcons()
        {
            for (int i = 0; i < this.ChildWindowsCanvas.Children.Count; i++)
            {
                if (this.ChildWindowsCanvas.Children[i] is DesktopIcon)
                {
                    InsureVisible(((DesktopIcon)(this.ChildWindowsCanvas.Children[i])).Decorator);
                }
            }
        }

        /// <summary>
        /// A window is moved only when it lies wholly outside the canvas. It is placed so its far
        /// edge sits 10 pixels inside the nearest border.
        /// </summary>
        internal void InsureVisible(ChildWindowDecorator decorator)
        {
            UserControl childControl = (UserControl)decorator.Parent;

            if (Canvas.GetLeft(childControl) >= this.ChildWindowsCanvas.ActualWidth)
            {
                Canvas.SetLeft(childControl, this.ChildWindowsCanvas.ActualWidth - 10 - childControl.ActualWidth);
            }

            if (Canvas.GetTop(childControl) >= this.ChildWindowsCanvas.ActualHeight)
            {
                Canvas.SetTop(childControl, this.ChildWindowsCanvas.ActualHeight - 10 - childControl.ActualHeight);
            }

            if (Canvas.GetTop(childControl) + childControl.ActualHeight <= 0)
            {
                Canvas.SetTop(childControl, 10);
            }

            if (Canvas.GetLeft(childControl) + childControl.ActualWidth <= 0)
            {
                Canvas.SetLeft(childControl, 10);
            }

            // When both of the icon's coordinates equal int.MinValue, the icon is left where it
            // is.
            if ((Canvas.GetLeft(decorator.DesktopIcon) == int.MinValue) &&
                (Canvas.GetTop(decorator.DesktopIcon) == int.MinValue))
            {
                return;
            }

            // Icons are clamped more strictly than windows: any overflow counts. For example, with
            // a canvas width of 800, an icon width of 40 and Left 780, the right edge is 820, so
            // Left becomes 750.
            if (Canvas.GetLeft(decorator.DesktopIcon) + decorator.DesktopIcon.ActualWidth >= this.ChildWindowsCanvas.ActualWidth)
            {
                Canvas.SetLeft(decorator.DesktopIcon,
                    this.ChildWindowsCanvas.ActualWidth - 10 - decorator.DesktopIcon.ActualWidth);
            }

            if (Canvas.GetTop(decorator.DesktopIcon) + decorator.DesktopIcon.ActualHeight >= this.ChildWindowsCanvas.ActualHeight)
            {
                Canvas.SetTop(decorator.DesktopIcon,
                    this.ChildWindowsCanvas.ActualHeight - 10 - decorator.DesktopIcon.ActualHeight);
            }

            // A top or left of zero or less is pushed to 10, leaving a margin from the canvas
            // edge.
            if (Canvas.GetTop(decorator.DesktopIcon) <= 0)
            {
                Canvas.SetTop(decorator.DesktopIcon, 10);
            }

            if (Canvas.GetLeft(decorator.DesktopIcon) <= 0)
            {
                Canvas.SetLeft(decorator.DesktopIcon, 10);
            }
        }
    }
}
