/*
 * Wraps internalButton and re-raises its click as ButtonClick, with this control as the sender.
 * ButtonText is mirrored onto the inner button's text.
 */
using System;
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CSActionButton : ContentView
    {
        public CSActionButton()
        {
            InitializeComponent();
        }

        public event EventHandler ButtonClick;

        /// <summary>
        /// The incoming sender and args are discarded: subscribers always receive this control and
        /// EventArgs.Empty. When there are no subscribers, nothing happens.
        /// </summary>
        public virtual void OnButtonClick(object sender, EventArgs args)
        {
            if (ButtonClick != null)
            {
                ButtonClick(this, EventArgs.Empty);
            }
        }

        void OnInternalButtonClicked(object sender, EventArgs args)
        {
            OnButtonClick(sender, args);
        }

        public string ButtonText
        {
            set { SetValue(ButtonTextProperty, value); }
            get { return (string)GetValue(ButtonTextProperty); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The default empty string fires no change, so the inner button's text is only written
            // once ButtonText is set.
            if (propertyName == ButtonTextProperty.PropertyName)
            {
                this.internalButton.Text = this.ButtonText;
            }
        }

        public static readonly BindableProperty ButtonTextProperty =
         BindableProperty.Create("ButtonText", typeof(string), typeof(CSActionButton), "");
    }
}
