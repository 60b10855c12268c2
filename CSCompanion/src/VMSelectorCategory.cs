/*
 * A named group of selectable contacts: a list that also carries an optional category Guid and the
 * category name.
 */
using System;
using System.Collections.Generic;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCompanion
{
    public class VMSelectorCategory : List<VMSelectorContact>
    {
        private Guid? _catId;
        private string _catName;

        public VMSelectorCategory(Guid? catId, string catName)
        {
            _catId = catId;
            _catName = catName;
        }

        public string Id
        {
            get 
            {
                // A group without a Guid gets an empty Id, so callers receive "" rather than null.
                if (!_catId.HasValue)
                {
                    return "";
                }

                return _catId.ToString();
            }
        }

        public string Name
        {
            get { return _catName; }
        }
    }
}
