/*
 * Loads the app's menu entries from a JSON resource embedded in the same assembly and keeps them
 * in MenuItems for lookup by id. The constructor loads them once, and OnStart, by way of OnResume,
 * loads them again, replacing the whole list each time. A failed load does not throw; it is
 * reported as an "InternalException" message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;

using Xamarin.Forms;

namespace CSCore
{
    public class CSMenuManager : BaseEntityManager
    {

        /// <summary>
        /// Gets/sets Menu Items
        /// </summary>
        public List<CSMenuItem> MenuItems { get; private set; }

        public CSMenuManager()
        {
            // Gives MenuItems a non-null starting value, so a resource read that fails before the
            // assignment below still leaves an empty list.
            MenuItems = new List<CSMenuItem>();
            LoadMenuItems();
        }

        public override void OnStart()
        {
            OnResume();
        }

        public override void OnResume()
        {
            LoadMenuItems();
        }

        public CSMenuItem GetMenuItem(int anId)
        {
            // Returns null when no item has the id; if ids repeat, the first in list order wins.
            return MenuItems.Where(mi => mi.Id == anId).FirstOrDefault();
        }

        private void LoadMenuItems()
        {
            try
            {
                // The resource is looked up in the assembly that defines the runtime type of this
                // instance.
                var assembly = IntrospectionExtensions.GetTypeInfo(GetType()).Assembly;
                var resource = "CSCore.Configuration.CSMenuConfiguration.json";

                using (var stream = new StreamReader(assembly.GetManifestResourceStream(resource)))
                {
                    var json = stream.ReadToEnd();
                    // Swaps in a new list rather than merging, so items dropped from the JSON
                    // disappear on the next reload.
                    MenuItems = JsonConvert.DeserializeObject<List<CSMenuItem>>(json);

                    foreach(var item in MenuItems)
                    {
                        item.ConvertStringSecurityRightsToEnums();
                    }
                }
            }
            catch(Exception e)
            {
                // Only the inner exception's message text is carried over into the wrapped
                // exception.
                var exception = new CSException($"Failed to load the app menu items. Message: {e.Message}");
                MessagingCenter.Send(this, "InternalException", exception);
            }

        }

    }
}
