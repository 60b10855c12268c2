/*
 * Keeps the list of carts fetched from the server and tracks which cart is selected, storing the
 * selected id in the cache manager under "CartCacheId". Loading starts when a "RequestCarts"
 * message arrives. GetCarts replaces Carts and then announces the cached selection. It sends
 * "SuccessfulCartsResult" unless the request says "NoResponseRequired". Cart lookups only work
 * after a load has filled Carts.
 */
using TeltaLor.Client;
using TeltaLor.Client.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using NodaTime;

namespace CSCore
{
   public class CartManager : BaseEntityManager
   {

      public CartManager()
      {

         // Subscribing here means every instance listens for "RequestCarts" from the moment it is
         // created.
         InitializeMessageCenterSubscriptions();
      }

      public List<Cart> Carts
      {
         get;
         private set;
      }

      /// <summary>
      /// Returns null when carts have not been loaded yet or no cart matches the id.
      /// </summary>
      public Cart FindCart(string cartId)
      {
         Cart results = null;
         if (Carts != null)
         {
            results = Carts.Where(c => c.Id == cartId).FirstOrDefault();
         }
         return results;
      }

      public void SaveCartIdInCache(string cartId)
      {
         ICacheManager cacheMgr = DependencyService.Get<ICacheManager>();

         // A null or empty id clears the selection instead of storing an empty value.
         // "CartSelected" is still sent with the given id.
         if (!string.IsNullOrEmpty(cartId))
         {
            cacheMgr.Save("CartCacheId", cartId);
         }
         else
         {
            cacheMgr.Remove("CartCacheId");
         }
         MessagingCenter.Send<CartManager, string>(this, "CartSelected", cartId);
      }

      /// <summary>
      /// Resolves the cached id against the loaded Carts. The cached id is ignored, and null is
      /// returned, when it is empty or no longer matches a loaded cart.
      /// </summary>
      public Cart GetCartFromCache()
      {
         Cart results = null;
         ICacheManager cacheMgr = DependencyService.Get<ICacheManager>();

         if (cacheMgr.Contains("CartCacheId"))
         {
            string guidCart = cacheMgr.GetString("CartCacheId");
            if (guidCart.Length > 0)
            {
               results = FindCart(guidCart);
            }
         }
         return results;
      }


      private async Task GetCarts(bool sendSuccessfulResponse = true)
      {
         try
         {
            // Carts is assigned only after the call succeeds, so on failure it keeps its previous
            // value.
            Carts = await (await SecurityManager.GetClientApi()).Get<List<Cart>>("TeltaLor Companion", "GetCarts");
            var cartFromCache = GetCartFromCache();
            // Sent even when no success response is wanted, so listeners learn the selection
            // whenever carts are reloaded. An empty string means that no cached cart matched.
            MessagingCenter.Send<CartManager, string>(this, "CartSelected", (cartFromCache != null) ? cartFromCache.Id : "");
            if (sendSuccessfulResponse)
            {
               MessagingCenter.Send<CartManager, List<Cart>>(this, "SuccessfulCartsResult", Carts);
             }
         }
         catch (System.Exception ex)
         {
            CSException csEx = new CSException("GetCarts", ex);
            // The failure notice is sent first, followed by the wrapped exception under
            // "InternalException".
            MessagingCenter.Send<CartManager>(this, "UnsuccessfulCartsResult");
            MessagingCenter.Send<CartManager, CSException>(this, "InternalException", csEx);
         }
      }

      private void InitializeMessageCenterSubscriptions()
      {
         MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestCarts", async (sender) =>
         {
            if (!string.IsNullOrEmpty(sender.AdditionalInfo) && sender.AdditionalInfo.Equals("NoResponseRequired"))
            {
               // ConfigureAwait(false) means the continuation, and therefore the messages sent
               // from GetCarts, may run off the UI thread.
               await GetCarts(false).ConfigureAwait(false);
            }
            else
            {
               await GetCarts(true).ConfigureAwait(false);
            }
         });

      }
   }

}
