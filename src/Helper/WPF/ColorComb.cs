using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Shows the colors to pick from as swatches: the 216 web-safe colors. A click on a swatch
    /// picks its color.
    /// </summary>
    public class ColorComb : UniformGrid
    {
        #region Private Fields

        private Color _selectedColor;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a color is picked, after <see cref="SelectedColor"/> has taken it.
        /// </summary>
        public event EventHandler<ColorEventArgs> ColorSelected;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorComb"/> class.
        /// </summary>
        public ColorComb()
        {
            Columns = 18;

            for (int r = 0; r < 256; r += 51)
            {
                for (int g = 0; g < 256; g += 51)
                {
                    for (int b = 0; b < 256; b += 51)
                    {
                        Rectangle swatch = new Rectangle();
                        swatch.Width = 10;
                        swatch.Height = 10;
                        swatch.Margin = new Thickness(1);
                        swatch.Fill = new SolidColorBrush(Color.FromRgb((byte)r, (byte)g, (byte)b));
                        swatch.MouseLeftButtonUp += new MouseButtonEventHandler(swatch_MouseLeftButtonUp);

                        Children.Add(swatch);
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected color. Setting it raises no event.
        /// </summary>
        /// <value>The selected color.</value>
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the MouseLeftButtonUp event of a swatch.
        /// </summary>
        /// <param name="sender">The swatch.</param>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void swatch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _selectedColor = ((SolidColorBrush)((Rectangle)sender).Fill).Color;

            if (ColorSelected != null)
                ColorSelected(this, new ColorEventArgs(_selectedColor));
        }

        #endregion
    }
}
