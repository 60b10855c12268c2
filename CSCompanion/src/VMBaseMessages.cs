/*
 * Turns a paged set of messages into view-model rows for a message list, newest first, and keeps
 * the no-data flag and refresh state in step. PrepareMessagesForDisplay stores the page model,
 * then either hands its current page to LoadMessages or, with no current page, ends the refresh
 * and shows the no-data state. LoadMessages, which subclasses may override, builds a fresh
 * Messages list on each call, so earlier rows are replaced rather than merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSCore;

namespace CSCompanion
{
    public class VMBaseMessages : VMPageModel<Message>
    {
        private const String _LIST = "List";
        private const String _DETAIL = "Detail";

        protected IList<VMBaseMessage> _messages;
        protected bool _displayNoDataFound;

        public VMBaseMessages() : base()
        {
        }

        public IList<VMBaseMessage> Messages
        {
            get { return _messages; }
            set { SetProperty(ref _messages, value, nameof(Messages)); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value, nameof(DisplayNoDataFound)); }
        }

        //*****************************************************
        //** Public Methods
        //*****************************************************
        public void PrepareMessagesForDisplay(CSPagedModel<Message> pageModel)
        {
            // Stored before the check, so the latest page model is kept even when it carries no
            // current page.
            PageModel = pageModel;

            if (PageModel.CurentPage != null)
            {
                LoadMessages(PageModel.CurentPage.ToList());
            }
            else
            {
                IsRefreshing = false;
                DisplayNoDataFound = true;
            }
        }

        public virtual void LoadMessages(List<Message> messages)
        {
            List < VMBaseMessage> vmMessages = new List<VMBaseMessage>();
            if (messages.Count() > 0)
            {
                // Sorted newest first by DateSent; an empty input skips the loop and leaves
                // Messages as an empty list.
                var orderedMessages = messages.OrderByDescending(m => m.DateSent);

                foreach (var m in orderedMessages)
                {
                    vmMessages.Add(new VMBaseMessage(m));
                }
            }
            Messages = vmMessages;

            // DisplayNoDataFound is true exactly when no messages are left to show.
            if (Messages != null && Messages.Count > 0)
            {
                //messages are available
                DisplayNoDataFound = false;
            }
            else
            {
                //no messages are available
                DisplayNoDataFound = true;
            }
            // Refreshing ends on every path, and the button widgets are notified last, after
            // Messages and the flag are set.
            IsRefreshing = false;
            NotifyButtonWidgetsProperty();
        }
    }
}
