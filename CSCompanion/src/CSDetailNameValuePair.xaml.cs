/*
 * Shows a name label and a value label in layoutContainer, stacked side by side or one above the
 * other. Values set on the three bindable properties are copied to the labels or the layout in
 * OnPropertyChanged.
 */
using System;
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CSDetailNameValuePair : ContentView
    {
        public CSDetailNameValuePair()
        {
            InitializeComponent();
            // This applies the horizontal layout up front, because the default Orientation of
            // "Horizontal" never raises a property change.
            InitializeTheContainerForHorizontal();
        }

        public string Orientation
        {
            set { SetValue(OrientationProperty, value); }
            get { return (string)GetValue(OrientationProperty); }
        }

        public string DetailName
        {
            set { SetValue(DetailNameProperty, value); }
            get { return (string)GetValue(DetailNameProperty); }
        }

        public string DetailValue
        {
            set { SetValue(DetailValueProperty, value); }
            get { return (string)GetValue(DetailValueProperty); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == DetailNameProperty.PropertyName)
            {
                this.nameLabel.Text = this.DetailName;
            }
            else if(propertyName == DetailValueProperty.PropertyName)
            {
                this.valueLabel.Text = this.DetailValue;
            }
            else if (propertyName == OrientationProperty.PropertyName)
            {
                // The comparison ignores case. Any other string, such as "Vertical" or "diagonal",
                // selects the vertical layout.
                if (Orientation.Equals("horizontal", StringComparison.CurrentCultureIgnoreCase))
                { InitializeTheContainerForHorizontal(); }
                else
                { InitializeTheContainerForVertical(); }
                
            }
        }

        void InitializeTheContainerForHorizontal()
        {
            this.layoutContainer.Orientation = StackOrientation.Horizontal;
            this.nameLabel.HorizontalOptions = LayoutOptions.Start;
            // StartAndExpand lets the value label take the width left over beside the name.
            this.valueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
        }

        void InitializeTheContainerForVertical()
        {
            this.layoutContainer.Orientation = StackOrientation.Vertical;
            this.nameLabel.HorizontalOptions = LayoutOptions.Start;
            this.valueLabel.HorizontalOptions = LayoutOptions.Start;
        }

        /// <summary>
        /// The default texts "name" and "value" fire no change, so the labels are only written once
        /// a value is set.
        /// </summary>
        public static readonly BindableProperty DetailNameProperty =
         BindableProperty.Create("DetailName", typeof(string), typeof(CSDetailNameValuePair), "name");

        public static readonly BindableProperty DetailValueProperty =
         BindableProperty.Create("DetailValue", typeof(string), typeof(CSDetailNameValuePair), "value");

        public static readonly BindableProperty OrientationProperty =
        BindableProperty.Create("Orientation", typeof(string), typeof(CSDetailNameValuePair), "Horizontal");
    }
}
