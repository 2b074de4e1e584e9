/*
 * A WPF user control that lets the user pick a drive or folder from a lazily filled tree, and
 * create, rename or delete folders along the way. Ready drives are listed on a thread-pool thread
 * once the surrounding child window reports it is visually ready. Each folder's subfolders are
 * read only when the folder is first expanded, again on a pool thread. Every change to the tree is
 * marshalled back through the Dispatcher. The shared _isDialogClosed flag lets those background
 * loops stop once OK or Cancel is pressed. After closing, the caller reads IsOk and SelectedPath.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Threading;
using System.Windows.Media.Animation;

namespace TorleLin.Helper.WPF
{
    public partial class FolderBrowserDialog : UserControl
    {        
        /// <summary>
        /// Set to true only by the OK button; Cancel leaves it false.
        /// </summary>
        private bool _isOk               = false;
        /// <summary>
        /// Stays null when OK is pressed with nothing selected. Otherwise it holds the drive root
        /// or the folder's full path.
        /// </summary>
        private string _selectedPath     = null;
        /// <summary>
        /// Written on the UI thread and polled by the background loaders, which return early once
        /// it is set.
        /// </summary>
        private bool _isDialogClosed     = false;
        /// <summary>
        /// Loaded once in the constructor and assigned to every item that CreateTreeViewItem
        /// builds.
        /// </summary>
        private Style _treeViewItemStyle = null;

    #region Constructor

        public FolderBrowserDialog()
        {
            // The named elements used below exist only after InitializeComponent has run.
            InitializeComponent();

            // The spinner runs until AsyncAddDrives has added every ready drive.
            spinner.Start();

            // OK and Cancel stay disabled until the drive list is filled. Hidden rather than
            // Collapsed keeps the folder buttons' layout space reserved.
            btnOk.IsEnabled          = false;            
            btnCancel.IsEnabled      = false;
            btnMakeFolder.Visibility = Visibility.Hidden;
            btnDeleteFolder.Visibility = Visibility.Hidden;
            btnMakeFolder.Click += new RoutedEventHandler(btnMakeFolder_Click);
            btnDeleteFolder.Click += new RoutedEventHandler(btnDeleteFolder_Click);

            // Drive enumeration is deferred to this event so the window is already on screen while
            // drives are probed.
            childWindowDecorator.VisuallyReady += new EventHandler(childWindowDecorator_VisuallyReady);
            treeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(treeView_SelectedItemChanged);

            // The style dictionary is read from the assembly's component resources. The style is
            // also set directly on each item that CreateTreeViewItem builds.
            ResourceDictionary dictionary = Application.LoadComponent(new Uri("/TorleLin;component/Themes/Generic/FolderBrowserDialog.TreeViewItem.xaml", UriKind.Relative)) as ResourceDictionary;
            _treeViewItemStyle = dictionary["FolderBrowserDialog.TreeViewItem"] as Style;

            treeView.ItemContainerStyle = _treeViewItemStyle;
        }

    #endregion

    #region Events

        private void childWindowDecorator_VisuallyReady(object sender, EventArgs e)
        {
            // DriveInfo.GetDrives and the IsReady checks can block, so they run off the UI thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddDrives));
        }

        private void AsyncAddDrives(Object state)
        {
            // Runs on a pool thread, so it touches the tree only through Dispatcher.Invoke.
            DriveInfo[] dInfos = DriveInfo.GetDrives();
            foreach (DriveInfo dInfo in dInfos)
            {
                if (_isDialogClosed)
                    return;

                // Drives that are not ready, such as an empty removable drive, are skipped
                // entirely.
                if (dInfo.IsReady)
                {
                    // Invoke waits for the UI thread, so drives are added one at a time in
                    // enumeration order. Every drive gets an expander, because it is assumed to
                    // have children.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new DelegateInvoker(delegate()
                        {
                            treeView.Items.Add(CreateTreeViewItem(dInfo, true));
                        }));                    
                }
            }

            // Runs after the loop ends normally. An early return on dialog close skips it.
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new DelegateInvoker(delegate()
                {
                    spinner.Stop();

                    btnOk.IsEnabled = true;
                    btnCancel.IsEnabled = true;
                }));
        }

    #endregion

    #region Button Events

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting the flag first tells any running loader loop to stop.
            _isDialogClosed = true;

            if (treeView.SelectedItem != null)
            {
                TreeViewItem item = (TreeViewItem)treeView.SelectedItem;
                FBDValue value = item.Tag as FBDValue;
                // A drive yields its name, such as "C:\", while a folder yields its full path.
                if (value.Type == FBDValueType.Drive)
                {
                    _selectedPath = value.DriveInfo.Name;
                }
                else
                {
                    _selectedPath = value.DirectoryInfo.FullName;
                }                
            }            
            _isOk = true;
            
            // The result fields are set before Close is called.
            childWindowDecorator.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _isDialogClosed = true;
            // Cancel discards any selection. SelectedPath keeps whatever value it had before.
            _isOk = false;

            childWindowDecorator.Close();            
        }
        
    #endregion

    #region Private Functions

        private TreeViewItem CreateTreeViewItem(DriveInfo dInfo, bool hasChildDirectories)
        {
            return CreateTreeViewItem(new FBDValue(this, dInfo), hasChildDirectories);
        }

        private TreeViewItem CreateTreeViewItem(DirectoryInfo dInfo, bool hasChildDirectories)
        {
            return CreateTreeViewItem(new FBDValue(this, dInfo), hasChildDirectories);
        }

        /// <summary>
        /// Builds a tree node with its data in Tag, the icon and loading flags held as attached
        /// properties, and a context menu for folders only.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(FBDValue value, bool hasChildDirectories)
        {
            TreeViewItem item = new TreeViewItem();
            item.Style = _treeViewItemStyle;
            item.Tag = value;
            item.Header = value.Name;
            item.Expanded += new RoutedEventHandler(item_Expanded);
            item.Collapsed += new RoutedEventHandler(item_Collapsed);

            // A new item starts unloaded, so item_Expanded reads its subfolders on first
            // expansion.
            FBDItemProperties.SetIsCanceled(item, false);
            FBDItemProperties.SetIsLoaded(item, false);
            FBDItemProperties.SetIsLoading(item, false);

            // Both FBDValue constructors set Type to Drive or Folder.
            if (value.Type == FBDValueType.Drive)
            {
                FBDItemProperties.SetIconUri(item, "pack://application:,,,/_images/FolderBrowser/Drive.png");
            }
            else if (value.Type == FBDValueType.Folder)
            {
                FBDItemProperties.SetIconUri(item, "pack://application:,,,/_images/FolderBrowser/Folder.png");
            }
            else
            {
                FBDItemProperties.SetIconUri(item, "pack://application:,,,/_images/FolderBrowser/File.png");
            }
            
            // CONTEXT MENU
            if (value.Type == FBDValueType.Folder)
            {
                // Only folders get Delete and Rename, so drives cannot be removed or renamed from
                // the menu.
                ContextMenu contextMenu = new ContextMenu();
                item.ContextMenu = contextMenu;

                MenuItem menuItem = new MenuItem();
                menuItem.Header = TorleLin.Properties.Globalization.Delete;
                menuItem.Click += new RoutedEventHandler(menuItemDelete_Click);
                contextMenu.Items.Add(menuItem);

                menuItem = new MenuItem();
                menuItem.Header = TorleLin.Properties.Globalization.Rename;
                menuItem.Click += new RoutedEventHandler(menuItemRename_Click);
                contextMenu.Items.Add(menuItem);
            }

            if (hasChildDirectories)
            {
                // An empty placeholder child makes the expander arrow appear. item_Expanded clears
                // it before the real children are loaded.
                item.Items.Add(new TreeViewItem());
            }

            return item;
        }        

        private void item_Collapsed(object sender, RoutedEventArgs e)
        {
            // Expanded and Collapsed bubble up to ancestor items, so OriginalSource, not sender,
            // identifies the item that changed.
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            FBDValue value = item.Tag as FBDValue;

            // Only folders swap between open and closed icons; drive icons never change.
            if (value.Type == FBDValueType.Folder)
            {
                FBDItemProperties.SetIconUri(item, "pack://application:,,,/_images/FolderBrowser/Folder.png");
            }
        }

        private void item_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            FBDValue value = item.Tag as FBDValue;

            if (value.Type == FBDValueType.Folder)
            {                
                FBDItemProperties.SetIconUri(item, "pack://application:,,,/_images/FolderBrowser/Folder_open.png");
            }

            // The load runs once per item. Collapsing and re-expanding keeps the children already
            // read.
            if(FBDItemProperties.GetIsLoaded(item))
                return;

            // IsLoaded is set before queuing the load, so a second expand cannot start a duplicate
            // load. IsLoading is cleared by the loader's finally block.
            FBDItemProperties.SetIsLoaded(item, true);
            FBDItemProperties.SetIsLoading(item, true);

            item.Items.Clear();

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncLoadTreeViewItem), item);            
        }

        /// <summary>
        /// Reads the item's subfolders on a pool thread and posts one child item per visible
        /// subfolder back to the UI thread.
        /// </summary>
        private void AsyncLoadTreeViewItem(Object state)
        {
            TreeViewItem item = state as TreeViewItem;
            FBDValue value = null;

            // TreeViewItem is a DispatcherObject, so its Tag must be read on the UI thread. Invoke
            // blocks until value is set.
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new DelegateInvoker(delegate()
                {
                    value = item.Tag as FBDValue;
                }));
            
            string path;
            if (value.Type == FBDValueType.Drive)
            {
                path = value.DriveInfo.RootDirectory.FullName;
            }
            else
            {
                path = value.DirectoryInfo.FullName;
            }            

            try
            {
                // Any exception here, such as access denied, is swallowed by the outer catch and
                // leaves the item with no children.
                string[] directoryPaths = Directory.GetDirectories(path);

                for (int index = 0; index < directoryPaths.Length; index++)
                {
                    if (_isDialogClosed)
                        return;

                    // Declared inside the loop, so each queued delegate captures its own
                    // DirectoryInfo.
                    DirectoryInfo dirInfo = new DirectoryInfo(directoryPaths[index]);

                    // Folders marked System or Hidden are not shown.
                    if (((dirInfo.Attributes & FileAttributes.System) == FileAttributes.System) ||
                        ((dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden))
                        continue;
                    
                    // Only a quick look one level down decides whether the new node gets an
                    // expander. Unreadable folders get no expander.
                    bool hasChildDirectories = true;

                    try
                    {
                        if (dirInfo.GetDirectories().Length < 1)
                        {
                            hasChildDirectories = false;
                        }
                    }
                    catch
                    {
                        hasChildDirectories = false;
                    }

                    // BeginInvoke does not wait, so the loop can keep reading while items are
                    // added in order.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
                        new DelegateInvoker(delegate()
                        {
                            item.Items.Add(CreateTreeViewItem(dirInfo, hasChildDirectories));
                        }));                    

                    // Items arrive 50 ms apart except after the last one. For example, 20
                    // subfolders add about 19 × 50 = 950 ms on top of the disk reads.
                    if (index < directoryPaths.Length - 1)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The finally block also runs after an early return or an exception, so IsLoading
                // is always cleared.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DelegateInvoker(delegate()
                    {
                        FBDItemProperties.SetIsLoading(item, false);
                    }));
            }
        }

        /// <summary>
        /// New folders can be made under a drive or a folder, but only folders can be deleted.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (treeView.SelectedItem != null)
            {
                FBDValue value = (treeView.SelectedItem as TreeViewItem).Tag as FBDValue;
                if (value.Type == FBDValueType.Folder)
                {
                    btnDeleteFolder.Visibility = Visibility.Visible;
                }
                else
                {
                    btnDeleteFolder.Visibility = Visibility.Hidden;
                }
                btnMakeFolder.Visibility = Visibility.Visible;
            }
            else
            {
                btnDeleteFolder.Visibility = Visibility.Hidden;
                btnMakeFolder.Visibility   = Visibility.Hidden;
            }
        }

        private void menuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            // The menu acts on the folder that was right-clicked, which becomes the selection.
            ((TreeViewItem)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget).IsSelected = true;
            // The arguments are not read by btnDeleteFolder_Click, so nulls are enough.
            btnDeleteFolder_Click(null, null);
        }

        private void menuItemRename_Click(object sender, RoutedEventArgs e)
        {
            // The menu acts on the folder that was right-clicked, which becomes the selection.
            ((TreeViewItem)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget).IsSelected = true;
            FBDValue value = (treeView.SelectedItem as TreeViewItem).Tag as FBDValue;
            // The prompt is pre-filled with the folder's current name. The result arrives
            // asynchronously in OnRename_OnDialogClosed.
            QuestionDialog dialog = new QuestionDialog(QuestionDialog.QuestionDialogType.OkCancel, TorleLin.Properties.Globalization.FolderBrowserDialog_EnterFolderName, null, value.Name, null, 350);
            dialog.ShowDialog(TorleLin.HostContract.Host.ApplicationDesktop, OnRename_OnDialogClosed);
        }

        /// <summary>
        /// Acts on whatever item is selected when the prompt closes.
        /// </summary>
        private void OnRename_OnDialogClosed(ChildWindowDecorator window)
        {
            QuestionDialog dialog = window.Parent as QuestionDialog;
            if (dialog.IsOkYes == false)
                return;

            FBDValue value = (treeView.SelectedItem as TreeViewItem).Tag as FBDValue;
            string sourcePath = value.DirectoryInfo.FullName;
            // The new name is placed beside the old folder in the same parent directory.
            string targetPath = value.DirectoryInfo.Parent.FullName + "\\" + dialog.Value;
            try
            {
                Directory.Move(sourcePath, targetPath);
                // Replacing DirectoryInfo makes Name return the new last path segment, which then
                // becomes the header.
                value.DirectoryInfo = new DirectoryInfo(targetPath);
            }
            catch
            {
                // On failure the tree is left unchanged.
                return;
            }
            (treeView.SelectedItem as TreeViewItem).Header = value.Name;
        }

        private void btnDeleteFolder_Click(object sender, RoutedEventArgs e)
        {
            // Confirms first. The deletion itself happens in OnDelete_OnDialogClosed.
            QuestionDialog dialog = new QuestionDialog(QuestionDialog.QuestionDialogType.OkCancel, TorleLin.Properties.Globalization.AreYouSure, null, null, null, 200);
            dialog.ShowDialog(TorleLin.HostContract.Host.ApplicationDesktop, OnDelete_OnDialogClosed);
        }

        private void OnDelete_OnDialogClosed(ChildWindowDecorator window)
        {
            QuestionDialog dialog = window.Parent as QuestionDialog;
            if (dialog.IsOkYes == false)
                return;

            FBDValue value = (treeView.SelectedItem as TreeViewItem).Tag as FBDValue;           
            try
            {
                // The single-argument Directory.Delete throws for a non-empty folder. The catch
                // below then leaves the tree untouched.
                Directory.Delete(value.DirectoryInfo.FullName);
            }
            catch
            {
                return;
            }

            // Deletion is offered only for folders, which always sit under a drive or folder item,
            // so Parent is a TreeViewItem.
            TreeViewItem parentItem = (treeView.SelectedItem as TreeViewItem).Parent as TreeViewItem;
            parentItem.Items.Remove(treeView.SelectedItem);
        }

        private void btnMakeFolder_Click(object sender, RoutedEventArgs e)
        {
            QuestionDialog dialog = new QuestionDialog(QuestionDialog.QuestionDialogType.OkCancel, TorleLin.Properties.Globalization.FolderBrowserDialog_EnterFolderName, null, "", null, 350);
            dialog.ShowDialog(TorleLin.HostContract.Host.ApplicationDesktop, OnMake_OnDialogClosed);
        }

        /// <summary>
        /// Creates the folder on disk, then adds a child node for it under the selected item.
        /// </summary>
        private void OnMake_OnDialogClosed(ChildWindowDecorator window)
        {
            QuestionDialog dialog = window.Parent as QuestionDialog;
            if (dialog.IsOkYes == false)
                return;

            FBDValue value = (treeView.SelectedItem as TreeViewItem).Tag as FBDValue;
            string path = "";
            // A drive name already ends in a separator, so "C:\" + "New" gives "C:\New". A folder
            // needs one added: "C:\Data" + "\" + "New".
            if (value.Type == FBDValueType.Drive)
            {
                path = value.DriveInfo.Name + dialog.Value;
            }
            else if (value.Type == FBDValueType.Folder)
            {
                path = value.DirectoryInfo.FullName + "\\" + dialog.Value;
            }

            DirectoryInfo info = null;
            try
            {
                // If creation fails, the method returns without adding a node.
                info = Directory.CreateDirectory(path);
            }
            catch
            {
                return;
            }

            (treeView.SelectedItem as TreeViewItem).Items.Add(CreateTreeViewItem(info, false));
        }
        
    #endregion

    #region Properties

        /// <summary>
        /// Meaningful only after the dialog has closed.
        /// </summary>
        public Boolean IsOk 
        {
	        get { return _isOk; }
        }

        public String SelectedPath 
        {
	        get { return _selectedPath; }
        }
        
    #endregion

    #region Public Function

        /// <summary>
        /// Shows the control inside the given desktop through its child-window decorator. The
        /// handler is passed on to the decorator.
        /// </summary>
        public void ShowDialog(Desktop container, ChildWindowDialogClosedHandler handler)
        {
            childWindowDecorator.ShowDialog(container, handler);
        }
        
    #endregion
    }

    #region Private Class

        /// <summary>
        /// Item data stored in each TreeViewItem's Tag. Type tells which of the two info fields is
        /// set; the other stays null.
        /// </summary>
        internal sealed class FBDValue
        {
            internal DriveInfo     DriveInfo;
            internal DirectoryInfo DirectoryInfo;            
            internal FBDValueType  Type;

            internal FBDValue(FolderBrowserDialog dialog, DriveInfo info)
            {                
                DriveInfo = info;
                Type = FBDValueType.Drive;
            }

            internal FBDValue(FolderBrowserDialog dialog, DirectoryInfo info)
            {                
                DirectoryInfo = info;
                Type = FBDValueType.Folder;
            }

            public String Name
            {
                get
                {
                    // A drive's name is its root, such as "C:\". A folder's name is its last path
                    // segment, so "C:\Data\Logs" gives "Logs".
                    if (Type == FBDValueType.Drive)
                    {
                        return DriveInfo.Name;
                    }
                    else
                    {
                        return Path.GetFileName(DirectoryInfo.FullName);
                    }
                }
            }
        }
    #endregion
}
