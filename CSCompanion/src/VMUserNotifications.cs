/*
 * Turns one page of a paged alert result into detail view models. It hands the paged model to the
 * VMPageModel base so that the page buttons can be refreshed from it.
 */
using System.Collections.Generic;
using System.Linq;
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// One page of alerts and its page buttons.
    /// </summary>
    public class VMUserNotifications : VMPageModel<UserNotification>
    {
        IList<VMUserNotificationDetail> _userNotifications;
        bool _displayNoDataFound;

        public IList<VMUserNotificationDetail> UserNotifications
        {
            get { return _userNotifications; }
            set { SetProperty(ref _userNotifications, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public void PrepareUserNotifications(CSPagedModel<UserNotification> pageModel)
        {
            PageModel = pageModel;
            // A null page model or a null current page gives an empty list, which sets
            // DisplayNoDataFound. PageModel is still assigned even when it is null.
            var notifications = pageModel?.CurentPage;

            UserNotifications = notifications == null
                ? new List<VMUserNotificationDetail>()
                : notifications.Select(n => new VMUserNotificationDetail(n)).ToList();
            DisplayNoDataFound = UserNotifications.Count == 0;
            IsRefreshing = false;
            // Called last, after PageModel, the list and the flags are all set.
            NotifyButtonWidgetsProperty();
        }
    }
}
