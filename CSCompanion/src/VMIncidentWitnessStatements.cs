/*
 * Turns a list of witness statements into display wrappers sorted by statement date and drives the
 * list page's empty and refreshing states. Callers pass the raw list to
 * ApplyWitnessSatementsToViewModelList, which builds a new Statements list each time rather than
 * editing the old one. When loading ends, IsRefreshing is set back to false whether or not any
 * data arrived.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System.Collections.Generic;
using System.Linq;


namespace CSCompanion
{
    public class VMIncidentWitnessStatements : VMBase
    {
        IList<VMIncidentWitnessStatement> _statements = null;
        private bool _displayNoDataFound;
        private bool _isRefreshing;
        private bool _userCanAdd = false;

        public VMIncidentWitnessStatements()
        {
            DisplayNoDataFound = false;
            IsRefreshing = false;
            var user = SecurityManager.UserInfo;
            var rights = new List<SecurityRight>() { SecurityRight.Incidents };
            _userCanAdd = UserHasRights(rights);
        }

        public bool UserCanAdd { get { return _userCanAdd; } }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public bool DisplayNoDataFound
        {
            // True here means no statements are shown.
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public IList<VMIncidentWitnessStatement> Statements
        {
            get { return _statements; }
            set { SetProperty(ref _statements, value); }
        }

        public void ApplyWitnessSatementsToViewModelList(IList<IncidentWitness> statements)
        {
            // The cast needs the incoming list to be a List<IncidentWitness>; any other IList
            // implementation throws InvalidCastException, while null passes through.
            LoadSatements((List<IncidentWitness>)statements);
        }

        private void LoadSatements(List<IncidentWitness> statements)
        {
            if (statements != null)
            {
                // OrderBy is stable, so statements sharing a date keep their incoming order; null
                // dates sort first.
                statements = statements.OrderBy(s => s.StatementDate).ToList();

                List<VMIncidentWitnessStatement> vmStatements = new List<VMIncidentWitnessStatement>();

                foreach (IncidentWitness statement in statements)
                {
                    var vmStatement = new VMIncidentWitnessStatement(statement);
                    vmStatements.Add(vmStatement);
                }

                Statements = vmStatements;
                if (Statements.Count > 0)
                {
                    DisplayNoDataFound = false;
                }
                else
                {
                    DisplayNoDataFound = true;
                }
            }
            else
            {
                // A null list leaves the previous Statements in place but still shows the no-data
                // state.
                DisplayNoDataFound = true;
            }
            IsRefreshing = false;
        }
    }
}
