using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// Interaction logic for ColorRangePicker.xaml
    /// </summary>
    public partial class ColorRangePicker : UserControl
    {
        // Fields...
        private Color _startColor;
        /// <summary>
        /// The two ends of an eleven-step blend: step 0 is the start colour and step 10 reaches the
        /// end colour.
        /// </summary>
        private Color _endColor;

        // Events...
        public event ColorSchemeSelectorEventHandler ColorSelectionChanged;

        public ColorRangePicker()
        {
            // Let the system initialize this control
            InitializeComponent();

            // Init...
            _startColor = ((SolidColorBrush)Application.Current.Resources["VOColor10"]).Color;
            // Both resources must be SolidColorBrush instances, or the cast throws.
            _endColor = ((SolidColorBrush)Application.Current.Resources["VOColor1A"]).Color;
            // Handlers are attached only after these assignments, so setting the initial colours
            // reaches neither UpdateColors nor ColorSelectionChanged.
            btnColorSelector1.SelectedColor = _startColor;
            btnColorSelector2.SelectedColor = _endColor;

            // Add relays...
            btnColorSelector1.ColorChanged += new ColorChangedHandler(btnColorSelector1_ColorChanged);
            btnColorSelector2.ColorChanged += new ColorChangedHandler(btnColorSelector2_ColorChanged);
            // The swatches first show the resource brushes VOColor10 to VOColor1A, not the
            // computed blend. The blend is drawn only after a colour changes.
            RefreshColors();
        }

        /// <value>Gets or sets the start color for this control.</value>
        public Color StartColor
        {
            // Returns the computed first step, which equals the start colour.
            get { return Color10; }
            // Setting a colour here does not raise ColorSelectionChanged and does not move the
            // selector buttons.
            set { _startColor = value; UpdateColors(); }
        }

        /// <value>Gets or sets the end color for this control.</value>
        public Color EndColor
        {
            // Returns the computed last step rather than the stored end colour.
            get { return Color1A; }
            set { _endColor = value; UpdateColors(); }
        }

        /// <value>Gets the Color10 for this control.</value>
        public Color Color10
        {
            get { return GetColor(0); }
        }

        /// <value>Gets the Color11 for this control.</value>
        public Color Color11
        {
            get { return GetColor(1); }
        }

        /// <value>Gets the Color12 for this control.</value>
        public Color Color12
        {
            get { return GetColor(2); }
        }

        /// <value>Gets the Color13 for this control.</value>
        public Color Color13
        {
            get { return GetColor(3); }
        }

        /// <value>Gets the Color14 for this control.</value>
        public Color Color14
        {
            get { return GetColor(4); }
        }

        /// <value>Gets the Color15 for this control.</value>
        public Color Color15
        {
            get { return GetColor(5); }
        }

        /// <value>Gets the Color16 for this control.</value>
        public Color Color16
        {
            get { return GetColor(6); }
        }

        /// <value>Gets the Color17 for this control.</value>
        public Color Color17
        {
            get { return GetColor(7); }
        }

        /// <value>Gets the Color18 for this control.</value>
        public Color Color18
        {
            get { return GetColor(8); }
        }

        /// <value>Gets the Color19 for this control.</value>
        public Color Color19
        {
            get { return GetColor(9); }
        }

        /// <value>Gets the Color1A for this control.</value>
        public Color Color1A
        {
            get { return GetColor(10); }
        }

        /// <summary>
        /// Refreshes the colors.
        /// </summary>
        public void RefreshColors()
        {
            recColor10.Fill = (SolidColorBrush)Application.Current.Resources["VOColor10"];
            recColor11.Fill = (SolidColorBrush)Application.Current.Resources["VOColor11"];
            recColor12.Fill = (SolidColorBrush)Application.Current.Resources["VOColor12"];
            recColor13.Fill = (SolidColorBrush)Application.Current.Resources["VOColor13"];
            recColor14.Fill = (SolidColorBrush)Application.Current.Resources["VOColor14"];
            recColor15.Fill = (SolidColorBrush)Application.Current.Resources["VOColor15"];
            recColor16.Fill = (SolidColorBrush)Application.Current.Resources["VOColor16"];
            recColor17.Fill = (SolidColorBrush)Application.Current.Resources["VOColor17"];
            recColor18.Fill = (SolidColorBrush)Application.Current.Resources["VOColor18"];
            recColor19.Fill = (SolidColorBrush)Application.Current.Resources["VOColor19"];
            recColor1A.Fill = (SolidColorBrush)Application.Current.Resources["VOColor1A"];
        }

        /// <summary>
        /// Handles the ColorChanged event of the btnColorSelector1 control.
        /// </summary>
        /// <param name="color">The color.</param>
        private void btnColorSelector1_ColorChanged(Color color)
        {
            _startColor = color;
            UpdateColors();
            // Raised after UpdateColors, so handlers reading Color10 to Color1A get the new range.
            if (ColorSelectionChanged != null)
                ColorSelectionChanged();
        }

        /// <summary>
        /// Handles the ColorChanged event of the btnColorSelector2 control.
        /// </summary>
        /// <param name="color">The color.</param>
        private void btnColorSelector2_ColorChanged(Color color)
        {
            _endColor = color;
            UpdateColors();
            if (ColorSelectionChanged != null)
                ColorSelectionChanged();
        }

        /// <summary>
        /// Updates the colors.
        /// </summary>
        private void UpdateColors()
        {
            Rectangle[] recs = new Rectangle[] {
                recColor10,
                recColor11,
                recColor12,
                recColor13,
                recColor14,
                recColor15,
                recColor16,
                recColor17,
                recColor18,
                recColor19,
                recColor1A};

            // recs[i] must match GetColor(i); the array order follows the names 10 to 1A.
            for (int i = 0; i < 11; i++)
                recs[i].Fill = new SolidColorBrush(GetColor(i));
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private Color GetColor(int index)
        {
            double R = _startColor.R;
            double G = _startColor.G;
            double B = _startColor.B;
            // Each channel's step is a tenth of the difference and can be negative. For start R 0
            // and end R 255 the step is 25.5, so step 1 has R 25 and step 10 has R 255.
            double cR = (_endColor.R - _startColor.R) / 10.0;
            double cG = (_endColor.G - _startColor.G) / 10.0;
            double cB = (_endColor.B - _startColor.B) / 10.0;

            for (int i = 0; i < 11; i++)
            {
                // The byte cast drops the fraction, and FromRgb always gives full alpha.
                Color c = Color.FromRgb((byte)R, (byte)G, (byte)B);
                if (i == index)
                    return c;

                // next step, from the start colour so that no rounding adds up
                R = _startColor.R + cR * (i + 1);
                G = _startColor.G + cG * (i + 1);
                B = _startColor.B + cB * (i + 1);
            }

            // Reached only for an index outside 0 to 10.
            return Color.FromRgb(0, 0, 0);
        }
    }
}
