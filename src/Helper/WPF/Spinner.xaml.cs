/*
 * Shows a spinning element and runs its "spin" storyboard on Start, then hides it and stops that
 * storyboard on Stop, recording the state in a flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TorleLin.Helper.WPF
{
    public partial class Spinner : UserControl
    {
        private bool _isRunning;
        public Spinner()
        {
            InitializeComponent();
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        public void Start()
        {
            _isRunning = true;

            spinner.Visibility = Visibility.Visible;
            Storyboard spin = spinner.FindResource("spin") as Storyboard;
            // Passing null removes any animation already applied to the RenderTransform property,
            // so the storyboard starts fresh.
            spinner.BeginAnimation(RenderTransformProperty, null);
            // Begun as controllable, so that Stop can later halt it through the same element.
            spin.Begin(spinner, HandoffBehavior.SnapshotAndReplace, true);
        }
        public void Stop()
        {
            _isRunning = false;

            // Hidden, rather than Collapsed, keeps the element's layout space.
            spinner.Visibility = Visibility.Hidden;
            var storyboard = spinner.FindResource("spin") as Storyboard;
            storyboard.Stop(spinner);
        }
    }
}
