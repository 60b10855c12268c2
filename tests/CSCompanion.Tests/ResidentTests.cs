/*
 * Drives the app's resident, task, chart-note and user screens from start to finish and checks the
 * results. Each test opens a fresh Stand inside a using block, which stops the server when the
 * block ends. Run takes text commands and returns only the screen after its last command. Tests
 * check that text, the visible page or records in the server's State. Several tests change State
 * records between commands, so the phone's next server call sees the change.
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
    /// Residents, their photos, tasks and chart notes, and the facility's users, on the stand-in
    /// phone and server.
    /// </summary>
    [Collection("loopback")]
    public class ResidentTests
    {
        /// <summary>
        /// Expected PatientGUID of a note added to this resident, compared as text with the saved
        /// server record.
        /// </summary>
        const string Alvarez = "9e5d0000-0000-4000-8000-000000000001";

        /// <summary>
        /// Reads a server record from a list by one key field, so tests can check fields the phone
        /// changed through its server calls.
        /// </summary>
        static JObject Record(Stand stand, string list, string key, string id) => stand.State.Find(list, key, id);

        [Fact]
        public void TheResidentsListIsSearchedByName()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Residents");
                Assert.Contains("Alvarez, Rosa | Rm:3", screen);
                Assert.Contains("Okafor, Peggy | Rm:11", screen);

                // Typing "ch" narrows the list by name text, so Chen stays and Alvarez drops out.
                screen = stand.Run("type Search ch");

                Assert.Contains("Chen, Wei", screen);
                Assert.DoesNotContain("Alvarez", screen);
            }
        }

        [Fact]
        public void AResidentOpensWithTheDetailsFromTheServer()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // The diet, allergy and picture values shown come from the server's detail call
                // for the tapped row.
                var screen = stand.Run("open Residents", "row Alvarez");

                Assert.IsType<ResidentDetailPage>(stand.Phone.VisibleLeaf());
                Assert.Contains("Low sodium", screen);
                Assert.Contains("Penicillin", screen);
                Assert.Contains("(image picture)", screen);

                // A detail that fails to load shows the error, and the page closes to the list.
                stand.Run("back");
                // Removing Chen's record from the server makes the next detail call fail; the
                // error text names the GetResident call.
                stand.State.Find("Residents", "PatientGuid", "9e5d0000-0000-4000-8000-000000000002").Remove();
                Assert.Contains("GetResident", stand.Run("row Chen"));
                // Dismissing the error closes the detail page and returns to the list.
                stand.Run("tap Dismiss");
                Assert.IsType<ResidentsPage>(stand.Phone.VisibleLeaf());
            }
        }

        [Fact]
        public void ATakenPhotoIsKeptOnceAndShownOnTheListAndDetail()
        {
            // The photo variable is set before the phone starts. It is cleared only after the
            // server has stopped, because using blocks dispose in reverse order.
            using (var photo = new Stand.CameraPhoto())
            using (var stand = Stand.StartLoggedIn())
            {
                // Visiting Chart Notes and coming back makes the detail page appear again before
                // the tap. The count below then checks that the upload is sent once, not once for
                // each appearance.
                stand.Run("open Residents", "row Chen", "tap Chart Notes", "back");

                var screen = stand.Run("tap residentPhoto");

                Assert.Equal(1, stand.State.Requests.Count(r => r == "PUT /api/core/patientphoto"));
                // The stored photo must be the exact Base64 of the file's bytes.
                Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo.Path)), (string)Record(stand, "Residents", "PatientGuid", "9e5d0000-0000-4000-8000-000000000002")["PhotoBase64"]);
                Assert.Contains("(icon picture) | Chen, Wei", screen);
                Assert.Contains("(image picture)", stand.Run("row Chen"));
            }
        }

        [Fact]
        public void AResidentsTasksListOnlyTheOpenOnes()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // Completing this task on the server before the list loads removes Blood pressure,
                // which the assertions below show is this task.
                stand.State.Find("PatientTasks", "Id", "5a7c0000-0000-4000-8000-000000000001")["IsComplete"] = true;

                var screen = stand.Run("open Residents", "row Alvarez", "tap Tasks");

                Assert.Contains("PRN follow-up", screen);
                Assert.DoesNotContain("Blood pressure", screen);
            }
        }

        [Fact]
        public void TheFacilitysResidentTasksFollowTheSelectedCart()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // With no cart chosen, the filter covers every cart, so Chen's task shows.
                var screen = stand.Run("open Resident Tasks");
                Assert.Contains("Filter: All Carts", screen);
                Assert.Contains("Chen, Wei | Walk assist", screen);

                // Choosing West Wing limits the tasks to its residents, so Chen's Walk assist
                // drops out.
                screen = stand.Run("open Select Cart", "row West Wing", "open Resident Tasks");

                Assert.Contains("Filter: West Wing Med Cart", screen);
                Assert.Contains("Patel, Arjun | Blood sugar", screen);
                Assert.DoesNotContain("Walk assist", screen);
            }
        }

        [Fact]
        public void TheResidentTasksBadgeCountsOnlyTheOpenTasks()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // With task 02 completed, the badge counts 5 open tasks for all carts. It counts 3
                // after East Wing is chosen, so the count follows the cart filter as well as
                // completion.
                stand.State.Find("PatientTasks", "Id", "5a7c0000-0000-4000-8000-000000000002")["IsComplete"] = true;

                Assert.Contains("Resident Tasks | 5", stand.Run("open Resident Tasks", "menu"));
                Assert.Contains("Resident Tasks | 3", stand.Run("open Select Cart", "row East Wing", "open Resident Tasks", "menu"));
            }
        }

        [Fact]
        public void APrnFollowUpNeedsAResultBeforeItIsCompleted()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Residents", "row Alvarez", "tap Tasks", "row PRN follow-up");
                // Completing before a result is chosen is refused with an alert.
                Assert.Contains(AlertResources.No_Results_PatientTask, stand.Run("tap Complete"));

                // "answer OK" closes the alert, then the first picker sets the result before the
                // task is completed again.
                var screen = stand.Run("answer OK", "pick p1 Partially effective", "tap Complete");

                Assert.DoesNotContain("PRN follow-up", screen);
                var task = Record(stand, "PatientTasks", "Id", "5a7c0000-0000-4000-8000-000000000002");
                Assert.True((bool)task["IsComplete"]);
                Assert.Equal("Partially effective", (string)task["CompletedResults"]);
                // CompletedBy is the name of the nurse who logged in, not text typed on the page.
                Assert.Equal("Nina Hart", (string)task["CompletedBy"]);
            }
        }

        [Fact]
        public void APrnFollowUpShownAgainListsEachResultOnce()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Residents", "row Alvarez", "tap Tasks", "row PRN follow-up");
                // An error from the phone's own code shows over the task; closing it shows the task again.
                stand.Phone.Ui.Invoke(() => MessagingCenter.Send(new DefaultMessagingCenterSender(), "InternalException", new CSException("Phone", new Exception("No network"))));
                stand.Phone.Settle();

                var screen = stand.Run("show", "tap Dismiss");

                // The trailing newline after Other fails the match if the choices were added a
                // second time when the task reappeared.
                Assert.Contains("choices: Effective | Partially effective | Not effective | Other" + Environment.NewLine, screen);
            }
        }

        [Fact]
        public void AResidentsChartNotesListAndOpen()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Residents", "row Alvarez", "tap Chart Notes");
                Assert.Contains("Ate all of breakfast.", screen);

                screen = stand.Run("row breakfast");

                Assert.IsType<ChartNotePage>(stand.Phone.VisibleLeaf());
                Assert.Contains("Alan Price", screen);
            }
        }

        [Fact]
        public void AChartNoteIsAddedWithItsCategoryAndTimeOnlyWithText()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Residents", "row Alvarez", "tap Chart Notes", "tap Add Note");
                // Saving with empty note text shows this validation message, and nothing is saved.
                Assert.Contains("Note field is required.", stand.Run("tap Save"));

                // A late time on an earlier day is kept, not clamped to the time of day now.
                var day = DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd");
                // Example: the day is two days back at 23:50, and the server must store that day
                // with T23:50:00.
                var screen = stand.Run("answer OK", "pick p1 Social", "type e1 Enjoyed the music program.", "date d1 " + day, "time h1 23:50", "tap Save");

                Assert.Contains("Enjoyed the music program.", screen);
                // Single also proves the save created exactly one note with this text.
                var note = stand.State.Records("ChartNotes").Single(n => (string)n["Note"] == "Enjoyed the music program.");
                Assert.Equal("Social", (string)note["CategoryTitle"]);
                Assert.Equal(day + "T23:50:00", (string)note["EventDateTime"]);
                Assert.Equal(Alvarez, (string)note["PatientGUID"]);
                Assert.Equal("Nina Hart", (string)note["ContactName"]);
            }
        }

        [Fact]
        public void AChartNoteRefusedByTheServerKeepsItsCategoriesAndSavesAgain()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Residents", "row Alvarez", "tap Chart Notes", "tap Add Note", "pick p1 Social", "type e1 Sang at the piano.");
                // Removed meanwhile, so the server refuses the note and its error shows.
                stand.State.Find("ChartNoteCategories", "Title", "Social").Remove();

                var screen = stand.Run("tap Save", "tap Dismiss");
                // After the error, the picker still lists every category once.
                Assert.Contains("choices: Behavior | Dietary | Nursing | Social" + Environment.NewLine, screen);

                stand.Run("pick p1 Nursing", "tap Save");
                // Single shows that the failed first save left no record, and the retry stored the
                // new category.
                Assert.Equal("Nursing", (string)stand.State.Records("ChartNotes").Single(n => (string)n["Note"] == "Sang at the piano.")["CategoryTitle"]);
            }
        }

        [Fact]
        public void AnEditedChartNoteShowsItsChangeInTheList()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Residents", "row Alvarez", "tap Chart Notes", "row breakfast", "tap Edit");

                var screen = stand.Run("type e1 Ate half of breakfast.", "tap Save");

                Assert.IsType<ChartNotesPage>(stand.Phone.VisibleLeaf());
                Assert.Contains("Ate half of breakfast.", screen);
                // Editing marks the server record as modified, along with the changed text shown
                // in the list.
                Assert.True((bool)Record(stand, "ChartNotes", "Id", "c4a7e000-0000-4000-8000-000000000002")["IsModified"]);
            }
        }

        [Fact]
        public void AUsersPasswordIsResetAndThatUserLogsInWithIt()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Users", "row Price");
                Assert.Contains("Role:  Aide", screen);
                stand.Run("tap Reset Password");
                // Saving with no new password shows this alert before any change is made.
                Assert.Contains(AlertResources.No_New_password, stand.Run("tap Save"));

                stand.Run("answer OK", "type e1 NewAide2026", "tap Save");
                // A successful save keeps the user's detail page open.
                Assert.IsType<FacilityUserDetailPage>(stand.Phone.VisibleLeaf());

                stand.Run("menu", "tap Logout");
                // Logging in as the aide with the new password reaches the main page, which shows
                // the reset took effect on the server.
                stand.Login("aide", "NewAide2026");
                Assert.IsType<CSMasterDetailPage>(stand.Phone.App.MainPage);
            }
        }
    }
}
