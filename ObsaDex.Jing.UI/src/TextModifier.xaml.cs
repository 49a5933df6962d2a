/*
 * A popup toolbar for text style. It keeps the current font family, size and colour, and turns
 * each control into an event (FontFamilyChanged, FontSizeChanged, ColorPicked) that carries the
 * new value. Callers seed it through the write-only Starting properties. Colour is chosen in a new
 * ColorSelector popup; the pick is stored, shown on the colour button and forwarded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Filled once with the installed system font families when the XAML resource is created; it
	/// serves as the combo's item source.
	/// </summary>
	class FontCollection : ObservableCollection<FontFamily>
	{
		public FontCollection()
		{
			foreach (FontFamily fam in Fonts.SystemFontFamilies)
			{
				Add(fam);
			}
		}
	}

	/// <summary>
	/// Interaction logic for TextModifier.xaml
	/// </summary>
	public partial class TextModifier : Popup
	{
        #region Public Events

        public TextModifier()
		{
			InitializeComponent();
		}

		public delegate void FontFamilyChangedDelegate(object sender, FontFamily newFontFamily);
		public event FontFamilyChangedDelegate FontFamilyChanged;

		public void FontSelected(object sender, RoutedEventArgs args)
		{
			if (null != FontFamilyChanged)
			{
				// With no value path set on the combo, SelectedValue is the chosen FontFamily item
				// itself.
				FontFamilyChanged(this, (FontFamily)_fontFamilyCombo.SelectedValue);
			}
		}
		public delegate void DoubleChangedDelegate(object sender, double newDoubleValue);
		public event DoubleChangedDelegate FontSizeChanged;

		public void FontSizeUp(object sender, RoutedEventArgs args)
		{
			// For example, one click from the default of 18 gives 20.
			_fontSize += 2;
			if (null != FontSizeChanged)
			{
				FontSizeChanged(this, _fontSize);
			}
		}

		public void FontSizeDown(object sender, RoutedEventArgs args)
		{
			_fontSize -= 2;
			// Size never drops below 2: 3 becomes 1 and is raised back to 2, while 18 simply
			// becomes 16.
			_fontSize  = Math.Max(_fontSize, 2);
	
			if (null != FontSizeChanged)
			{
				FontSizeChanged(this, _fontSize);
			}
		}

		public event ColorSelector.ColorPickedDelegate ColorPicked;

		public void FontColor(object sender, RoutedEventArgs args)
		{
			// Each click builds a new selector, seeded with the current colour so the matching
			// swatch starts checked.
			ColorSelector colSel = new ColorSelector();
			colSel.StartingColor = _fontColor;
			colSel.ColorPicked += new ColorSelector.ColorPickedDelegate(colorSel_ColorPicked);
			colSel.PlacementTarget = _colorButton;
			colSel.Placement = PlacementMode.Bottom;
			colSel.IsOpen = true;
		}

		void colorSel_ColorPicked(object sender, ColorSelector.ColorPickedEventArgs args)
		{
			_fontColor = args.ColorPicked;
			_colorButton.Background = new SolidColorBrush(_fontColor);

			if (null != ColorPicked)
			{
				// Re-raised with this popup as the sender and the colour just stored.
				ColorPicked(this, new ColorSelector.ColorPickedEventArgs(_fontColor));
			}
		}

		#endregion

		#region Public Properties

		public Color StartingFontColor
		{
			set
			{
				_fontColor = value;
				_colorButton.Background = new SolidColorBrush(_fontColor);
			}
		}

		public double StartingFontSize
		{
			// Sets the base for the next size step without raising FontSizeChanged.
			set { _fontSize = value; }
		}

		public FontFamily StartingFontFamily
		{
			set
			{
				_fontFamily = value;
				// Setting SelectedItem raises SelectionChanged, so FontFamilyChanged can fire here
				// if handlers are already attached.
				_fontFamilyCombo.SelectedItem = value;
			}
		}

		public bool PickingFont
		{
			get { return _fontFamilyCombo.IsDropDownOpen; }
		}
		#endregion

		#region Private Variables

		FontFamily _fontFamily = new FontFamily();
		Color _fontColor = Colors.Black;
		double _fontSize = 18;

		#endregion

	}
}
