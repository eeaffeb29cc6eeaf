/*
 * Tests the process-wide UserNotificationService, both through NotificationHelper and through
 * direct PostNotification calls. The collection definition turns off parallel runs, and the
 * constructor calls Reset because xUnit creates a new instance for every test, so each test starts
 * from a reset service. The tests cover facility ids, message formatting, merging of equal
 * entries, acknowledgement, and rollover once the list passes a threshold.
 */
using System.Linq;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using Xunit;

namespace Program.Tests
{
    [CollectionDefinition(nameof(ErrorHandlingNotificationsTests), DisableParallelization = true)]
    public class ErrorHandlingNotificationsTestsCollection
    {
    }

    /// <summary>
    /// The notification list is one static list for the whole process, so these tests run alone.
    /// </summary>
    [Collection(nameof(ErrorHandlingNotificationsTests))]
    public class ErrorHandlingNotificationsTests
    {
        public ErrorHandlingNotificationsTests()
        {
            UserNotificationService.Reset();
        }

        [Fact]
        public void NotificationHelper_PostsUnderItsFacilityAndMergesOnlyRepeatingErrors()
        {
            var helper = new NotificationHelper("Dataset Tests");
            // Plain Error posts every call as its own entry, so these two give entries 0 and 1.
            helper.Error(4011, "a.tif");
            helper.Error(4011, "a.tif");
            // RepeatingError merges into the earlier equal entry, so these two give one entry with
            // Count 2; with the final Post the list holds four.
            helper.RepeatingError(1503, "camera lost");
            helper.RepeatingError(1503, "camera lost");
            helper.Post(4201, NotificationSeverity.Info);

            var list = UserNotificationService.Notifications;
            Assert.Equal(4, list.Count);
            // The facility id follows from the facility name: the same name gives the same id, a
            // different name a different one.
            Assert.Equal(helper.FacilityId, new NotificationHelper("Dataset Tests").FacilityId);
            Assert.NotEqual(helper.FacilityId, new NotificationHelper("Other Tests").FacilityId);
            Assert.All(list, n => Assert.Equal(helper.FacilityId, n.FacilityId));
            Assert.Equal("Dataset Tests 4011: a.tif", list[0].FormattedMessage);
            Assert.Equal(NotificationSeverity.Error, list[0].Severity);
            Assert.Equal(2, list[2].Count);
            Assert.Equal("Dataset Tests 1503: camera lost (2)", list[2].FormattedMessageWithCount);
            Assert.Equal(4201, list[3].MessageId);
            Assert.Equal("Dataset Tests 4201", list[3].FormattedMessage);
        }

        [Fact]
        public void PostNotification_MovesAnEqualEntryToTheEndWithACountAndAcknowledgeRemovesIt()
        {
            UserNotificationService.PostNotification(7, 100, 5, NotificationSeverity.Warning, "x");
            UserNotificationService.PostNotification(7, 101, 5, NotificationSeverity.Warning);
            // Same ids and severity as the first post: that entry moves to the end, its Count
            // becomes 2 and its parameters become "y".
            UserNotificationService.PostNotification(7, 100, 5, NotificationSeverity.Warning, "y");
            // A different severity makes a separate entry with Count 1, even with the same message
            // id.
            UserNotificationService.PostNotification(7, 100, 5, NotificationSeverity.Error, "z");

            var list = UserNotificationService.Notifications;
            Assert.Equal(new[] { 101, 100, 100 }, list.Select(n => n.MessageId));
            Assert.Equal(2, list[1].Count);
            Assert.Equal(new[] { "y" }, list[1].Parameters);
            Assert.Equal(1, list[2].Count);

            var acknowledged = list[0];
            // Acknowledging marks the entry and removes it from the list, leaving two.
            UserNotificationService.Acknowledge(acknowledged);
            Assert.True(acknowledged.IsAcknowledged);
            Assert.Equal(2, list.Count);
        }

        [Fact]
        public void Rollover_DropsTheOldestInfoEntriesAndCountsThemInOneWarning()
        {
            // With a threshold of 3, the Info and Debug posts 1, 2 and 4 end up dropped and
            // counted in one Warning with id 1000 placed first, while the Warning 3 and the newest
            // Info 5 stay.
            UserNotificationService.RolloverThreshold = 3;
            UserNotificationService.PostNotification(7, 1, 1, NotificationSeverity.Info);
            UserNotificationService.PostNotification(7, 2, 2, NotificationSeverity.Debug);
            UserNotificationService.PostNotification(7, 3, 3, NotificationSeverity.Warning);
            UserNotificationService.PostNotification(7, 4, 4, NotificationSeverity.Info);
            UserNotificationService.PostNotification(7, 5, 5, NotificationSeverity.Info);

            var list = UserNotificationService.Notifications;
            Assert.Equal(new[] { 1000, 3, 5 }, list.Select(n => n.MessageId));
            Assert.Equal(3, list[0].Count);
            Assert.Equal(NotificationSeverity.Warning, list[0].Severity);
            Assert.Equal("1000 (3)", list[0].FormattedMessageWithCount);

            // Zero is not accepted, and the threshold stays 3.
            UserNotificationService.RolloverThreshold = 0;
            Assert.Equal(3, UserNotificationService.RolloverThreshold);
            // Lowering the threshold applies at once: entry 5 is dropped and the summary's Count
            // rises from 3 to 4.
            UserNotificationService.RolloverThreshold = 2;
            Assert.Equal(new[] { 1000, 3 }, list.Select(n => n.MessageId));
            Assert.Equal(4, list[0].Count);
        }
    }
}
