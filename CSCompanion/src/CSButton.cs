/*
 * A Button subclass that only stores three extra bindable values. Their defaults are Center,
 * Center and the string "10", and nothing in this class reads them.
 */
using Xamarin.Forms;

namespace CSCompanion
{
    public class CSButton : Button
    {
        public CSButton()
        {

        }

        public TextAlignment VerticalContentAlignment
        {
            set { SetValue(VerticalContentAlignmentProperty, value); }
            get { return (TextAlignment)GetValue(VerticalContentAlignmentProperty); }
        }

        public TextAlignment HorizontalContentAlignment
        {
            set { SetValue(HorizontalContentAlignmentProperty, value); }
            get { return (TextAlignment)GetValue(HorizontalContentAlignmentProperty); }
        }

        /// <summary>
        /// Padding is kept as a string, not a Thickness, so any conversion is up to whatever reads
        /// this property.
        /// </summary>
        public string CSPadding
        {
            set { SetValue(CSPaddingProperty, value); }
            get { return (string)GetValue(CSPaddingProperty); }
        }

        public static readonly BindableProperty VerticalContentAlignmentProperty =
         BindableProperty.Create("VerticalContentAlignment", typeof(TextAlignment), typeof(CSButton), TextAlignment.Center);

        public static readonly BindableProperty HorizontalContentAlignmentProperty =
       BindableProperty.Create("HorizontalContentAlignment", typeof(TextAlignment), typeof(CSButton), TextAlignment.Center);

        public static readonly BindableProperty CSPaddingProperty =
    BindableProperty.Create("CSPadding", typeof(string), typeof(CSButton), "10");
    }
}
