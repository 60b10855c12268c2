/*
 * Header view that shows a resident's name: the bindable ResidentName property, two-way by default
 * with an empty default, is copied into the label each time it changes.
 */
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CSResidentNameHeader : ContentView
    {

        public static readonly BindableProperty ResidentNameProperty = BindableProperty.Create(
                                                 propertyName: "ResidentName",
                                                 returnType: typeof(string),
                                                 declaringType: typeof(CSResidentNameHeader),
                                                 defaultValue: "",
                                                 defaultBindingMode: BindingMode.TwoWay);

        public string ResidentName
        {
            get { return (string)GetValue(ResidentNameProperty); }
            set {
                SetValue(ResidentNameProperty, value);
            }
        }

        public CSResidentNameHeader()
        {
            InitializeComponent();
        }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The label is written only on a change, so with the default empty name it keeps
            // whatever text the XAML sets; null is passed to the label as is.
            if (propertyName == CSResidentNameHeader.ResidentNameProperty.PropertyName)
            {
                this.residentNameLabel.Text = ResidentName;
            }
        }
    }
}
