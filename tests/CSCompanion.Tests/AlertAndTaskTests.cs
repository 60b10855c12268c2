/*
 * Drives the alert and facility-task screens with text commands sent to a Stand, then checks both
 * the screen text and the records held in the server state, found by Id through Record. Each UI
 * test opens its own Stand in a using block: logged in for all but the push-while-logged-out test.
 * The push tests send a JSON payload naming an EntityType and EntityId, and check which page stays
 * visible once the item has been handled. The last three tests skip the UI and call
 * VMTaskComment.ValidData through Validate. The loopback collection keeps these tests from running
 * in parallel with the rest of that collection, AppShellTests included.
 */
using System.Linq;
using CSCore;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// Alerts, facility tasks and the push notifications that open them, on the stand-in phone and
    /// server; and the rules a task's recorded data must meet.
    /// </summary>
    [Collection("loopback")]
    public class AlertAndTaskTests
    {
        const string Nurse = "5b7f9e10-2222-4c1d-8e2f-000000000101";

        /// <summary>
        /// Reads the record from the server's own lists rather than through the app, so assertions
        /// see what the routes stored.
        /// </summary>
        static JObject Record(Stand stand, string list, string id) => stand.State.Find(list, "Id", id);

        [Fact]
        public void TheAlertsListPagesThroughTheOpenAlerts()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // The alert list route returns only unacknowledged alerts, newest
                // LastUpdatedDateTime first. The test expects the concentrator alert on page 1
                // with buttons b1 and b2 for the pages.
                var screen = stand.Run("open Alerts");
                Assert.Contains("Oxygen concentrator service", screen);
                Assert.Contains("[b1] 1  [b2] 2", screen);

                // Tapping page 2 replaces the rows instead of adding to them, so the page 1 alert
                // must be gone.
                screen = stand.Run("tap 2");
                Assert.Contains("fever of 101.2 F", screen);
                Assert.DoesNotContain("Oxygen concentrator service", screen);
            }
        }

        [Fact]
        public void AcknowledgingAnAlertRecordsWhoAndLeavesTheList()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Alerts", "row Oxygen concentrator");

                var screen = stand.Run("tap Acknowledge");

                // The acknowledge route sets Acknowledged, and the list route filters on it, so
                // the row disappears after one tap. AcknowledgedByUserName is the logged-in user's
                // full name.
                Assert.DoesNotContain("Oxygen concentrator", screen);
                var alert = Record(stand, "UserNotifications", "0a1e0000-0000-4000-8000-000000000007");
                Assert.True((bool)alert["Acknowledged"]);
                Assert.Equal("Nina Hart", (string)alert["AcknowledgedByUserName"]);
            }
        }

        [Fact]
        public void AnAlertAcknowledgedWithACommentKeepsTheComment()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // e1 is the tag the screen gives the comment entry. The acknowledge route copies
                // the body's Comment into AcknowledgeComment.
                stand.Run("open Alerts", "row Blood sugar", "tap Acknowledge with Comment", "type e1 Called the doctor.");

                stand.Run("tap Save");

                Assert.Equal("Called the doctor.", (string)Record(stand, "UserNotifications", "0a1e0000-0000-4000-8000-000000000006")["AcknowledgeComment"]);
                // After Save the comment form is closed and the alert list is the visible leaf
                // again.
                Assert.IsType<UserNotificationsPage>(stand.Phone.VisibleLeaf());
            }
        }

        [Fact]
        public void TaskFoldersListMyTasksAndAllTasks()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // The test expects Linen stock only under All Tasks, so My Tasks must be narrower
                // than the full open list.
                var screen = stand.Run("open Facility Tasks", "row My Tasks");
                Assert.Contains("Refrigerator temperature", screen);
                Assert.DoesNotContain("Linen stock", screen);

                screen = stand.Run("back", "row All Tasks");
                Assert.Contains("Linen stock", screen);
                Assert.Contains("Water heater log", screen);
            }
        }

        [Fact]
        public void ATaskIsAssignedToAnotherUser()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // The Diaz row picks the assignee. The assign route accepts only an AssignedToId
                // that matches a facility user's ContactId, and answers a model-state error
                // otherwise.
                stand.Run("open Facility Tasks", "row All Tasks", "row Linen stock", "tap Assign", "row Diaz");

                var screen = stand.Run("tap Save");

                // Single throws unless exactly one screen line mentions the task, and that line
                // must end with the assignee's full name.
                Assert.EndsWith("Nora Diaz", screen.Split('\n').Single(l => l.Contains("Linen stock")));
                Assert.Equal("5b7f9e10-2222-4c1d-8e2f-000000000103", (string)Record(stand, "OrganizationTasks", "07a5c000-0000-4000-8000-000000000004")["AssignedUserId"]);
            }
        }

        [Fact]
        public void CompletingATaskChecksItsDataThenClosesIt()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Facility Tasks", "row My Tasks", "row Refrigerator temperature", "tap Complete");

                // Each failed Save raises an alert that is answered with OK before the next input.
                // The test expects abc to fail parsing, 50 to fall outside the task's range and 40
                // to pass.
                Assert.Contains(AlertResources.Task_Not_Number, stand.Run("type Value abc", "tap Save"));
                Assert.Contains(AlertResources.Task_Number_Not_In_Range, stand.Run("answer OK", "type Value 50", "tap Save"));
                var screen = stand.Run("answer OK", "type Value 40", "type text Checked twice", "tap Save");

                // A closed task drops off the list because the task list route returns only tasks
                // whose IsClosed is false.
                Assert.DoesNotContain("Refrigerator temperature", screen);
                var task = Record(stand, "OrganizationTasks", "07a5c000-0000-4000-8000-000000000001");
                Assert.True((bool)task["IsClosed"] && (bool)task["IsCompleted"]);
                // Data is stored as the typed text, so it reads back as the string 40 and not as a
                // number.
                Assert.Equal("40", (string)task["Data"]);
                Assert.Equal("Checked twice", (string)task["Note"]);
            }
        }

        [Fact]
        public void ATaskClosedAsNotCompletedRecordsTheException()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Facility Tasks", "row All Tasks", "row Emergency kit", "tap Not Complete");
                // The app refuses the empty save with Task_Needs_Exception. The close route would
                // also reject a not-completed close with a blank Exception.
                Assert.Contains(AlertResources.Task_Needs_Exception, stand.Run("tap Save"));

                stand.Run("answer OK", "type text Kit was missing", "tap Save");

                var task = Record(stand, "OrganizationTasks", "07a5c000-0000-4000-8000-000000000005");
                Assert.True((bool)task["IsClosed"]);
                Assert.False((bool)task["IsCompleted"]);
                Assert.Equal("Kit was missing", (string)task["Exception"]);
            }
        }

        [Fact]
        public void APushOpensItsItemAloneAndActingOnItReturnsToTheMenuPage()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                // The carts page is opened first, so each pushed item can be shown to return there
                // after it is handled.
                stand.Run("open Select Cart");

                var screen = stand.Run("push {\"EntityType\":\"Message\",\"EntityId\":\"7e1d0c00-0000-4000-8000-000000000002\"}");
                Assert.Contains("Room 12 call light", screen);
                stand.Run("tap Mark as Read");
                Assert.IsType<CartsPage>(stand.Phone.VisibleLeaf());

                screen = stand.Run("push {\"EntityType\":\"Task\",\"EntityId\":\"07a5c000-0000-4000-8000-000000000003\"}");
                Assert.Contains("Hallway lighting", screen);
                // Saving with no data succeeds, so this task must not require a result. The close
                // route rejects blank Data only when IsResultRequired is true.
                stand.Run("tap Complete", "tap Save");
                Assert.True((bool)Record(stand, "OrganizationTasks", "07a5c000-0000-4000-8000-000000000003")["IsClosed"]);
                Assert.IsType<CartsPage>(stand.Phone.VisibleLeaf());

                screen = stand.Run("push {\"EntityType\":\"Notification\",\"EntityId\":\"0a1e0000-0000-4000-8000-000000000003\"}");
                Assert.Contains("Fall risk", screen);
                stand.Run("tap Acknowledge");
                Assert.True((bool)Record(stand, "UserNotifications", "0a1e0000-0000-4000-8000-000000000003")["Acknowledged"]);
                Assert.IsType<CartsPage>(stand.Phone.VisibleLeaf());
            }
        }

        [Fact]
        public void APushWhileLoggedOutOpensAfterLogin()
        {
            using (var stand = Stand.Start())
            {
                // A push received before login leaves the login page in front. The test expects
                // the item to open once login succeeds, in place of the menu.
                stand.Run("push {\"EntityType\":\"Message\",\"EntityId\":\"7e1d0c00-0000-4000-8000-000000000001\"}");
                Assert.IsType<LoginPage>(stand.Phone.VisibleLeaf());

                var screen = stand.Login("nurse", "Passw0rd1");

                Assert.Contains("Staff meeting moved", screen);
                Assert.IsType<DetailMessagePage>(stand.Phone.VisibleLeaf());
            }
        }

        /// <summary>
        /// Holds the two members read by reflection from ValidData's answer, so the assertions can
        /// use typed fields.
        /// </summary>
        sealed class Validation
        {
            public bool dataValid;
            public string exceptionMessage;
        }

        /// <summary>
        /// The page reads ValidData's answer dynamically from inside the app; a test reads its
        /// members by reflection.
        /// </summary>
        static Validation Validate(string valueType, bool required, string data)
        {
            // A task carrying only the value type and the required flag is all the validation
            // reads here. Data is then set as if the user had typed it.
            var comment = new VMTaskComment(new OrganizationTask { DataToRecordValueType = valueType, IsResultRequired = required });
            comment.Data = data;
            // The answer's type is not known at compile time, so its properties are looked up by
            // name. If a name is absent, GetProperty returns null and the GetValue call throws,
            // which fails the test.
            object answer = comment.ValidData();
            return new Validation
            {
                dataValid = (bool)answer.GetType().GetProperty("dataValid").GetValue(answer),
                exceptionMessage = (string)answer.GetType().GetProperty("exceptionMessage").GetValue(answer)
            };
        }

        [Fact]
        public void TaskDataMustMeetTheTasksValueType()
        {
            // With no value type, a required result fails even when data is given. A
            // whitespace-only Text is treated as missing data when a result is required.
            Assert.Equal(AlertResources.Task_Result_Required_No_Type, Validate("", true, "x").exceptionMessage);
            Assert.True(Validate("", false, null).dataValid);
            Assert.Equal(AlertResources.Task_Needs_Data, Validate("Text", true, " ").exceptionMessage);
            Assert.True(Validate("Text", false, null).dataValid);
        }

        [Fact]
        public void ANumberMustParseAndLieWithinTheBoundsThatAreSet()
        {
            // Number;1;10 carries bounds after semicolons, and they are inclusive: 10 passes while
            // 0 and 11 fail. A bare Number sets no bounds, so -500 passes.
            Assert.Equal(AlertResources.Task_Not_Number, Validate("Number;1;10", false, "ten").exceptionMessage);
            Assert.Equal(AlertResources.Task_Number_Not_In_Range, Validate("Number;1;10", false, "11").exceptionMessage);
            Assert.Equal(AlertResources.Task_Number_Not_In_Range, Validate("Number;1;10", false, "0").exceptionMessage);
            Assert.True(Validate("Number;1;10", true, "10").dataValid);
            Assert.True(Validate("Number", true, "-500").dataValid);
        }

        [Fact]
        public void AListNeedsItsValuesAndOneOfThem()
        {
            // A List with no values fails before the data is looked at. A value not among Low and
            // High is reported as missing data, and YesNo accepts No without listing its values.
            Assert.Equal(AlertResources.Task_ValidValues_NotProvided, Validate("List", false, null).exceptionMessage);
            Assert.Equal(AlertResources.Task_Needs_Data, Validate("List;Low;High", false, "Medium").exceptionMessage);
            Assert.True(Validate("List;Low;High", true, "High").dataValid);
            Assert.True(Validate("YesNo", true, "No").dataValid);
        }
    }
}
