/*
 * Turns an absolute URI string into a thumbnail BitmapImage decoded at a fixed pixel width, with
 * the height following the image's aspect ratio.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.UI
{
	public class UriToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string input = value as string;
			Uri uri = null;
			// A null or non-string value gives an empty BitmapImage; a relative string makes the
			// Uri constructor throw.
			if (input != null)
			{
				uri = new Uri(input);
			}
			BitmapImage source = new BitmapImage();
			if (uri != null)
			{
				// A parameter must be a numeric string: "200" decodes at 200 pixels, and no
				// parameter decodes at 112.
				int width = parameter == null ? ImageWidth : int.Parse((string) parameter);
				source.BeginInit();
				source.DecodePixelWidth = width;
				// OnLoad reads the whole image during EndInit.
				source.CacheOption = BitmapCacheOption.OnLoad;
				source.UriSource = uri;
				source.EndInit();
			}
			return source;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private const int ImageWidth = 112;
	}
}
