/*
 * Integer counts per item kind: messages, notifications, tasks, residents, patient tasks and
 * facility users, each starting at 0.
 */
namespace CSCore
{
    public class UserItemCounts: ModelBase
    {
        public UserItemCounts()
        {
        }

        public int Messages {get;set;}

        public int Notifications { get; set; }

        public int Tasks { get; set; }

        public int Residents { get; set; }

        public int PatientTasks { get; set; }

        public int FacilityUsers { get; set; }
    }
}
