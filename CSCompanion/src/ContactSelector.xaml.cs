using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using TeltaLor.Contacts.Models.Domain;
using System.Collections.Generic;
using TeltaLor.Contacts.Models.ViewModels;
using System.Linq;
using CSCompanion.Extensions;

namespace CSCompanion
{
    /// <summary>
    /// Contact Selector
    /// 
    /// Page to help select contacts. Enables if one or multiple are can be selected and sends the
    /// results back to the opening page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactSelector : ContentPage
    {
        //Members
        private VMSelectorContacts _vmSelectorContacts;

        private Guid _referencId;
        private String _referencType;
        private Boolean _singleSelect;
        private ContactSelectorOptions _constactSelectorOption;

        /// <summary>
        /// Constructor
        /// 
        /// Start up the page w/ bindings and default list configuration. Builds toolbar.
        /// </summary>
        public ContactSelector(Guid referencId, Boolean singleSelect = true, string referencType = "Patient")
        {
            _constactSelectorOption = null;
            _referencId = referencId;
            _referencType = referencType;
            _singleSelect = singleSelect;
            ConstructorInitialization();
        }

        ///overloaded constructor for additional options
        public ContactSelector(ContactSelectorOptions cso, bool singleSelect = true)
        {
            // _referencId and _referencType are left at their default values.
            _singleSelect = singleSelect;
            _constactSelectorOption = cso;
            ConstructorInitialization();
        }

        /// <summary>
        /// ConstructorInitialization
        /// 
        /// Start up the page w/ bindings and default list configuration. Builds toolbar.
        /// </summary>
        private void ConstructorInitialization()
        {
            //Add the apply button if multi-select, set as not single select
            if (!_singleSelect)
            {
                // The Apply item only exists in multi-select mode, where a tap toggles a contact
                // instead of returning it.
                ToolbarItem saveTBI = new ToolbarItem("Apply", "", OnApply, ToolbarItemOrder.Primary, 0);
                this.ToolbarItems.Add(saveTBI);
            }

            //Start up the bindings
            _vmSelectorContacts = new VMSelectorContacts();
            InitializeComponent();

            BindingContext = _vmSelectorContacts;

            listViewContacts.ItemTapped += OnItemSelected;
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ContactsManager, List<ContactSelectorViewModel>>(this,
                PubSubTopic.SuccessfulRequestSelectorContactsResult);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Refresh();
        }

        private void Refresh()
        {
            //Setting up and sending message to retreive the contacts in the list
            _vmSelectorContacts.IsRefreshing = true;

             var appContactManager = App.ContactsManager;
            // Options passed to the constructor take priority. Otherwise the contacts manager
            // builds defaults from the reference id and type.
            ContactSelectorOptions cso = _constactSelectorOption != null ? _constactSelectorOption : appContactManager.GetDefaultSelectorOptions(_referencId, _referencType);

            // The subscription is made before the request; it is removed again in OnDisappearing.
            SubscribeToRequestSelectorContacts();
            MessagingCenter.Send(new DefaultMessagingCenterSender(),
                PubSubTopic.RequestContactSelectorContacts,
                cso);
        }


        // Event Methods

        private async void OnItemSelected(Object sender, ItemTappedEventArgs e)
        {
            //Two choices here, either we assume the content selector is intended to be a single contact picker or it is intended to be 
            //a multi select.
            if (_singleSelect)
            {
                // In single-select mode the tapped contact is returned right away as a list of
                // one, then the page pops.
                var selectedContants = new List<VMSelectorContact>();
                selectedContants.Add((VMSelectorContact)e.Item);
                MessagingCenter.Send(this,
                    PubSubTopic.ContactSelectorSelectedContacts,
                    selectedContants);

                //remove from master/detail
                await NavigationExtension.SafePopAsync(this, false); 
            }
            else
            {
                ((VMSelectorContact) e.Item).ToogleSelected();
            }
        }

        private async void OnApply()
        {
            MessagingCenter.Send(this,
                PubSubTopic.ContactSelectorSelectedContacts,
                _vmSelectorContacts.GetSelectedContacts());

            //remove from master/detail
            await NavigationExtension.SafePopAsync(this, false);
        }


        private void SubscribeToRequestSelectorContacts()
        {
            MessagingCenter.Subscribe<ContactsManager, List<ContactSelectorViewModel>>(this,
                PubSubTopic.SuccessfulRequestSelectorContactsResult,
                (sender, contacts) =>
                {
                   // The contacts arrive on the manager's thread; the bound list changes on the
                   // main thread.
                   Device.BeginInvokeOnMainThread(() => _vmSelectorContacts.PrepareContactsForDisplay(contacts));
                });
        }
    }
}
