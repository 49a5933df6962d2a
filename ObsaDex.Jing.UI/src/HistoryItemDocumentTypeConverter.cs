/*
 * Gives a history tile's thumbnail its document type: a video item (SWF or MP4) is drawn between
 * film strips, an image item without them.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	class HistoryItemDocumentTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value is ImageHistoryItem) ? ContentTemplate.DocumentType.Image : ContentTemplate.DocumentType.Video;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
