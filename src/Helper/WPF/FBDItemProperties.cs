using System.Windows;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// The loading state and icon of the folder browser's tree items, attached to each
    /// TreeViewItem. The item style shows IconUri beside the header.
    /// </summary>
    public static class FBDItemProperties
    {
        #region Dependency Properties

        public static readonly DependencyProperty IsCanceledProperty =
            DependencyProperty.RegisterAttached("IsCanceled", typeof(bool), typeof(FBDItemProperties), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsLoadedProperty =
            DependencyProperty.RegisterAttached("IsLoaded", typeof(bool), typeof(FBDItemProperties), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(FBDItemProperties), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IconUriProperty =
            DependencyProperty.RegisterAttached("IconUri", typeof(string), typeof(FBDItemProperties), new FrameworkPropertyMetadata(null));

        #endregion

        #region Accessors

        public static void SetIsCanceled(DependencyObject element, bool value)
        {
            element.SetValue(IsCanceledProperty, value);
        }

        /// <summary>
        /// True once the item's subfolders have been asked for, so expanding it again doesn't list
        /// them twice.
        /// </summary>
        public static bool GetIsLoaded(DependencyObject element)
        {
            return (bool)element.GetValue(IsLoadedProperty);
        }

        public static void SetIsLoaded(DependencyObject element, bool value)
        {
            element.SetValue(IsLoadedProperty, value);
        }

        /// <summary>
        /// True while the item's subfolders are being listed on a pool thread.
        /// </summary>
        public static void SetIsLoading(DependencyObject element, bool value)
        {
            element.SetValue(IsLoadingProperty, value);
        }

        /// <summary>
        /// A pack URI of the image shown beside the item's header.
        /// </summary>
        public static string GetIconUri(DependencyObject element)
        {
            return (string)element.GetValue(IconUriProperty);
        }

        public static void SetIconUri(DependencyObject element, string value)
        {
            element.SetValue(IconUriProperty, value);
        }

        #endregion
    }
}
