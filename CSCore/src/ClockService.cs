/*
 * Holds a per-user clock that exists only after a "UserInfoReceived" message arrives from
 * SecurityManager. The constructor subscribes to the messaging center. Each such message copies
 * the clock offset, time zone and locale fields into a new UserInfoModel and replaces the
 * UserClockService. Clock therefore returns null until the first message and reflects the latest
 * one after that.
 */
using System;
using Xamarin.Forms;
using TeltaLor.Clock;
using TeltaLor.Client.Models;
using QuickMar.Security;

namespace CSCore
{
    public class ClockService
    {
        private UserClockService _userClock;

        public ClockService()
        {
            _userClock = null;
            InitializeMessageCenterSubscriptions();
        }

        public UserClockService Clock
        {
            get
            {
                return _userClock;
            }
        }

        void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<SecurityManager, TeltaLor.Client.Models.UserInfo>(this, "UserInfoReceived", (sender, sourceUserInfo) =>
            {
                TeltaLor.Clock.UserInfoModel uim = new UserInfoModel();
                uim.ClockOffsetDate = sourceUserInfo.ClockOffsetDate;
                uim.ClockOffsetTime = sourceUserInfo.ClockOffsetTime;
                uim.ClockOffsetPeriod = sourceUserInfo.ClockOffsetPeriod;
                uim.TimezoneCode = sourceUserInfo.TimezoneCode;
                uim.Locale = sourceUserInfo.Locale;

                _userClock = new UserClockService(uim);
            });
        }

    }
}
