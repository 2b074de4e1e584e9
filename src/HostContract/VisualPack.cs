/*
 * Holds one visual theme: a mode, an image path, XAML, a ramp of colours from Color10 to Color1A,
 * text and icon colours, two vertical gradient brushes, a name, an editable flag and an animation
 * name. The constructor builds the default gradients, sets Color10 to black and Color1A to white,
 * and then fills Color11 to Color19 by stepping evenly between those two ends with GetColor.
 * CopyTo transfers a pack's values into another existing pack.
 */
using System.Windows.Media;

namespace TorleLin.HostContract
{
    public sealed class VisualPack
    {
        #region Custom variables

        public VisualPackMode Mode;

        public string ImagePath;

        public string XAML;

        public Color Color10;
        public Color Color11;
        public Color Color12;
        public Color Color13;
        public Color Color14;
        public Color Color15;
        public Color Color16;
        public Color Color17;
        public Color Color18;
        public Color Color19;
        public Color Color1A;
        public Color ColorText;
        public Color ColorIcon;

        public LinearGradientBrush Gradient01;
        public LinearGradientBrush Gradient02;

        /// <summary>
        /// New packs get an empty name, are editable, and use the animation name "&lt;None&gt;".
        /// </summary>
        public string Name = "";
        public bool CanModify = true;
        public string Animation="<None>";

        #endregion

        /// <summary>
        /// Creates a 10%-90% white translated visual pack.
        /// </summary>
        public VisualPack()
        {
            //gradient creation
            Gradient01 = new LinearGradientBrush();
            // In relative brush coordinates, these points run the gradient from the top centre to
            // the bottom centre.
            Gradient01.StartPoint = new System.Windows.Point(0.5, 0);
            Gradient01.EndPoint = new System.Windows.Point(0.5, 1);
            Gradient01.GradientStops.Add(new GradientStop(Color.FromArgb(255, 102, 102, 102), 0));
            Gradient01.GradientStops.Add(new GradientStop(Color.FromArgb(255, 102, 102, 102), 0.05));
            Gradient01.GradientStops.Add(new GradientStop(Color.FromArgb(255, 64, 64, 64), 0.25));
            Gradient01.GradientStops.Add(new GradientStop(Color.FromArgb(255, 34, 34, 34), 0.95));

            Gradient02 = new LinearGradientBrush();
            Gradient02.StartPoint = new System.Windows.Point(0.5, 0);
            Gradient02.EndPoint = new System.Windows.Point(0.5, 1);
            Gradient02.GradientStops.Add(new GradientStop(Color.FromArgb(255, 248, 248, 248), 0));
            Gradient02.GradientStops.Add(new GradientStop(Color.FromArgb(255, 143, 143, 143), 0.4));
            Gradient02.GradientStops.Add(new GradientStop(Color.FromArgb(255, 123, 123, 123), 0.8));

            //colors init
            ColorText = Color.FromArgb(255, 255, 255, 255);
            ColorIcon = Color.FromArgb(255, 255, 255, 255);
            // These two ends must be set before the GetColor calls below, because GetColor reads
            // them.
            Color10 = Color.FromArgb(255, 0, 0, 0);
            Color1A = Color.FromArgb(255, 255, 255, 255);            

            // From black to white each channel steps by 25.5, and the byte cast truncates. So
            // index 1 gives 25, index 5 gives 127 and index 9 gives 229 in each channel.
            Color11 = GetColor(1);
            Color12 = GetColor(2);
            Color13 = GetColor(3);
            Color14 = GetColor(4);
            Color15 = GetColor(5);
            Color16 = GetColor(6);
            Color17 = GetColor(7);
            Color18 = GetColor(8);
            Color19 = GetColor(9);
        }

        /// <summary>
        /// Copy the content of this visual pack to another.
        /// </summary>
        public void CopyTo(VisualPack to)
        {
            // Every field except CanModify is copied. The gradient brushes are shared by
            // reference, so changing a brush through one pack changes it in the other.
            to.Mode = this.Mode;
            to.Name = this.Name;
            to.Animation = this.Animation;
            to.ImagePath = this.ImagePath;
            to.XAML = this.XAML;
            to.Color10 = this.Color10;
            to.Color11 = this.Color11;
            to.Color12 = this.Color12;
            to.Color13 = this.Color13;
            to.Color14 = this.Color14;
            to.Color15 = this.Color15;
            to.Color16 = this.Color16;
            to.Color17 = this.Color17;
            to.Color18 = this.Color18;
            to.Color19 = this.Color19;
            to.Color1A = this.Color1A;
            to.Gradient01 = this.Gradient01;
            to.Gradient02 = this.Gradient02;
            to.ColorText = this.ColorText;
            to.ColorIcon = this.ColorIcon;
        }

        /// <summary>
        /// Interpolates linearly from Color10 toward Color1A in tenths, and a step is negative when
        /// Color1A's channel is smaller. Index 0 returns Color10 and index 10 lands on Color1A up
        /// to rounding. Indices outside 0 to 10 return black. The result is always opaque, because
        /// FromRgb ignores the alpha of both ends.
        /// </summary>
        private Color GetColor(int index)
        {
            double R = this.Color10.R;
            double G = this.Color10.G;
            double B = this.Color10.B;
            double rStep = (this.Color1A.R - this.Color10.R) / 10d;
            double gStep = (this.Color1A.G - this.Color10.G) / 10d;
            double bStep = (this.Color1A.B - this.Color10.B) / 10d;

            for (int i = 0; i < 11; i++)
            {
                Color result = Color.FromRgb((byte)R, (byte)G, (byte)B);
                if (i == index) return result;
                R += rStep;
                G += gStep;
                B += bStep;
            }

            return Color.FromRgb(0, 0, 0);
        }
    }
}
