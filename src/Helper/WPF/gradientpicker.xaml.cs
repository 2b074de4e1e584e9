/*
 * Edits a horizontal LinearGradientBrush with one slider per gradient stop, each slider's value
 * (0–100) being the stop offset times 100 and its Tag holding the stop colour. Any slider move,
 * colour edit, added stop or removed stop rebuilds the brush from the slider list through
 * GenerateBrush. GenerateBrush then raises GradientChanged with a vertical copy. Pressing a slider
 * selects it as _currentSlider and opens a popup colour picker whose changes are written to that
 * slider's Tag. Clicking the preview rectangle adds a stop coloured by the screen pixel under the
 * cursor. Double-clicking a slider or pressing Delete on it removes it.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace TorleLin.Helper.WPF
{
	public partial class GradientPicker : UserControl
	{
        /// <summary>
        /// The horizontal brush shown in recGradient; it is replaced, not mutated, on every
        /// rebuild.
        /// </summary>
        private LinearGradientBrush _brush;
        /// <summary>
        /// The slider whose colour the popup picker edits and which the delete actions remove. It
        /// is set on mouse press and moved to the last slider after a deletion.
        /// </summary>
        private Slider _currentSlider;

		public event GradientChangedHandler GradientChanged;

		private List<Slider> _sliders = new List<Slider>();

		public GradientPicker()
		{
			this.InitializeComponent();

			this.popup.MouseLeave += new MouseEventHandler(popup_MouseLeave);
            this.popup.KeyDown += new KeyEventHandler(popup_KeyDown);

			this.colorPicker.SelectedColorChanged += new RoutedPropertyChangedEventHandler<Color>(colorPicker_SelectedColorChanged);
			this.recGradient.MouseLeftButtonUp += new MouseButtonEventHandler(recGradient_MouseLeftButtonUp);

			// Default gradient: a transparent-black stop at 0 and an opaque-white stop at 100.
			AddSlider(0, Color.FromArgb(0, 0, 0, 0));
			AddSlider(100, Color.FromArgb(255, 255, 255, 255));
			
			GenerateBrush();
		}

		/// <summary>
		/// Replaces every slider with one per stop of the given brush, converting offsets to slider
		/// values (offset 0.25 → 25). Only stop offsets and colours are taken from the brush, not
		/// its start or end points.
		/// </summary>
		public void SetBrush(LinearGradientBrush brush)
		{
			foreach (Slider child in this._sliders)
			{
				this.griSliders.Children.Remove(child);
			}

			this._sliders.Clear();

			foreach (GradientStop gradientStop in brush.GradientStops)
			{
				AddSlider(gradientStop.Offset * 100, gradientStop.Color);
			}
			
			GenerateBrush();
		}

		private void AddSlider(double value, Color color)
		{
			Slider slider = new Slider();
			slider.Style = (Style)this.FindResource("GradientPicker.Slider");
			// Maximum must be set before Value, because WPF clamps Value to Maximum and the
			// default Maximum of 10 would turn 75 into 10. Value is also set before the
			// ValueChanged handler is attached, so adding a slider never triggers a brush rebuild
			// on its own.
			slider.Maximum = 100;
			slider.Tag = color;
			slider.Value = value;

			slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
			// Registered with handledEventsToo set to true, so the press is seen even when the
			// slider's thumb marks the event handled.
			slider.AddHandler(Slider.PreviewMouseDownEvent, new MouseButtonEventHandler(slider_MouseLeftButtonDown), true);
			slider.AddHandler(Slider.MouseDoubleClickEvent, new MouseButtonEventHandler(slider_MouseDoubleClick), true);
			slider.KeyUp += new KeyEventHandler(slider_KeyUp);

			_sliders.Add(slider);
			griSliders.Children.Add(slider);
		}

		private void DeleteCurrentSlider()
		{
			// At least two stops always remain. With exactly two sliders a delete request does
			// nothing.
			if (_sliders.Count < 3)
			{
				return;
			}

			_sliders.Remove(_currentSlider);
			griSliders.Children.Remove(_currentSlider);
			// After a removal the last slider in the list becomes current, so a repeated Delete
			// keeps removing sliders until two are left.
			_currentSlider = _sliders[_sliders.Count - 1];

			if (this.popup.IsOpen)
			{
				this.popup.IsOpen = false;
			}

			GenerateBrush();
		}

		private void GenerateBrush()
		{
			_brush = new LinearGradientBrush();
			_brush.StartPoint = new Point(0, 0);
			_brush.EndPoint = new Point(1, 0);

			foreach (Slider slider in _sliders)
			{
				GradientStop stop = new GradientStop();
				// Slider value 50 becomes offset 0.5. Stops are added in slider list order, not
				// sorted by offset.
				stop.Offset = slider.Value / 100;
				stop.Color = (Color)slider.Tag;

				_brush.GradientStops.Add(stop);
			}
		
			this.recGradient.Fill = _brush;

			if (GradientChanged != null)
			{
				// Rotate Brush
                LinearGradientBrush brush = _brush.Clone();
                brush.StartPoint = new Point(0, 0);
                brush.EndPoint = new Point(0, 1);

				GradientChanged(brush);
			}
		}
		#region Event Handling

		private void slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_currentSlider = sender as Slider;
			colorPicker.SelectedColor = (Color)_currentSlider.Tag;

			this.popup.IsOpen = true;
		}

		private void slider_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			DeleteCurrentSlider();
		}

		void slider_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete)
				DeleteCurrentSlider();
		}

		private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			GenerateBrush();
		}

		private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
		{
			_currentSlider.Tag = e.NewValue;

			GenerateBrush();
		}

		private void popup_MouseLeave(object sender, MouseEventArgs e)
		{
			this.popup.IsOpen = false;
		}

        void popup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.popup.IsOpen = false;
        }

		private void recGradient_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The click's X coordinate is halved to get the slider value; a click at X = 150 adds
			// a stop at 75.
			double position = e.GetPosition(recGradient).X / 2;

			// The colour is read from the screen pixel under the mouse cursor, not computed from
			// the gradient.
			Color color = GetPixelColor();

            AddSlider(position, color);
            GenerateBrush();
        }
		#endregion

		#region Pixel Color Helpers

		[DllImport("gdi32")]
		private static extern int GetPixel(int hdc, int xPos, int yPos);

		[DllImport("user32")]
		private static extern int GetWindowDC(int hwnd);

		[DllImport("user32")]
		private static extern int ReleaseDC(int hwnd, int hdc);

		[DllImport("user32")]
		private static extern int GetCursorPos(out POINT point);

		private struct POINT
		{
			public uint X;
			public uint Y;
		}

		/// <summary>
		/// Reads the cursor position in screen coordinates and samples that pixel through the
		/// desktop window's device context, releasing the context afterwards. GetPixel returns red
		/// in the low byte, green in the next byte and blue in the third byte, which the shifts
		/// unpack.
		/// </summary>
		private static Color GetPixelColor()
		{
			POINT p;
			GetCursorPos(out p);

			Point point = new Point(p.X, p.Y);

			int hdc = GetWindowDC(0);
			int pixel = GetPixel(hdc, (int)point.X, (int)point.Y);
			ReleaseDC(0, hdc);

			byte blue = (byte)((pixel >> 16) & 0xff);
			byte green = (byte)((pixel >> 8) & 0xff);
			byte red = (byte)((pixel >> 0) & 0xff);

			return Color.FromRgb(red, green, blue);
		}

		#endregion Pixel Color Helpers
	}
}
