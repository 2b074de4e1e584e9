/*
 * Makes items of this type use the default style keyed to their own type instead of the one for
 * ComboBoxItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Represents a split button item.
    /// </summary>
    public class SplitButtonItem : ComboBoxItem
    {
        static SplitButtonItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButtonItem), new FrameworkPropertyMetadata(typeof(SplitButtonItem)));
        }
    }
}
