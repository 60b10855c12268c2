/*
 * Numbers the menu entries. Explicit values at 0 and 6 fix the rest.
 */
namespace CSCore
{
    public enum CSMenuItemId
    {
       SelectCart = 0,
       Messages,
       FacilityTasks,
       Notifications,
       Users,
       /// <summary>
       /// Jumps to 6 and leaves 5 unnamed. Messages through Users are 1 to 4, ResidentTasks is 7
       /// and Incidents is 8.
       /// </summary>
       Residents = 6,
       ResidentTasks,
       Incidents


   }
}
