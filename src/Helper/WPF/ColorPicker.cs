using System.Windows;
using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// A <see cref="ColorSelector"/> that reports each change of its color as the routed event
    /// <see cref="SelectedColorChanged"/>. It starts with white.
    /// </summary>
    public class ColorPicker : ColorSelector
    {
        #region Routed Events

        /// <summary>
        /// Identifies the <see cref="SelectedColorChanged"/> routed event.
        /// </summary>
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        #endregion

        #region Private Fields

        /// <summary>
        /// The color last reported, passed on as the old value of the next change.
        /// </summary>
        private Color _reportedColor;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPicker"/> class.
        /// </summary>
        public ColorPicker()
            : base(Colors.White)
        {
            _reportedColor = SelectedColor;

            this.ColorChanged += new ColorChangedHandler(ColorPicker_ColorChanged);
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a color is picked or the brightness changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the ColorChanged event of this selector.
        /// </summary>
        /// <param name="color">The color.</param>
        private void ColorPicker_ColorChanged(Color color)
        {
            Color oldColor = _reportedColor;
            _reportedColor = color;

            RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(oldColor, color, SelectedColorChangedEvent));
        }

        #endregion
    }
}
