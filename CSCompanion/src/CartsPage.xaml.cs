/*
 * Lists carts and lets the user mark one as the current cart. On each appearance it subscribes to
 * the cart result messages before sending RequestCarts, so the reply cannot arrive unheard;
 * whichever result comes first removes both subscriptions. A tap calls UnselectAllBut with the
 * tapped cart, toggles it, stores its id through App.CartManager, or an empty string when it was
 * deselected, and broadcasts GetItemCounts so menu counts refresh.
 */
using CSCore;
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CartsPage : ContentPage
    {
        VMCarts _vmCarts;
        public CartsPage()
        {
            _vmCarts = new VMCarts();
            InitializeComponent();
            BindingContext = _vmCarts;
            listViewCarts.ItemTapped += OnCartSelected;
        }

        private void OnCartSelected(object sender, ItemTappedEventArgs e)
        {

            if (((ListView)sender).SelectedItem == null)
                return; //prevent crash on empty tap

            VMCart editSelectedCart = e.Item as VMCart;
            _vmCarts.UnselectAllBut(editSelectedCart);
            editSelectedCart.ToogleSelected();
            // Tapping the selected cart again deselects it, so an empty id is cached instead of
            // its id.
            string cartId = (editSelectedCart.IsSelected)
                ? editSelectedCart.Id
                : "";
            App.CartManager.SaveCartIdInCache(cartId);
            MessagingCenter.Send<MenuCountSender>(new MenuCountSender(), "GetItemCounts");
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing first matters: a result sent before the subscription exists would be
            // lost and the page would stay refreshing.
            SubscribeToCartResult();
            Refresh();
        }

        private void Refresh()
        {
            // Set before the request goes out; the failure handler clears it.
            _vmCarts.IsRefreshing = true;
            MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestCarts");
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void SubscribeToCartResult()
        {
            // Each handler unsubscribes both messages, so the next OnAppearing subscribes afresh.
            MessagingCenter.Subscribe<CartManager, List<Cart>>
                (this,
                "SuccessfulCartsResult",
                (sender, carts) =>
                {
                    Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        MessagingCenter.Unsubscribe<CartManager, List<Cart>>(this, "SuccessfulCartsResult");
                        MessagingCenter.Unsubscribe<CartManager>(this, "UnsuccessfulCartsResult");
                        _vmCarts.PrepareCartsForDisplay(carts);
                    });
                });

            MessagingCenter.Subscribe<CartManager>
              (this,
              "UnsuccessfulCartsResult",
              (sender) =>
              {
                  Device.BeginInvokeOnMainThread(
                  () =>
                  {
                      _vmCarts.IsRefreshing = false;
                      MessagingCenter.Unsubscribe<CartManager>(this, "UnsuccessfulCartsResult");
                      MessagingCenter.Unsubscribe<CartManager, List<Cart>>(this, "SuccessfulCartsResult");
                      // On failure, after clearing the refresh flag, the page asks to go back to
                      // the main page.
                      MessagingCenter.Send(new DefaultMessagingCenterSender(), "ShowMainPage");
                  });
              });

        }
    }
}
