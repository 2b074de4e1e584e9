/*
 * Animates a GridLength property, such as a grid row height or column width, from the From
 * dependency property to the To dependency property. It uses linear progress from the animation
 * clock. The result always uses the unit type given to the constructor, whatever units From and To
 * carry. CreateInstanceCore passes that unit type on, so frozen or cloned copies keep it.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace TorleLin.Helper.WPF
{
    public sealed class GridLengthAnimation : AnimationTimeline
    {
        private GridUnitType _unitType;

        public static readonly DependencyProperty FromProperty;
        public static readonly DependencyProperty ToProperty;

        static GridLengthAnimation()
        {
            FromProperty = DependencyProperty.Register("From", typeof(GridLength),typeof(GridLengthAnimation));
            ToProperty = DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));
        }

        public GridLengthAnimation(GridUnitType unitType)
        {
            _unitType = unitType;
        }

        /// <summary>
        /// WPF creates clones through this method, and without passing _unitType the copy would
        /// lose the unit its values are built with.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation(_unitType);
        }

        public override System.Type TargetPropertyType
        {
            get
            {
                return typeof(GridLength);
            }
        }

        public GridLength From
        {
            get { return (GridLength)this.GetValue(FromProperty); }
            set { this.SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength)this.GetValue(ToProperty); }
            set { this.SetValue(ToProperty, value); }
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            // Only the numeric Value of From and To is used; their own GridUnitType is ignored.
            double fromVal = ((GridLength)this.GetValue(FromProperty)).Value;
            double toVal = ((GridLength)this.GetValue(ToProperty)).Value;

            // Both branches compute from + progress × (to − from). For example, with From 200, To
            // 50 and progress 0.25, the first branch gives 0.75 × 150 + 50 = 162.5.
            if (fromVal > toVal)
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (fromVal - toVal) + toVal, _unitType);
            else
                return new GridLength(animationClock.CurrentProgress.Value * (toVal - fromVal) + fromVal, _unitType);
        }
    }
}
