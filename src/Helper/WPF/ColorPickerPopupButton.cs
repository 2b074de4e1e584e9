/*
 * Wraps the third-party color picker so that a selection raises a simpler ColorChanged event
 * carrying only the new color, and so that hovering fades the background between two host colors.
 * The constructor wires the mouse and selection handlers, and the mouse handlers forward to
 * overridable methods.
 */
using System;
using Infragistics.Windows.Editors;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Represents a custom color picker popup button.
    /// </summary>
    public class ColorPickerPopupButton : XamColorPicker
    {
        /// <summary>
        /// Occurs when the picked color changes.
        /// </summary>
        public event ColorChangedHandler ColorChanged;

        public ColorPickerPopupButton()
        {
            // Offers only the standard palette set.
            this.Palettes = ColorPickerPalettes.Standard;
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(ColorPickerPopupButton_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(ColorPickerPopupButton_MouseLeave);
            this.SelectedColorChanged += new RoutedPropertyChangedEventHandler<Color>(ColorPickerPopupButton_SelectedColorChanged);
        }

        void ColorPickerPopupButton_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // Only the new color is passed on; the old value in the event args is dropped.
            if (ColorChanged != null)
                ColorChanged(e.NewValue);
        }

        void ColorPickerPopupButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnMouseEnter();
        }


        void ColorPickerPopupButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnMouseLeave();
        }

        /// <summary>
        /// Background must be a SolidColorBrush, or the cast below throws when the pointer enters.
        /// </summary>
        protected virtual void OnMouseEnter()
        {
            ColorAnimation ca = new ColorAnimation();
            // Host.ApplicationWindow must already be set, and this resource key must hold a Color
            // rather than a brush, or the cast throws.
            ca.To  = (Color)TorleLin.HostContract.Host.ApplicationWindow.Resources["VOGlobalColor10"];
            ca.Duration = new Duration(TimeSpan.FromMilliseconds(100));
            ((SolidColorBrush)this.Background).BeginAnimation(SolidColorBrush.ColorProperty, ca);
        }

        protected virtual void OnMouseLeave()
        {
            ColorAnimation ca = new ColorAnimation();
            // Same lookup as on enter, fading back to the normal button color.
            ca.To  = (Color)TorleLin.HostContract.Host.ApplicationWindow.Resources["ButtonNormalColor1"];
            ca.Duration = new Duration(TimeSpan.FromMilliseconds(100));
            ((SolidColorBrush)this.Background).BeginAnimation(SolidColorBrush.ColorProperty, ca);
        }
    }
}
