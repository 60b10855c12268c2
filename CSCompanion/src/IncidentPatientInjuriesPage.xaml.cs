/*
 * Shows the injuries of one incident patient from data already loaded. The constructor copies the
 * detail's injuries and resident name into a new view model, binds it and sets the back button
 * title; nothing is fetched or sent by message here.
 */
using Xamarin.Forms;
using TeltaLor.Incidents.Models.ViewModels;

namespace CSCompanion
{
	public partial class IncidentPatientInjuriesPage : ContentPage
	{
		private IncidentPatientDetail _incidentPatientDetail;
		private VMIncidentPatientInjuries _vmIncidentPatientInjuries;
		private string _backButtonTitle;

		public IncidentPatientInjuriesPage (string backButtonTitle, IncidentPatientDetail incidentPatientDetail)
		{
			_backButtonTitle = backButtonTitle;
			_incidentPatientDetail = incidentPatientDetail;
			_vmIncidentPatientInjuries = new VMIncidentPatientInjuries ();
			_vmIncidentPatientInjuries.ApplyInjuriesToViewModel (this._incidentPatientDetail.Injuries);
			_vmIncidentPatientInjuries.ResidentsName = _incidentPatientDetail.ResidentInfo.FullName;

			InitializeComponent ();
			BindingContext = _vmIncidentPatientInjuries;
			NavigationPage.SetBackButtonTitle (this, _backButtonTitle);
		}
	}
}
