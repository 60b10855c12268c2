/*
 * Wraps a CSException for display as an alert. The constructor sets a fixed resource title, uses
 * the exception's string form as the message and its additional information as extra detail, and
 * turns on the more-info button only when that detail is non-empty. ShowMoreInfo starts false and
 * has a public setter so the view can toggle it.
 */
using TeltaLor.Incidents.Models.ViewModels;

using CSCore;

namespace CSCompanion
{
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    public class VMExceptionAlert : VMBase
    {
        private CSException _csExecption;

		private string _title = "";
		private string _message = "";
        private string _moreInfo = "";
        private bool _showMoreInfo;
        private bool _showMoreInfoButton;

        public VMExceptionAlert(CSException csException) : base()
        {
            this.Title = AlertResources.Exception_Alert_Title;
            _csExecption = csException;
            this.Message = _csExecption.ToString();
            this.MoreInfo = _csExecption.AdditionalInformation;
            // This reads the backing field that MoreInfo set on the line above, so the two
            // assignments must stay in this order.
            this.ShowMoreInfoButton = string.IsNullOrEmpty(_moreInfo) == false;
        }

        public string Title
		{
			get { return _title; }
			private set { SetProperty(ref _title, value); }
		}

        public string Message
		{
			get {
                // A message longer than 200 characters is cut to its first 199. For example, 250
                // characters return 199, while exactly 200 are returned whole.
                if (string.IsNullOrEmpty(_message) == false && _message.Length > 200)
                {
                    return _message.Substring(0, 199);
                }
                else
                {
                    return _message;
                }
            }
			private set { SetProperty(ref _message, value); }
		}

        public string MoreInfo
		{
			get { return _moreInfo; }
			private set { SetProperty(ref _moreInfo, value); }
        }

        public bool ShowMoreInfoButton
        {
            get { return _showMoreInfoButton; }
            set { SetProperty(ref _showMoreInfoButton, value); }
        }

        public bool ShowMoreInfo
        {
            get { return _showMoreInfo; }
            set { SetProperty(ref _showMoreInfo, value); }
        }
    }
}
