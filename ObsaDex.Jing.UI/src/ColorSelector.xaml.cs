/*
 * A popup palette of nine preset colours plus a button that opens a full custom-colour dialog;
 * choosing either way closes the popup and raises ColorPicked with the chosen colour. The
 * constructor paints each radio button from _drawingColors by position, and StartingColor uses
 * that same position to check the current colour, so the XAML children and the array must stay in
 * the same order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Samples.CustomControls;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for ColorSelector.xaml
	/// </summary>
	public partial class ColorSelector : Popup
	{
		public ColorSelector()
		{
			InitializeComponent();

			// count advances for every child, not only radio buttons, so child i always pairs with
			// _drawingColors[i]; for example, the third child is painted Red.
			int count = 0;
			foreach (UIElement element in _colorPatches.Children)
			{
				RadioButton button = element as RadioButton;
				if (null != button)
				{
					button.Background = new SolidColorBrush(_drawingColors[count]);
				}
				count++;
			}

			Mouse.Capture(this);
		}

		public event ColorPickedDelegate ColorPicked;

		/// <summary>
		/// Only an exact colour match checks a button, so a colour outside the palette leaves none
		/// checked. SelectedColor is not changed here.
		/// </summary>
		public Color StartingColor
		{
			get { return _startingColor; }
			set
			{
				_startingColor = value;

				for (int i = 0; i < _drawingColors.Length; ++i)
				{
					if (_drawingColors[i] == _startingColor)
					{
						RadioButton radioBtn = _colorPatches.Children[i] as RadioButton;
						if (null != radioBtn)
						{
							radioBtn.IsChecked = true;
						}
					}
				}
			}
		}

		public void ClickedColor(object sender, RoutedEventArgs args)
		{
			RadioButton radio = sender as RadioButton;
			if (null != radio)
			{
				// The colour is read back from the brush the constructor painted, so clicking the
				// third button yields Colors.Red.
				SolidColorBrush brush = radio.Background as SolidColorBrush;
				if (null != brush)
				{
					_selectedColor = brush.Color;
				}
			}

			// The popup is closed before ColorPicked fires, so handlers find it already closed.
			IsOpen = false;

			if (null != ColorPicked)
			{
				ColorPicked(this, new ColorPickedEventArgs(_selectedColor));
			}
		}

		public void ClickedCustomColor(object sender, RoutedEventArgs args)
		{
			ColorPickerDialog colPkr = new ColorPickerDialog();

			colPkr.Owner = Window.GetWindow(this);
			colPkr.StartingColor = StartingColor;

			// The popup closes before the modal dialog blocks. Only an accepted dialog (true)
			// updates SelectedColor and raises ColorPicked; cancelling leaves both untouched.
			IsOpen = false;
			bool? result = colPkr.ShowDialog();
			if (result == true)
			{
				SelectedColor = colPkr.SelectedColor;

				if (null != ColorPicked)
				{
					ColorPicked(this, new ColorPickedEventArgs(_selectedColor));
				}
			}
		}

		#region Events

		public delegate void ColorPickedDelegate(object sender, ColorPickedEventArgs args);
		/// <summary>
		/// Carries the chosen colour in its public ColorPicked field; both click handlers build one
		/// from _selectedColor.
		/// </summary>
		public class ColorPickedEventArgs
		{
			public Color ColorPicked;

			public ColorPickedEventArgs(Color colorPicked)
			{
				ColorPicked = colorPicked;
			}
		}
		#endregion

		#region Properties
		public Color SelectedColor
		{
			get { return _selectedColor; }
			set { _selectedColor = value; }
		}
		#endregion

		#region Private Variables

		Color _startingColor;
		Color _selectedColor;

		Color[] _drawingColors = new Color[]{Colors.Black,
											Colors.White,
											Colors.Red,
											Colors.Orange,
											Colors.Yellow,
											Colors.Green,
											Colors.Blue,
											Colors.Purple,
											Colors.Indigo};

		#endregion
	}
}
