/*
 * One button broadcasts GenerateHttp500 from a DefaultMessagingCenterSender, for a subscriber
 * elsewhere to act on.
 */
using System;

using Xamarin.Forms;


namespace CSCompanion
{
    public partial class DiagnosticsPage : ContentPage
    {
        public DiagnosticsPage()
        {
            InitializeComponent();
        }

        void OnGenerateHttp500(object sender, EventArgs args)
        {
            MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "GenerateHttp500");
        }
    }
}
