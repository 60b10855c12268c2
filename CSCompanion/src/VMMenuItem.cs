/*
 * Wraps one menu entry for display and keeps its SubTitle live through MessagingCenter
 * subscriptions chosen by the item's Id in the constructor. The select-cart item shows the current
 * cart name, taken first from the cache and then from "CartSelected" messages carrying a cart id;
 * ids from Messages through Notifications plus ResidentTasks take counts from
 * "SuccessfulItemCountsResult"; every item also listens for "UpdateMenuCount" pushes aimed at its
 * own Id. Each subscription uses this instance as subscriber.
 */
using CSCore;
using QuickMar.Security;
using System;
using Xamarin.Forms;

namespace CSCompanion
{
    public class VMMenuItem : VMBase
    {
        CSMenuItem _menuItem;
        bool _isSelectCartItem = false;
        string _count = "";
        string _subTitle = "";

        public VMMenuItem(CSMenuItem aMenuItem)
        {
            _menuItem = aMenuItem;
            InitiailzeMessageCenterSubscriptions();
        }

        public int Id
        {
            get { return _menuItem.Id; }
            private set { SetProperty(_menuItem, value); }
        }

        public string Title
        {
            get { return _menuItem.Title; }
            private set { SetProperty(_menuItem, value); }
        }

        public string IconSource
        {
            get { return _menuItem.IconSource; }
            private set { SetProperty(_menuItem, value); }
        }

        public string TargetPage
        {
            get { return _menuItem.TargetPage; }
            private set { SetProperty(_menuItem, value); }
        }

        public string Count
        {
            get { return _count; }
            set { SetProperty(ref _count, value); }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set { SetProperty(ref _subTitle, value); }
        }

        public bool IsSelectCartItem
        {
            get { return _isSelectCartItem; }
            set { SetProperty(ref _isSelectCartItem, value); }
        }

        private void InitiailzeMessageCenterSubscriptions()
        {
            // The select-cart item's subtitle shows the cart name rather than a count.
            if (_menuItem.Id == (int)CSMenuItemId.SelectCart)
            {
                SubTitle = "";

                // Set before the cache lookup, whether or not a cart is found.
                IsSelectCartItem = true;

                // We first attempt to set this value based upon existing count.
                var cart = App.CartManager.GetCartFromCache();
                // With no cached cart the subtitle stays empty until a selection message arrives.
                if(cart != null)
                    SetSubTitleForSelectedCart(cart);

                // We next subscribe for any changes which might occur.
                MessagingCenter.Subscribe<CartManager, string>(this, "CartSelected", (sender, arg) =>
                {
                    if (_menuItem.Id == (int)CSMenuItemId.SelectCart)
                    {
                        // Cleared first so an empty id, or an id for which FindCart gives null,
                        // leaves the subtitle blank rather than showing the previous cart.
                        SubTitle = "";
                        SetSubTitleForSelectedCart(arg);
                    }
                });
            }

            // These items take counts from the shared item-count message.
            if (_menuItem.Id >= (int)CSMenuItemId.Messages && _menuItem.Id <= (int)CSMenuItemId.Notifications || _menuItem.Id == (int)CSMenuItemId.ResidentTasks)
            {
                // Countable menu items are Messages, Tasks, Notifications and Patient Tasks
                MessagingCenter.Subscribe<ItemsCountManager, UserItemCounts>(this, "SuccessfulItemCountsResult", (sender, arg) =>
                {
                    UpdateItemCount(arg);
                });
            }


            // A direct count push for any item, matched by MenuId. On the select-cart item it replaces the
            // subtitle, and zero is shown too.
            MessagingCenter.Subscribe<MenuCountSender, int>(this, "UpdateMenuCount", (sender, theCount) =>
            {
                // MenuId is cast to int to compare with this item's Id; pushes for other items are
                // ignored.
                if ((int)sender.MenuId == _menuItem.Id)
                {
                    if (_menuItem.Id == (int)CSMenuItemId.SelectCart)
                        SubTitle = theCount.ToString();
                    else
                        SetCount(theCount);
                }
            });
        }

        private void UpdateItemCount(UserItemCounts counts)
        {
            // Each case maps one menu Id to its field in the counts message; any other Id leaves
            // SubTitle untouched.
            switch (_menuItem.Id)
            {
                case (int)CSMenuItemId.Messages:
                    SetCount(counts.Messages);
                    break;
                case (int)CSMenuItemId.FacilityTasks:
                    SetCount(counts.Tasks);
                    break;
                case (int)CSMenuItemId.Notifications:
                    SetCount(counts.Notifications);
                    break;
                case (int)CSMenuItemId.ResidentTasks:
                    SetCount(counts.PatientTasks);
                    break;

            }
        }

        private void SetSubTitleForSelectedCart(Cart cart)
        {
            if (cart != null)
                SubTitle = cart.Name.Length <= 20 ? cart.Name : cart.Name.Substring(0, 20);
        }

        private void SetSubTitleForSelectedCart(string cartId)
        {
            if (!string.IsNullOrEmpty(cartId))
            {
                // Looks the cart up by id through the cart manager; a null result is handled by
                // the Cart overload.
                var cart = App.CartManager.FindCart(cartId);
                SetSubTitleForSelectedCart(cart);
            }
        }

        private void SetCount(int count)
        {
            // A count of zero or less clears the subtitle.
            SubTitle = count > 0 ? count.ToString() : "";
        }
    }
}
