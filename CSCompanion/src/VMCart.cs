/*
 * Wraps a Cart as a selectable list row; Id and Name are read straight from the wrapped cart, and
 * selection comes from the VMSelectableItem base.
 */
using CSCore;
using Xamarin.Forms;
using TeltaLor.Client.Models;

namespace CSCompanion
{
    public class VMCart : VMSelectableItem
    {
        private Cart _cart;

        //************************************************
        //*** Constructors / Destructors
        //************************************************
        public VMCart(Cart theCart)
        {
            // VMCarts compares Id with the cached cart id to pick the preselected row.
            _cart = theCart;
        }

        //************************************************
        //*** Public Properties
        //************************************************
        public string Id { get { return _cart.Id; } }
        public string Name { get { return _cart.Name; } }

    }
}
