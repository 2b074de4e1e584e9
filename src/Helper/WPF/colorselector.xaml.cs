/*
 * Provides a colour chooser that combines a colour picker with a brightness slider and shows
 * itself in a popup. The reported colour is the picker's colour with each ScRGB channel scaled by
 * slider value / 100 and alpha forced to 1. Both controls raise ColorChanged with that combined
 * value. The popup properties are borrowed from Popup through AddOwner. On the first time IsOpen
 * becomes true, a Popup is created and attached to this control with Popup.CreateRootPopup, so the
 * popup follows this control's placement and IsOpen values. Moving the mouse out of the control
 * sets IsOpen to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using TorleLin.Helper.WPF;

namespace TorleLin.Helper.WPF
{
	/// <summary>
	/// Interaction logic for ColorSelector.xaml
	/// </summary>
	public partial class ColorSelector : UserControl
	{
		public static readonly DependencyProperty PlacementProperty = Popup.PlacementProperty.AddOwner(typeof(ColorSelector));
		public static readonly DependencyProperty PlacementTargetProperty = Popup.PlacementTargetProperty.AddOwner(typeof(ColorSelector));
		public static readonly DependencyProperty PlacementRectangleProperty = Popup.PlacementRectangleProperty.AddOwner(typeof(ColorSelector));
		public static readonly DependencyProperty HorizontalOffsetProperty = Popup.HorizontalOffsetProperty.AddOwner(typeof(ColorSelector));
		public static readonly DependencyProperty VerticalOffsetProperty = Popup.VerticalOffsetProperty.AddOwner(typeof(ColorSelector));
		/// <summary>
		/// IsOpen binds two-way by default, so a binding in XAML sees the control close itself on
		/// mouse leave. Its callback creates the popup lazily on first opening.
		/// </summary>
		public static readonly DependencyProperty IsOpenProperty = Popup.IsOpenProperty.AddOwner(typeof(ColorSelector), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnIsOpenChanged)));

		private Popup _parentPopup;

		/// <summary>
		/// Raised from both the picker and the slider handlers. Subscribers attached after
		/// construction miss the change caused by the constructor's SelectedColor assignment.
		/// </summary>
		public event ColorChangedHandler ColorChanged;

		public ColorSelector(Color initialColor)
		{
			InitializeComponent();

			colPicker.ColorSelected += new EventHandler<ColorEventArgs>(colPicker_ColorSelected);
			sliBrightness.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliBrightness_ValueChanged);

			this.MouseLeave += new MouseEventHandler(ColorSelector_MouseLeave);

			// Resets brightness to 100 through the SelectedColor setter, so the control starts out
			// showing initialColor unchanged apart from alpha.
			SelectedColor = initialColor;
		}

		void ColorSelector_MouseLeave(object sender, MouseEventArgs e)
		{
			IsOpen = false;
		}

		#region Properties
		public PlacementMode Placement
		{
			get { return (PlacementMode)GetValue(PlacementProperty); }
			set { SetValue(PlacementProperty, value); }
		}

		public UIElement PlacementTarget
		{
			get { return (UIElement)GetValue(PlacementTargetProperty); }
			set { SetValue(PlacementTargetProperty, value); }
		}

		public Rect PlacementRectangle
		{
			get { return (Rect)GetValue(PlacementRectangleProperty); }
			set { SetValue(PlacementRectangleProperty, value); }
		}

		public double HorizontalOffset
		{
			get { return (double)GetValue(HorizontalOffsetProperty); }
			set { SetValue(HorizontalOffsetProperty, value); }
		}

		public double VerticalOffset
		{
			get { return (double)GetValue(VerticalOffsetProperty); }
			set { SetValue(VerticalOffsetProperty, value); }
		}

		public bool IsOpen
		{
			get { return (bool)GetValue(IsOpenProperty); }
			set { SetValue(IsOpenProperty, value); }
		}

		/// <summary>
		/// The getter scales each channel of the picker colour by the slider value; for example, a
		/// slider value of 50 with ScR 0.8 gives 0.4. The setter stores the colour in the picker
		/// and resets brightness to 100. Changing the slider this way can raise ColorChanged
		/// through the slider handler. Alpha is always returned as 1, so a colour set with partial
		/// alpha reads back opaque.
		/// </summary>
		public Color SelectedColor
		{
			get 
			{
				float r = ((float)sliBrightness.Value / 100) * colPicker.SelectedColor.ScR;
				float g = ((float)sliBrightness.Value / 100) * colPicker.SelectedColor.ScG;
				float b = ((float)sliBrightness.Value / 100) * colPicker.SelectedColor.ScB;

				return Color.FromScRgb(1, r, g, b);
			}
			set
			{
				this.colPicker.SelectedColor = value;
				sliBrightness.Value = 100;
			}
		}
		#endregion

		private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorSelector colorSelector = (ColorSelector)d;

			// The _parentPopup check makes the popup get created only once. Closing and reopening
			// reuse the same popup.
			if ((bool)e.NewValue == true && colorSelector._parentPopup == null)
			{
				colorSelector.HookupParentPopup();
			}
		}

		//-------------------------------------------------------------------- 
		// 
		// Private Methods 
		// 
		//--------------------------------------------------------------------
		#region Private Methods 

		// Hook up our new popup to the selector's visual tree 
		private void HookupParentPopup()
		{
			// create the popup we're going to hook up to this selector 
			_parentPopup = new Popup();
			// Transparency lets the control's own non-rectangular or semi-transparent content show
			// through rather than over a filled popup background.
			_parentPopup.AllowsTransparency = true;


			Popup.CreateRootPopup(_parentPopup, this);
		}

		//
		// Data Changed Handlers
		//

		// Called when a color is selected in the picker
		private void colPicker_ColorSelected(object sender, ColorEventArgs e)
		{
			// Guards against events arriving while the colPicker field is not assigned.
			if (colPicker == null)
				return;

			if (this.ColorChanged != null)
			{
				ColorChanged(SelectedColor);
			}
		}

		// Called when Brightness Property changes on the Slider
		private void sliBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (colPicker == null)
				return;

			// Repeats the SelectedColor getter's calculation but takes the new value from the
			// event arguments, scaling each ScRGB channel by value / 100.
			float r = ((float)e.NewValue / 100) * colPicker.SelectedColor.ScR;
			float g = ((float)e.NewValue / 100) * colPicker.SelectedColor.ScG;
			float b = ((float)e.NewValue / 100) * colPicker.SelectedColor.ScB;

			Color color = Color.FromScRgb(1, r, g, b);

			if (this.ColorChanged != null)
			{
				ColorChanged(color);
			}
		}
		#endregion //Private Methods 
	}
}
