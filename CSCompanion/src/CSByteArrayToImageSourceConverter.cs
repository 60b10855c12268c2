/*
 * Turns a byte array bound from a view model into an image source, returning null for a null
 * value; converting back is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace CSCompanion
{
	public class CSByteArrayToImageSourceConverter : IValueConverter
	{
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
            ImageSource imgSource = null;
			if (value != null)
			{
				byte[] imageAsBytes = (byte[])value;
				// The stream factory opens a fresh stream over the same bytes each time it is
				// invoked.
				imgSource = ImageSource.FromStream (() => new MemoryStream (imageAsBytes));
			}
			return imgSource;

		}

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException ();
		}
	}
}
