// Stand-in for Infragistics' XamColorPicker: keeps the chosen colour and reports each change of it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Represents a color picker.
    /// </summary>
    public class XamColorPicker : Control
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="SelectedColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSelectedColorChanged)));

        /// <summary>
        /// Identifies the <see cref="SelectedColorChanged"/> routed event.
        /// </summary>
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(XamColorPicker));

        #endregion

        #region Private Fields

        private ColorPickerPalettes _palettes;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when <see cref="SelectedColor"/> changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the palettes the picker offers.
        /// </summary>
        public ColorPickerPalettes Palettes
        {
            get { return _palettes; }
            set { _palettes = value; }
        }

        /// <summary>
        /// Gets or sets the chosen color.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        #endregion

        #region Private Methods

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamColorPicker picker = (XamColorPicker)d;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        #endregion
    }
}
