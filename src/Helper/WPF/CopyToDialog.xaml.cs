/*
 * Runs a modal copy-to dialog. The constructor stores the media list, starts a spinner and
 * disables both buttons. The tree is filled once the decorator reports it is visually ready: first
 * a disk node tagged with the logical drive names, then each connected device with the features
 * and items the media service accepts for copying. The type of the selected node's Tag drives both
 * the selection handler and the copy button. A string array leads to a folder picker and a copy to
 * disk, a device blocks copying, and a feature or item is passed to the media service as the
 * target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using TorleLin.Device;
using TorleLin.HostContract;
using TorleLin.HostContract.Media;
using TorleLin.Properties;

namespace TorleLin.Helper.WPF
{
    public partial class CopyToDialog : UserControl
    {
        #region Private Fields

        /// <summary>
        /// The media handed in by the caller; kept until a target is picked and then passed to the
        /// media service for either kind of copy.
        /// </summary>
        private List<MediaData> _medias;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyToDialog"/> class.
        /// </summary>
        /// <param name="medias">The medias.</param>
        public CopyToDialog(List<MediaData> medias)
        {
            InitializeComponent();

            _medias = medias;
            // The spinner runs until the visually-ready handler has built the tree and stops it.
            spinner.Start();
            
            // Both buttons stay off while the tree loads; Cancel is re-enabled at the end of the
            // visually-ready handler, and Copy only when a selection qualifies.
            btnCopyTo.IsEnabled = false;
            btnCancel.IsEnabled = false;

            treeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(treeView_SelectedItemChanged);
            // Populating waits for this event, so the tree stays empty until the decorator signals
            // that it is visually ready.
            childWindowDecorator.VisuallyReady += new EventHandler(childWindowDecorator_VisuallyReady);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Childs the window_ visually ready.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void childWindowDecorator_VisuallyReady(object sender, EventArgs e)
        {
            // The disk node goes first and is always added, even when no device qualifies.
            TreeViewItem diskItem = CreateDiskControl();
            treeView.Items.Add(diskItem);

            foreach (MediaDevice mediaDevice in Host.MediaService.MediaDevices)
            {
                // Disconnected devices get no node at all.
                if (mediaDevice.IsConnected)
                {
                    TreeViewItem mediaDeviceItem = CreateMediaDeviceControl(mediaDevice.ImageUri, mediaDevice.Title, mediaDevice);
                    foreach (MediaFeature mediaFeature in mediaDevice.MediaFeatures)
                    {
                        // Asking with a null item checks whether the feature itself accepts the
                        // copy; a feature rejected here can still be shown if any of its items is
                        // accepted below.
                        bool mediaDeviceFeatureEnabled = Host.MediaService.CanCopyMediaDatas(mediaFeature, null);
                        TreeViewItem mediaDeviceFeatureItem = CreateMediaDeviceFeatureControl(mediaFeature.ImageUri, mediaFeature.Handle, mediaFeature);
                        
                        foreach (MediaItem mediaDeviceFeatureItemMedia in mediaFeature.MediaItems)
                        {
                            // Only items accepted for this media become children; one accepted
                            // item is enough to make the feature node visible.
                            if (Host.MediaService.CanCopyMediaDatas(mediaFeature, mediaDeviceFeatureItemMedia))
                            {
                                mediaDeviceFeatureEnabled = true;
                                TreeViewItem subMediaDeviceFeatureItem = CreateMediaDeviceFeatureItemControl(mediaDeviceFeatureItemMedia);
                                mediaDeviceFeatureItem.Items.Add(subMediaDeviceFeatureItem);
                            }
                        }

                        if (mediaDeviceFeatureEnabled)
                        {
                            mediaDeviceItem.Items.Add(mediaDeviceFeatureItem);
                        }
                    }

                    // A device whose features were all rejected gets no node, so the tree may end
                    // up holding only the disk entry.
                    if (mediaDeviceItem.Items.Count > 0)
                    {
                        treeView.Items.Add(mediaDeviceItem);
                        mediaDeviceItem.IsExpanded = true;
                    }
                }
            }

            // Invoke runs the delegate synchronously on the control's dispatcher; the handler ends
            // by stopping the spinner and enabling Cancel.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new DelegateInvoker(
               delegate()
               {
                   spinner.Stop();
                   btnCancel.IsEnabled = true;
               }
            ));
        }

        /// <summary>
        /// Creates the media device item control.
        /// </summary>
        /// <returns></returns>
        private TreeViewItem CreateDiskControl()
        {
            // The node is written as XAML text and parsed by XamlReader; the image comes from a
            // pack URI into the application's resources and the label from the localized resource
            // string.
            string content = "";

            content += "<TreeViewItem";
            content += " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            content += " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";
            content += " Foreground=\"#FFFFFFFF\">";
            content += "<TreeViewItem.Header>";
            content += "<DockPanel>";
            content += "<Image Source=\"" + new Uri("pack://application:,,,/_images/PartMusic/copy-to-folder.png").ToString() + "\" Width=\"18\" Height=\"18\"/>";
            content += "<TextBlock Margin=\"3,0,0,0\" FontWeight=\"Normal\" VerticalAlignment=\"Center\" Text=\"" + Globalization.CopyToDialog_CopyToDisk + "\"/>";
            content += "</DockPanel>";
            content += "</TreeViewItem.Header>";
            content += "</TreeViewItem>";

            StringReader stringReader = new StringReader(content);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings());
            TreeViewItem treeViewItem = (TreeViewItem)XamlReader.Load(xmlReader);
            // Tagging with the drive-name array marks this as the disk node; the selection and
            // click handlers recognise it by its string[] type, not by the drive names themselves.
            treeViewItem.Tag = Environment.GetLogicalDrives();

            return treeViewItem;
        }

        /// <summary>
        /// Creates the media device item control.
        /// </summary>
        /// <returns></returns>
        private TreeViewItem CreateMediaDeviceControl(Uri imageUri, string title, object tag)
        {
            // Same template as the disk node, but the title goes through SecurityElement.Escape so
            // characters such as < or & keep the XAML parseable, e.g. "A&B" becomes "A&amp;B".
            string content = "";

            content += "<TreeViewItem";
            content += " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            content += " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";
            content += " Foreground=\"#FFFFFFFF\">";
            content += "<TreeViewItem.Header>";
            content += "<DockPanel>";
            content += "<Image Source=\"" + imageUri.ToString() + "\" Width=\"18\" Height=\"18\"/>";
            content += "<TextBlock Margin=\"3,0,0,0\" FontWeight=\"Normal\" VerticalAlignment=\"Center\" Text=\"" + System.Security.SecurityElement.Escape(title) + "\"/>";
            content += "</DockPanel>";
            content += "</TreeViewItem.Header>";
            content += "</TreeViewItem>";

            StringReader stringReader = new StringReader(content);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings());
            TreeViewItem treeViewItem = (TreeViewItem)XamlReader.Load(xmlReader);
            // The tag is the device object, which makes selecting this node disable Copy.
            treeViewItem.Tag = tag;

            return treeViewItem;
        }

        /// <summary>
        /// Creates the media device feature control.
        /// </summary>
        /// <returns></returns>
        private TreeViewItem CreateMediaDeviceFeatureControl(Uri imageUri, string title, object tag)
        {
            // Same markup as the device node; at the call site the feature's Handle serves as the
            // label.
            string content = "";

            content += "<TreeViewItem";
            content += " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            content += " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";
            content += " Foreground=\"#FFFFFFFF\">";
            content += "<TreeViewItem.Header>";
            content += "<DockPanel>";
            content += "<Image Source=\"" + imageUri.ToString() + "\" Width=\"18\" Height=\"18\"/>";
            content += "<TextBlock Margin=\"3,0,0,0\" FontWeight=\"Normal\" VerticalAlignment=\"Center\" Text=\"" + System.Security.SecurityElement.Escape(title) + "\"/>";
            content += "</DockPanel>";
            content += "</TreeViewItem.Header>";
            content += "</TreeViewItem>";

            StringReader stringReader = new StringReader(content);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings());
            TreeViewItem treeViewItem = (TreeViewItem)XamlReader.Load(xmlReader);
            // A MediaFeature tag makes the whole feature the copy target, with a null item passed
            // to the service.
            treeViewItem.Tag = tag;

            return treeViewItem;
        }

        /// <summary>
        /// Creates the media device feature item control.
        /// </summary>
        /// <param name="mediaDeviceFeatureItem">The media device feature item.</param>
        /// <returns></returns>
        private TreeViewItem CreateMediaDeviceFeatureItemControl(Device.MediaItem mediaDeviceFeatureItem)
        {
            // The item's Handle is escaped for the label, while its ImageUri is concatenated
            // straight into the Source attribute.
            string content = "";

            content += "<TreeViewItem";
            content += " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            content += " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";
            content += " Foreground=\"#FFFFFFFF\">";
            content += "<TreeViewItem.Header>";
            content += "<DockPanel>";
            content += "<Image Source=\"" + mediaDeviceFeatureItem.ImageUri + "\" Width=\"18\" Height=\"18\"/>";
            content += "<TextBlock Margin=\"3,0,0,0\" FontWeight=\"Normal\" VerticalAlignment=\"Center\" Text=\"" + System.Security.SecurityElement.Escape(mediaDeviceFeatureItem.Handle) + "\"/>";
            content += "</DockPanel>";
            content += "</TreeViewItem.Header>";
            content += "</TreeViewItem>";

            StringReader stringReader = new StringReader(content);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings());
            TreeViewItem treeViewItem = (TreeViewItem)XamlReader.Load(xmlReader);
            // A MediaItem tag; the handlers recover its feature through the item's MediaFeature
            // property.
            treeViewItem.Tag = mediaDeviceFeatureItem;

            return treeViewItem;
        }

        /// <summary>
        /// Handles the SelectedItemChanged event of the treeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs{System.Object}"/> instance containing the event data.</param>
        void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Checks run by tag type in order: disk node, then device, then feature or item. The
            // disk node enables Copy only if the service allows copying to disk at all.
            if (((TreeViewItem)(treeView.SelectedItem)).Tag is string[])
            {
                btnCopyTo.IsEnabled = Host.MediaService.CanCopyMediaDatasToDisk();
                return;
            }

            if (((TreeViewItem)(treeView.SelectedItem)).Tag is MediaDevice)
            {
                btnCopyTo.IsEnabled = false;
                return;
            }

            // For a feature or item node exactly one of these casts succeeds; for an item node the
            // feature is taken from the item, so both arguments reach the service.
            MediaFeature mediaDeviceFeature = ((TreeViewItem)(treeView.SelectedItem)).Tag as MediaFeature;
            MediaItem mediaDeviceFeatureItem = ((TreeViewItem)(treeView.SelectedItem)).Tag as MediaItem;
            if (mediaDeviceFeature == null) mediaDeviceFeature = mediaDeviceFeatureItem.MediaFeature;

            // The same CanCopyMediaDatas check used to build the tree decides the button, so a
            // feature node shown only because some of its items qualify can still leave Copy
            // disabled when selected.
            if (!Host.MediaService.CanCopyMediaDatas(mediaDeviceFeature, mediaDeviceFeatureItem))
            {
                btnCopyTo.IsEnabled = false;
                return;
            }

            btnCopyTo.IsEnabled = true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the btnCopyTo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCopyTo_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is copied with no selection or with a device node selected.
            if (treeView.SelectedItem == null) return;
            if (((TreeViewItem)(treeView.SelectedItem)).Tag is MediaDevice) return;

            object tag = ((TreeViewItem)(treeView.SelectedItem)).Tag;

            MediaFeature mediaDeviceFeature = tag as MediaFeature;
            MediaItem mediaDeviceFeatureItem = tag as MediaItem;
            // The disk branch copies nothing here: it opens a folder picker, and the picker's
            // close handler performs the copy.
            if (tag is string[])
            {
                ChooseTargetFolder();
                // This dialog is closed once the picker has been shown; the copy itself happens in
                // OnDialogClosed, which also calls Close.
                childWindowDecorator.Close();
                return;
            }
            if (mediaDeviceFeature == null) mediaDeviceFeature = mediaDeviceFeatureItem.MediaFeature;

            // For a feature node mediaDeviceFeatureItem is null, so the whole feature is the
            // target; for an item node both the feature and the item are set.
            Host.MediaService.CopyMediaDatas(_medias, mediaDeviceFeature, mediaDeviceFeatureItem);

            childWindowDecorator.Close();
        }

        /// <summary>
        /// Chooses the target folder.
        /// </summary>
        private void ChooseTargetFolder()
        {
            // The picker is shown on the application desktop, and its result arrives through
            // OnDialogClosed rather than as a return value.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.ShowDialog(Host.ApplicationDesktop, new ChildWindowDialogClosedHandler(OnDialogClosed));
        }

        /// <summary>
        /// Called when [dialog closed].
        /// </summary>
        /// <param name="window">The window.</param>
        private void OnDialogClosed(ChildWindowDecorator window)
        {
            // The decorator's Parent is taken as the folder dialog; when the picker is not
            // confirmed with OK, the media is left uncopied.
            FolderBrowserDialog dlg = window.Parent as FolderBrowserDialog;
            if (!dlg.IsOk) return;

            // The chosen folder path goes to the service along with the stored media list.
            Host.MediaService.CopyMediaDatasToDisk(_medias, dlg.SelectedPath);
            childWindowDecorator.Close();
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            childWindowDecorator.Close();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both overloads forward to the decorator; this one also passes the caller's closed
        /// handler through to it.
        /// </summary>
        public void ShowDialog(Desktop container, ChildWindowDialogClosedHandler handler)
        {
            childWindowDecorator.ShowDialog(container, handler);
        }

        public void ShowDialog(Desktop container)
        {
            childWindowDecorator.ShowDialog(container);
        }
    
        #endregion
    }
}
