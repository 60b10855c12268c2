/*
 * Drives the incident screens end to end. Each test starts a logged-in Stand and issues text
 * commands through Run, such as open, row, tap, type, pick, date, time, answer, action and back.
 * It then checks both the returned screen text and the JSON records in stand.State. OnTheFall
 * gives the shared starting point on the Fall incident page, Record looks up a record by Id, and
 * SendToIncidentManager skips the pages and posts a topic straight to IncidentManager through
 * MessagingCenter. Removal works differently by kind: incidents, resident links and witness
 * statements are expected to disappear, while contacts and attachments stay with IsDeleted set.
 */
using System;
using System.IO;
using System.Linq;
using CSCore;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// Incidents on the stand-in phone and server: the incidents, their residents, injuries and
    /// people contacted, witness statements and attachments.
    /// </summary>
    [Collection("loopback")]
    public class IncidentTests
    {
        /// <summary>
        /// Id of the Fall incident record; AlvarezOnFall is the id of the IncidentPatients record
        /// that links that resident to it.
        /// </summary>
        const string Fall = "1c1d0000-0000-4000-8000-000000000001";
        const string AlvarezOnFall = "1c1d0000-1111-4000-8000-000000000001";

        /// <summary>
        /// Opens the incident by its row title rather than its id, then runs the caller's commands;
        /// the caller owns the returned Stand and disposes it.
        /// </summary>
        static Stand OnTheFall(params string[] then)
        {
            var stand = Stand.StartLoggedIn();
            stand.Run("open Incidents", "row Fall in dining room");
            stand.Run(then);
            return stand;
        }

        /// <summary>
        /// Finds one record in the named State list by its Id field; the removal tests rely on it
        /// giving null once the record is gone.
        /// </summary>
        static JObject Record(Stand stand, string list, string id) => stand.State.Find(list, "Id", id);

        /// <summary>
        /// Sends a topic to IncidentManager as a page would, and waits for the given result.
        /// </summary>
        static bool SendToIncidentManager<TResult>(Stand stand, string topic, Guid id, string resultTopic)
        {
            var received = false;
            // A fresh object serves as the subscriber key, so this subscription does not clash
            // with any other.
            var listener = new object();
            // Subscribing and sending in one UI-thread call puts the subscription in place before
            // the manager can answer.
            stand.Phone.Ui.Invoke(() =>
            {
                // MessagingCenter only calls this handler when IncidentManager sends resultTopic
                // with a TResult argument, so a reply with another sender or argument type leaves
                // received false.
                MessagingCenter.Subscribe<IncidentManager, TResult>(listener, resultTopic, (sender, result) => received = true);
                MessagingCenter.Send(new DefaultMessagingCenterSender(), topic, id);
            });
            // Settle lets the phone finish the work the message started before received is read.
            stand.Phone.Settle();
            return received;
        }

        [Fact]
        public void TheIncidentsListHidesCompletedIncidents()
        {
            using (var stand = Stand.StartLoggedIn())
            {

                var screen = stand.Run("open Incidents");

                // Rows show the incident number and title joined by a hyphen.
                Assert.Contains("101-Fall in dining room", screen);
                // The completed Door alarm incident must not appear in the list.
                Assert.DoesNotContain("Door alarm", screen);
            }
        }

        [Fact]
        public void AnIncidentOpensWithItsTypeAndReporter()
        {
            using (var stand = OnTheFall())
            {
                var screen = stand.Phone.Screen();

                Assert.IsType<IncidentPage>(stand.Phone.VisibleLeaf());
                Assert.Contains("Type:  Fall", screen);
                Assert.Contains("Reported by:  Brooks, Tom", screen);
            }
        }

        [Fact]
        public void ANewIncidentNeedsATitleAndKeepsTheChosenReporter()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Incidents", "tap New Incident");
                // Saving the empty form shows the invalid-model alert instead of saving.
                Assert.Contains(AlertResources.Invalid_Incident_Model, stand.Run("tap Save"));

                // answer OK dismisses that alert before the fields are filled; p1 names the first
                // picker and text the free-text field.
                stand.Run("answer OK", "type Title Resident argument", "pick p1 General", "type Location Lounge",
                    "type text Two residents argued over the TV.", "tap Select Reported By", "row Green");
                var screen = stand.Run("tap Save");

                var incident = stand.State.Records("Incidents").Single(i => (string)i["Title"] == "Resident argument");
                // The new incident takes the next number after the existing 101.
                Assert.Equal(102, (int)incident["Number"]);
                Assert.Equal("General", (string)incident["IncidentType"]);
                // ReportedBy holds the id of the contact picked from the Green row, not the
                // logged-in user's id.
                Assert.Equal("5b7f9e10-2222-4c1d-8e2f-000000000104", (string)incident["ReportedBy"]);
                Assert.Contains("Reported by:  Green, Maria", screen);
                // The picker's line lists its options after "choices: ", separated by " | ";
                // General must appear only once after saving.
                var choices = screen.Split('\n').Single(l => l.Contains("choices:")).Split("choices: ")[1].Split(" | ");
                Assert.Single(choices, c => c.Trim() == "General");
            }
        }

        [Fact]
        public void AnEditedIncidentIsSavedAndShown()
        {
            using (var stand = OnTheFall("tap Edit", "type Location Dining room, table 4"))
            {
                stand.Run("tap Save");

                // The edit is checked both in the stored record and on the page shown after Save.
                Assert.Equal("Dining room, table 4", (string)Record(stand, "Incidents", Fall)["Location"]);
                Assert.Contains("Dining room, table 4", stand.Phone.Screen());
            }
        }

        [Fact]
        public void DeletingAnIncidentThroughTheManagerRemovesIt()
        {
            using (var stand = Stand.StartLoggedIn())
            {

                Assert.True(SendToIncidentManager<TeltaLor.Incidents.Models.ViewModels.Incident>(stand, "DeleteIncident", Guid.Parse(Fall), "SuccessfulDeleteIncidentResult"));

                // Deleting the incident also removes every IncidentPatients record that pointed to
                // it.
                Assert.Null(Record(stand, "Incidents", Fall));
                Assert.DoesNotContain(stand.State.Records("IncidentPatients"), p => (string)p["IncidentId"] == Fall);
            }
        }

        [Fact]
        public void AResidentIsAddedToTheIncidentFromTheUnaffectedList()
        {
            using (var stand = OnTheFall("tap Affected Residents"))
            {
                var screen = stand.Phone.Screen();
                // Text before "Unaffected" is the affected list, and text after it is the
                // unaffected list.
                Assert.Contains("Alvarez, Rosa", screen.Split("Unaffected")[0]);
                Assert.Contains("Patel, Arjun", screen.Split("Unaffected")[1]);

                screen = stand.Run("row Patel");

                Assert.IsType<IncidentPatientPage>(stand.Phone.VisibleLeaf());
                Assert.Contains("Arjun Patel", screen);
                // Choosing an unaffected resident creates the IncidentPatients link at once and
                // opens its page.
                Assert.Contains(stand.State.Records("IncidentPatients"), p => (string)p["IncidentId"] == Fall && (string)p["PatientId"] == "9e5d0000-0000-4000-8000-000000000004");
            }
        }

        [Fact]
        public void AnEmergencyRoomVisitIsSavedWithItsLocationFromTheContactSelector()
        {
            using (var stand = OnTheFall("tap Affected Residents", "row Alvarez", "type e1 Ice pack, then rest.", "tap Save"))
            {
                // Without a visit, no departure is saved.
                Assert.Equal(JTokenType.Null, Record(stand, "IncidentPatients", AlvarezOnFall)["DepartureTime"].Type);

                // s1 is toggled on to record a visit before the ER location is chosen.
                stand.Run("row Alvarez", "toggle s1", "tap Select ER Location");
                var screen = stand.Phone.Screen();
                // The location selector lists company contacts and leaves out people such as the
                // physician.
                Assert.Contains("-- Company --", screen);
                Assert.DoesNotContain("Dr. Sarah Lee", screen);

                stand.Run("row Springfield General Hospital", "date d1 2026-12-05", "time h1 23:50", "tap Save");

                var patient = Record(stand, "IncidentPatients", AlvarezOnFall);
                Assert.True((bool)patient["VisitedEmergencyRoom"]);
                // The visit stores a ContactReferences id, not the contact id, so the chosen
                // hospital is reached through that reference.
                var reference = Record(stand, "ContactReferences", (string)patient["LocationContactReferenceId"]);
                Assert.Equal("c0a70000-0000-4000-8000-000000000001", (string)reference["ContactId"]);
                // StartsWith ignores whatever seconds or offset follow the entered time.
                Assert.StartsWith("2026-12-05T23:50", (string)patient["DepartureTime"]);
                Assert.Contains("ER location:  Springfield General Hospital", stand.Run("row Alvarez"));
            }
        }

        [Fact]
        public void AResidentsInjuriesAreListed()
        {
            using (var stand = OnTheFall("tap Affected Residents", "row Alvarez"))
            {
                var screen = stand.Run("tap Injuries");

                // Each injury shows as one row with its fields joined by " | ".
                Assert.Contains("Knee:Left | Bruise:2 cm | Mild swelling.", screen);
            }
        }

        [Fact]
        public void AResidentIsRemovedFromTheIncident()
        {
            using (var stand = OnTheFall("tap Affected Residents"))
            {
                // r1 is the first row of the affected list; its Remove action asks for
                // confirmation before anything changes.
                stand.Run("action r1 Remove");

                var screen = stand.Run("answer Yes");

                // Unlike a person contacted, the resident link is removed outright, and the
                // resident returns to the unaffected list.
                Assert.Null(Record(stand, "IncidentPatients", AlvarezOnFall));
                Assert.Contains("Alvarez, Rosa", screen.Split("Unaffected")[1]);
            }
        }

        [Fact]
        public void APersonContactedIsAddedFromTheSelectorWithAResult()
        {
            using (var stand = OnTheFall("tap Affected Residents", "row Alvarez", "tap People Contacted"))
            {
                Assert.Contains("Dr. Sarah Lee", stand.Phone.Screen());
                // A Save tapped before the page's results have arrived asks for the contact.
                stand.Phone.Ui.Invoke(() =>
                {
                    // Both actions run inside one Invoke, so the phone does not settle between
                    // them; the page's only toolbar item is taken as its Save.
                    stand.Phone.VisibleLeaf().FindByName<Button>("addButton").SendClicked();
                    ((IMenuItemController)stand.Phone.VisibleLeaf().ToolbarItems.Single()).Activate();
                });
                // show redraws the screen without acting, so the pending alert can be read.
                Assert.Contains(AlertResources.Invalid_Incident_Person_Contacted_Model, stand.Run("show"));
                stand.Run("answer OK", "tap Select Contact");
                Assert.Contains("-- Personal --", stand.Phone.Screen());

                var screen = stand.Run("row Maria Alvarez", "pick p1 Left Voicemail", "type text Asked her to call back.", "date d1 2026-12-05", "time h1 23:50", "tap Save");

                // A contacted row reads name, relationship and result joined by " | ".
                Assert.Contains("Maria Alvarez | Family / Daughter | Left Voicemail", screen);
                var contacted = stand.State.Records("IncidentPatientContacts").Single(c => (string)c["DisplayName"] == "Maria Alvarez");
                // The contact is tied to the resident's link on this incident, not to the incident
                // itself.
                Assert.Equal(AlvarezOnFall, (string)contacted["IncidentPatientId"]);
                Assert.Equal("Asked her to call back.", (string)contacted["Notes"]);
                Assert.StartsWith("2026-12-05T23:50", (string)contacted["OccurredDateTime"]);
            }
        }

        [Fact]
        public void APersonContactedIsEditedAndRemoved()
        {
            using (var stand = OnTheFall("tap Affected Residents", "row Alvarez", "tap People Contacted", "row Dr. Sarah Lee", "tap Edit"))
            {
                var screen = stand.Run("pick p1 No Answer", "tap Save");
                Assert.Contains("Dr. Sarah Lee | Physician / Primary care | No Answer", screen);

                stand.Run("action r1 Remove", "answer Yes");

                // Removing a contact keeps its record with IsDeleted set, while the list stops
                // showing it.
                Assert.True((bool)Record(stand, "IncidentPatientContacts", "1c1d0000-3333-4000-8000-000000000001")["IsDeleted"]);
                Assert.DoesNotContain("Dr. Sarah Lee", stand.Phone.Screen());
            }
        }

        [Fact]
        public void WitnessStatementsAreListedAddedAndEdited()
        {
            using (var stand = OnTheFall("tap Witness Statements"))
            {
                Assert.Contains("Alan Price", stand.Phone.Screen());

                stand.Run("tap New Witness Statement", "type Witness Nora Diaz", "type text She grabbed the chair but fell.", "tap Save");
                var screen = stand.Run("row Nora Diaz", "tap Edit", "type text She grabbed the chair, then fell.", "tap Save");

                // A statement entered during the test is labelled Today after the witness name.
                Assert.Contains("Nora Diaz  Today | She grabbed the chair, then fell.", screen);
                Assert.Contains(stand.State.Records("IncidentWitnesses"), w => (string)w["Statement"] == "She grabbed the chair, then fell." && (string)w["IncidentId"] == Fall);
            }
        }

        [Fact]
        public void RemovingAWitnessStatementThroughTheManagerDeletesIt()
        {
            using (var stand = Stand.StartLoggedIn())
            {

                Assert.True(SendToIncidentManager<TeltaLor.Incidents.Models.ViewModels.IncidentWitness>(stand, "RemoveWitnessStatementToIncident", Guid.Parse("1c1d0000-4444-4000-8000-000000000001"), "SuccessfulRemoveWitnessStatementToIncidentResult"));

                // Removal through the manager deletes the witness record rather than flagging it.
                Assert.Null(Record(stand, "IncidentWitnesses", "1c1d0000-4444-4000-8000-000000000001"));
            }
        }

        [Fact]
        public void AttachmentsAreListedAndTheImageAndPdfAreViewed()
        {
            using (var stand = OnTheFall("tap Attachments"))
            {
                Assert.Contains("Nurse report", stand.Phone.Screen());

                var screen = stand.Run("row Dining room floor");
                // The image row renders "(image path)"; lines split on '\n' may end in '\r', which
                // is trimmed along with the closing parenthesis.
                var image = screen.Split('\n').Single(l => l.Contains("(image ")).Split("(image ")[1].TrimEnd(')', '\r');
                // The written file must hold exactly the bytes of the stored base64 Content for
                // that attachment reference.
                Assert.Equal(Convert.FromBase64String((string)stand.State.Find("AttachmentFiles", "AttachmentReferenceId", "d0c00000-aaaa-4000-8000-000000000001")["Content"]), File.ReadAllBytes(image));

                screen = stand.Run("back", "row Nurse report", "tap View PDF");
                Assert.IsType<CSPdfViewerPage>(stand.Phone.VisibleLeaf());
                // The PDF page shows "(pdf path)", and the file at that path must start with the
                // PDF signature.
                Assert.StartsWith("%PDF", File.ReadAllText(screen.Split("(pdf ")[1].Split(')')[0]));
            }
        }

        [Fact]
        public void AttachmentsAreAddedFromTheCameraAndTheAlbum()
        {
            // The photo is declared first, so the stand is disposed before it; both Camera and
            // Photo Album are expected to return this photo's file.
            using (var photo = new Stand.CameraPhoto())
            using (var stand = OnTheFall("tap Attachments"))
            {
                stand.Run("tap Add Attachment", "tap Camera", "type Title Knee photo", "pick p1 Photo", "type text Left knee after the fall", "tap Save");
                var screen = stand.Run("tap Add Attachment", "tap Photo Album", "type Title Hallway", "pick p1 Other", "type text Hallway near dining room", "tap Save");

                Assert.Contains("Knee photo  Photo", screen);
                Assert.Contains("Hallway  Other", screen);
                var added = stand.State.Records("Documents").Single(d => (string)d["Title"] == "Hallway");
                // A new attachment refers to the incident through ReferenceId and keeps its bytes
                // in a separate AttachmentFiles record.
                Assert.Equal(Fall, (string)added["ReferenceId"]);
                Assert.Equal("image/png", (string)added["MimeType"]);
                Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo.Path)),
                    (string)stand.State.Find("AttachmentFiles", "AttachmentReferenceId", (string)added["AttachmentReferenceId"])["Content"]);
            }
        }

        [Fact]
        public void AnAttachmentIsSavedAgainAfterAFailedSave()
        {
            using (var photo = new Stand.CameraPhoto())
            using (var stand = OnTheFall("tap Attachments", "tap Add Attachment", "tap Camera", "type Title Knee photo", "pick p1 Photo"))
            {
                // With the server stopped, the first Save fails and its error is dismissed.
                stand.StopServer();
                stand.Run("tap Save", "tap Dismiss");

                stand.Run("tap Save");

                // The server stays stopped, so the second tap is expected to end on the exception
                // alert too, which shows the page still attempts the save after a failure.
                Assert.IsType<CSExceptionAlert>(stand.Phone.VisibleLeaf());
            }
        }

        [Fact]
        public void AnAttachmentIsDeleted()
        {
            using (var stand = OnTheFall("tap Attachments", "action r1 Delete"))
            {
                var screen = stand.Run("answer Yes");

                Assert.DoesNotContain("Dining room floor", screen);
                // The document record stays with IsDeleted set, and only the list hides it.
                Assert.True((bool)stand.State.Find("Documents", "Title", "Dining room floor")["IsDeleted"]);
            }
        }
    }
}
