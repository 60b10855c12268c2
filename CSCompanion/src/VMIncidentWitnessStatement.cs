/*
 * Read-only display wrapper for one witness statement, with the edit flag fixed at construction
 * from the Incidents right. Raw hands back the underlying record so callers can pass it on, and
 * the date is formatted against the app's shared clock.
 */
using TeltaLor.Clock;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System.Collections.Generic;

namespace CSCompanion
{
    public class VMIncidentWitnessStatement : VMBase
    {
        IncidentWitness _statement = null;
        private bool _userCanEdit = false;

        public VMIncidentWitnessStatement(IncidentWitness statement)
        {
            _statement = statement;
            var user = SecurityManager.UserInfo;
            var rights = new List<SecurityRight>() { SecurityRight.Incidents };
            _userCanEdit = UserHasRights(rights);
        }

        public IncidentWitness Raw { get { return _statement; } }
        public bool UserCanEdit { get { return _userCanEdit; } }

        public string Witness
        {
            get { return _statement.Witness; }
            set { SetProperty(_statement, value); }
        }

        public string Statement
        {
            get { return _statement.Statement; }
        }

        public string StatementDate
        {
            // App.clockService must be set before this getter is read.
            get { return UserClockServiceSmartFormat.SmartDate(App.clockService.Clock, _statement.StatementDate); }
        }
    }
}
