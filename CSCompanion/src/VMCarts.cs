/*
 * Builds the list of cart rows and marks the one whose id matches a cart id held by the cache
 * manager. PrepareCartsForDisplay reads the cached id, wraps each cart, selects the match and
 * replaces Carts; UnselectAllBut then keeps a single selection as the user taps rows.
 * DisplayNoDataFound starts true and turns false only after a non-empty load, and IsRefreshing is
 * cleared at the end of every load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using CSCore;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCompanion
{
    public class VMCarts : VMBase
    {
        private IList<VMCart> _carts;
        private bool _displayNoDataFound;
        private bool _isRefreshing;

        private ICacheManager _cacheManager;

        //*******************************************
        //*** Constructors / Destructor 
        //*******************************************
        public VMCarts()
        {
            // The cache manager is resolved once, here, and reused for every load.
            _cacheManager = DependencyService.Get<ICacheManager>();
            DisplayNoDataFound = true;
        }

        //*****************************************************
        //** Public Properties
        //*****************************************************
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value, nameof(IsRefreshing)); }
        }

        public IList<VMCart> Carts
        {
            get { return _carts; }
            set { SetProperty(ref _carts, value, nameof(Carts)); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value, nameof(DisplayNoDataFound)); }
        }


        //*****************************************************
        //** Public Methods
        //*****************************************************
        public void UnselectAllBut (VMCart selectedCart)
        {
            // Carts must first be set by a non-empty PrepareCartsForDisplay; until then it is
            // null.
            foreach (var c in Carts)
            {
                // Rows are compared by reference, so only the exact instance passed in keeps its
                // selection.
                if (c != selectedCart)
                {
                    c.UnSelect();
                }
            }
        }

        public void PrepareCartsForDisplay(List<Cart> carts)
        {
            var selectedId = "";
            // With no cached cart id, selectedId stays empty and selects nothing unless a cart id is
            // itself empty.
            if (_cacheManager.Contains("CartCacheId"))
            {
                selectedId = _cacheManager.GetString("CartCacheId");
            }
         
            if (carts != null && carts.Count > 0)
            {
                var vmCarts = new List<VMCart>();
                foreach (var cart in carts)
                {
                    var vmCart = new VMCart(cart);
                    // Only the cart whose id equals the cached one is selected.
                    if (selectedId == vmCart.Id)
                    {
                        vmCart.Select();
                    }

                    vmCarts.Add(vmCart);
                }

                Carts = vmCarts;
                DisplayNoDataFound = false;
            }
            else
            {
                // A null or empty list changes only the flag; Carts keeps whatever an earlier load
                // put there.
                DisplayNoDataFound = true;
            }

            // Reached on both branches, so a pull-to-refresh always ends.
            IsRefreshing = false;
        }
    }
}
