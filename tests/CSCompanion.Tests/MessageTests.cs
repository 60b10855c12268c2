/*
 * Drives the message screens through Stand commands and checks both the screen text and the
 * Messages records in stand.State. In those records each copy of a message has an Owner contact id
 * and a Folder name. Mailbox selects one owner's folder. The tests cover the folder lists, the
 * page buttons, marking messages read and the menu's unread count, the folder remembered between
 * visits, and composing, replying and forwarding.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CSCompanion.Tests
{
    /// <summary>
    /// Messages on the stand-in phone and server: folders, pages, reading, composing and replying.
    /// </summary>
    [Collection("loopback")]
    public class MessageTests
    {
        /// <summary>
        /// Contact id of the user StartLoggedIn signs in as, used as the Owner of that user's
        /// messages.
        /// </summary>
        const string Nurse = "5b7f9e10-2222-4c1d-8e2f-000000000101";

        static JObject[] Mailbox(Stand stand, string contactId, string folder) =>
            stand.State.Records("Messages").Where(m => (string)m["Owner"] == contactId && (string)m["Folder"] == folder).ToArray();

        [Fact]
        public void EachFolderListsItsMessages()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Messages");
                Assert.Contains("Unread", screen);

                screen = stand.Run("row Unread");
                Assert.Contains("Shift swap", screen);
                // Message rows are the lines starting with "  [r", so the first Unread page holds
                // five messages.
                Assert.Equal(5, screen.Split('\n').Count(l => l.StartsWith("  [r")));

                screen = stand.Run("back", "row Read");
                Assert.Contains("Pharmacy delivery", screen);
                screen = stand.Run("back", "row Sent");
                Assert.Contains("Night shift notes", screen);
            }
        }

        [Fact]
        public void PageButtonsAndPageSetsMoveThroughTheUnreadMessages()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Messages", "row Unread");
                // Page buttons come in sets of four, followed by ">" when more pages lie beyond
                // the set.
                Assert.Contains("[b1] 1  [b2] 2  [b3] 3  [b4] 4  [b5] >", screen);

                screen = stand.Run("tap 2");
                Assert.Contains("Room 12 call light", screen);

                screen = stand.Run("tap >");
                Assert.Contains("Fire drill", screen);
                // The next set starts with "<" and holds only page 5.
                Assert.Contains("[b1] <  [b2] 5", screen);

                screen = stand.Run("tap <");
                Assert.Contains("Shift swap", screen);

                // Back on the last set, the messages drop to three pages while one is read.
                stand.Run("tap >", "row r1");
                // The test changes Folder on the records Mailbox returns and expects the list to
                // recount its pages on return.
                foreach (var message in Mailbox(stand, Nurse, "Unread").Take(8))
                    message["Folder"] = "Read";
                screen = stand.Run("back");
                // The newline right after page 3 shows that no ">" follows: the set is rebuilt
                // from the smaller count instead of staying on the old second set.
                Assert.Contains("[b1] 1  [b2] 2  [b3] 3" + System.Environment.NewLine, screen);
            }
        }

        [Fact]
        public void MarkingAMessageReadMovesItToRead()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Messages", "row Unread", "row Shift swap");

                var screen = stand.Run("tap Mark as Read");

                Assert.DoesNotContain("Shift swap", screen);
                Assert.Contains(Mailbox(stand, Nurse, "Read"), m => (string)m["Subject"] == "Shift swap");
                // The menu shows the unread count after the Messages entry, one fewer once this
                // message is read.
                Assert.Contains("Messages | 22", stand.Run("menu"));
            }
        }

        [Fact]
        public void ReadingTheLastUnreadMessageClearsTheMenuCount()
        {
            using (var stand = Stand.Start())
            {
                // For this account the marked message is the last unread one, and with none left
                // the menu entry carries no count, so its line ends right after Messages.
                stand.Login("aide", "Passw0rd2");
                stand.Run("open Messages", "row Unread", "row Uniforms", "tap Mark as Read");

                var screen = stand.Run("menu");

                Assert.Contains("| Messages" + System.Environment.NewLine, screen);
            }
        }

        [Fact]
        public void TheRememberedFolderOpensOnTheNextVisit()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Messages", "row Unread", "open Alerts", "open Messages");
                // Reopening Messages returns to the folder opened last, with the folder list
                // beneath it for back; Facility Tasks keeps its own remembered folder the same
                // way.
                Assert.IsType<UnreadMessagesPage>(stand.Phone.VisibleLeaf());
                stand.Run("back");
                Assert.IsType<MessageFoldersPage>(stand.Phone.VisibleLeaf());

                stand.Run("open Facility Tasks", "row All Tasks", "open Alerts", "open Facility Tasks");
                Assert.IsType<TasksPage>(stand.Phone.VisibleLeaf());
                stand.Run("back");
                Assert.IsType<TaskFoldersPage>(stand.Phone.VisibleLeaf());
            }
        }

        [Fact]
        public void ANewMessageReachesEachRecipientAndTheSentFolder()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                stand.Run("open Messages", "row Unread", "tap New Message");
                var screen = stand.Run("tap Send");
                // Sending with no recipient, subject or body shows the invalid-parameters alert.
                Assert.Contains(AlertResources.Message_Parameters_Invalid, screen);

                // Recipients are picked in the To list and only take effect on Apply.
                stand.Run("answer OK", "tap To", "row Brooks", "row Green", "tap Apply",
                    "type Subject Rounds", "type Message Please join rounds at 9.", "tap Send");

                foreach (var recipient in new[] { "5b7f9e10-2222-4c1d-8e2f-000000000105", "5b7f9e10-2222-4c1d-8e2f-000000000104" })
                {
                    var received = Mailbox(stand, recipient, "Unread").Single(m => (string)m["Subject"] == "Rounds");
                    // Each recipient gets its own Unread copy showing the sender's display name,
                    // and the sender keeps a copy in Sent.
                    Assert.Equal("Nina Hart", (string)received["From"]);
                }
                Assert.Contains(Mailbox(stand, Nurse, "Sent"), m => (string)m["Subject"] == "Rounds");
            }
        }

        [Fact]
        public void ReplyReplyAllAndForwardArePrefilled()
        {
            using (var stand = Stand.StartLoggedIn())
            {
                var screen = stand.Run("open Messages", "row Unread", "row Fall in dining room");
                Assert.DoesNotContain("Reply All", screen);

                screen = stand.Run("tap Reply");
                Assert.Contains("Brooks,Tom", screen);
                // Reply fills To with the sender in "surname,given" form and prefixes the subject
                // with "RE: "; the quotes show the subject keeps a trailing space.
                Assert.Contains("Subject: \"RE: Fall in dining room \"", screen);
                Assert.Contains("--- Tom Brooks wrote on", screen);

                screen = stand.Run("back", "tap Forward");
                // Forward uses the "FWD: " prefix on the same subject.
                Assert.Contains("Subject: \"FWD: Fall in dining room \"", screen);

                screen = stand.Run("back", "back", "row Holiday schedule", "tap Reply All");
                // Reply All lists the recipients separated by ";".
                Assert.Contains("Green,Maria;", screen);
                stand.Run("tap Send");
                // Both addressees receive the reply, with the subject's trailing space kept.
                foreach (var recipient in new[] { "5b7f9e10-2222-4c1d-8e2f-000000000104", "5b7f9e10-2222-4c1d-8e2f-000000000105" })
                    Assert.Contains(Mailbox(stand, recipient, "Unread"), m => (string)m["Subject"] == "RE: Holiday schedule ");
            }
        }
    }
}
