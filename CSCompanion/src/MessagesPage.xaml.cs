/*
 * Shows one topic's messages page by page. The title passed in is both the display prefix and the
 * MessagingCenter topic for the first load. On appearing, the page subscribes to MessageManager's
 * paged results and requests the first page. Results are applied on the main thread, and the
 * paging panel is rebuilt when a current page is present. Page and pageset buttons go through
 * PagingContentBase, which sends on a fixed topic. The subscription is dropped on disappearing.
 */
using System;
using TeltaLor.Client.Enumerations.Pagination;
using CSCore;
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class MessagesPage : PagingContentBase<Message>
    {
        VMBaseMessages _vmMessages;
        string _pubsubTopic;

        public MessagesPage(string title, bool showAddbutton)
        {
            Initialize(title, showAddbutton);
        }

        public MessagesPage(string title)
        {
            // Same as the two-argument form with showAddButton false, so no add button is shown.
            Initialize(title);
        }

        private void Initialize(string title, bool showAddButton = false)
        {
            // For example, a title of "Sent" gives the heading "Sent Messages" and the request
            // topic "Sent".
            Title = title + " Messages";
            _pubsubTopic = title;
            _vmMessages = new VMBaseMessages();
            _vmMessages.ShowAddButton = showAddButton;
            InitializeComponent();
            BindingContext = _vmMessages;
            // Runs after InitializeComponent because it hands the XAML-created pagingPanel to the
            // view model.
            SetupPaging();

            listViewMessages.ItemTapped += (sender, e) =>
            {
                var page = new DetailMessagePage((VMBaseMessage)e.Item, true);
                Navigation.PushAsync(page);
            };

            // Pull-to-refresh uses the same initial-page request as appearing.
            listViewMessages.RefreshCommand = new Command(Refresh);
        }

        protected void SetupPaging()
        {
            // PageViewModel and RequestTopic are what the base class's OnPage and pageset handlers
            // read, so they must be set before any paging button is used.
            PageViewModel = _vmMessages;
            _vmMessages.PagePanel = pagingPanel;
            _vmMessages.OnPageEventHandler = new EventHandler(OnPage);
            _vmMessages.OnNextPagesetEventHandler = new EventHandler(OnNextPageset);
            _vmMessages.OnPrevPagesetEventHandler = new EventHandler(OnPrevPageset);
            // Initial loads go out on the title topic, while numbered and pageset requests go out
            // on this fixed topic.
            RequestTopic = "RequestSpecificPagedMessages";
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MessageManager, CSPagedModel<Message>>(this, "SuccessfulMessagesResult");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            addButton.IsEnabled = true;
            SubscribeToMessageResult();
            Refresh();
        }

        private void Refresh()
        {
            _vmMessages.IsRefreshing = true;
            // The Initial relationship asks for the first or current page without following a
            // paging link.
            MessagingCenter.Send(new PageModelSender(PagingRelationship.Initial), _pubsubTopic);
        }

        protected void OnAdd(object sender, EventArgs e)
        {
            // The button stays disabled until the next OnAppearing, which prevents a double tap
            // from opening two compose pages.
            addButton.IsEnabled = false;

            Message message = new Message();
            // The new message is marked as a New action before it goes to the compose page.
            message.Action = (int)MessageAction.New;
            this.Navigation.PushAsync(new ComposeMessagePage(message));
        }

        #region MessageCenter setup
        private void SubscribeToMessageResult()
        {
            MessagingCenter.Subscribe<MessageManager, CSPagedModel<Message>>(this, "SuccessfulMessagesResult", (sender, pageModel) =>
            {
                // Arrives on the manager's thread; the bound list and panel change on the main
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _vmMessages.PrepareMessagesForDisplay(pageModel);

                    // PrepareMessagesForDisplay receives the model even when it is null; the panel
                    // is rebuilt only when there is a current page to show.
                    if (pageModel != null && pageModel.CurentPage != null)
                    {
                        _vmMessages.SetupPagelPanel();
                    }
                });
            });
        }
        #endregion
    }
}
