/*
 * Reusable list row with two header labels and two description labels, fed through bindable
 * properties; each property change updates its label in OnPropertyChanged, hiding the label when
 * its text is null or empty and clipping long text. The constructor hides all four labels and
 * applies the dark left-title style, so a row stays blank until a binding supplies non-empty text.
 * Light can later swap in the light style, and Bold toggles bold on the left header.
 */
using Xamarin.Forms;

using CSCore;

namespace CSCompanion
{
    public partial class CSListViewItem : ContentView
    {
        /// <summary>
        /// The default is the empty string, and OnPropertyChanged only runs when the value differs,
        /// so a header bound to "" never becomes visible.
        /// </summary>
        public static readonly BindableProperty LeftHeaderTextProperty = BindableProperty.Create(
                                         propertyName: "LeftHeaderText",
                                         returnType: typeof(string),
                                         declaringType: typeof(CSListViewItem),
                                         defaultValue: "",
                                         defaultBindingMode: BindingMode.TwoWay);
        public string LeftHeaderText
        {
            get { return (string)GetValue(LeftHeaderTextProperty); }
            set
            {
                SetValue(LeftHeaderTextProperty, value);
            }
        }

        public static readonly BindableProperty RightHeaderTextProperty = BindableProperty.Create(
                                                    propertyName: "RightHeaderText",
                                                    returnType: typeof(string),
                                                    declaringType: typeof(CSListViewItem),
                                                    defaultValue: "",
                                                    defaultBindingMode: BindingMode.TwoWay);
        public string RightHeaderText
        {
            get { return (string)GetValue(RightHeaderTextProperty); }
            set
            {
                SetValue(RightHeaderTextProperty, value);
            }

        }

        /// <summary>
        /// Registered under the name Description and backs the Description property further down;
        /// DescriptionName has its own separate bindable property.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
                                                    propertyName: "Description",
                                                    returnType: typeof(string),
                                                    declaringType: typeof(CSListViewItem),
                                                    defaultValue: "",
                                                    defaultBindingMode: BindingMode.TwoWay);
        public string DescriptionName
        {
            get { return (string)GetValue(DescriptionNameProperty); }
            set
            {
                SetValue(DescriptionNameProperty, value);
            }
        }


        public static readonly BindableProperty DescriptionNameProperty = BindableProperty.Create(
                                                    propertyName: "DescriptionName",
                                                    returnType: typeof(string),
                                                    declaringType: typeof(CSListViewItem),
                                                    defaultValue: "",
                                                    defaultBindingMode: BindingMode.TwoWay);
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false, matching the dark style the constructor applies.
        /// </summary>
        public static readonly BindableProperty LightProperty = BindableProperty.Create(
            propertyName: "Light",
            returnType: typeof(bool),
            declaringType: typeof(CSListViewItem),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);
        public bool Light
        {
            get { return (bool)GetValue(LightProperty); }
            set {
                SetValue(LightProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, but the font is only set in OnPropertyChanged, so until a change
        /// arrives the header keeps the weight the XAML gives it.
        /// </summary>
        public static readonly BindableProperty BoldProperty = BindableProperty.Create(
            propertyName: "Bold",
            returnType: typeof(bool),
            declaringType: typeof(CSListViewItem),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);
        public bool Bold
        {
            get { return (bool)GetValue(BoldProperty); }
            set { SetValue(BoldProperty, value); }
        }

        public CSListViewItem()
        {
            InitializeComponent();

            //set visiblily without data
            descriptionNameLabel.IsVisible = false;
            descriptionLabel.IsVisible = false;
            leftHeaderLabel.IsVisible = false;
            rightHeaderLabel.IsVisible = false;
            // Points the leftTitleStyle resource key at the dark style; the Light handler swaps
            // the style by replacing the same key.
            Resources["leftTitleStyle"] = Resources["listview.leftTitle.dark"];
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call raises PropertyChanged for bindings before the labels are updated.
            base.OnPropertyChanged(propertyName);
            if (propertyName == CSListViewItem.LeftHeaderTextProperty.PropertyName)
            {
                leftHeaderLabel.IsVisible = !string.IsNullOrEmpty(LeftHeaderText);
                // The left header is cut at 20 characters, the description name at 100 and the
                // description at 149; the right header is shown in full.
                leftHeaderLabel.Text = normalizeText(LeftHeaderText, 20);
            }
            else if (propertyName == CSListViewItem.RightHeaderTextProperty.PropertyName)
            {
                rightHeaderLabel.IsVisible = !string.IsNullOrEmpty(RightHeaderText);
                rightHeaderLabel.Text = RightHeaderText;
            }
            else if (propertyName == CSListViewItem.DescriptionNameProperty.PropertyName)
            {
                // Visibility is tested on the raw value, so a name made only of spaces still shows
                // its label.
                descriptionNameLabel.IsVisible = !string.IsNullOrEmpty(DescriptionName);
                descriptionNameLabel.Text = normalizeText(DescriptionName, 100);
            }
            else if (propertyName == CSListViewItem.DescriptionProperty.PropertyName)
            {
                descriptionLabel.IsVisible = !string.IsNullOrEmpty(Description);
                descriptionLabel.Text = normalizeText(Description, 149);
            }
            else if (propertyName == CSListViewItem.LightProperty.PropertyName)
            {
                // Only a true value changes the style; setting false afterwards leaves whichever
                // style is already in place.
                if (Light)
                {
                    Resources["leftTitleStyle"] = Resources["listview.leftTitle.light"];
                }
            }
            else if (propertyName == CSListViewItem.BoldProperty.PropertyName)
            {
                leftHeaderLabel.FontAttributes = Bold ? FontAttributes.Bold : FontAttributes.None;
            }
        }
        /// <summary>
        /// Returns "" for null or empty input, the input itself when it fits, otherwise the first
        /// length characters plus "...": a 25-character header with length 20 becomes 20 characters
        /// and an ellipsis, 23 in all.
        /// </summary>
        private string normalizeText(string value, int length)
        {
            string result = "";
            if (!string.IsNullOrEmpty(value))
            {
                result = (value.Length > length) ? value.Substring(0, length) + "..." : value;
            }
            return result;
        }
    }
}
