/*
 * Holds one incident's attachment list together with the user's add and delete rights for the
 * given document reference type. Both rights are computed once in the constructor, from the type's
 * add and edit permissions. ApplyIncidentDocumentsToViewModelList rebuilds the list sorted by
 * creation time and hands the delete right to each document view model. It then sets the no-data
 * and refreshing flags. GetDocumentDetail looks up an attachment's raw document reference by id,
 * so a list must have been loaded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TeltaLor.Client.Models;
using QuickMar.Security;
using TeltaLor.Documents.Models.ViewModels;

using CSCore;

namespace CSCompanion
{
    //------------------------------------------------------------
    //------------------------------------------------------------
    //------------------------------------------------------------
    public class VMIncidentAttachments : VMBase
    {
        /// <summary>
        /// Null until the first successful load; GetDocumentDetail reads this field directly and
        /// throws while it is null.
        /// </summary>
        private IList<VMDocument> _attachments;
        private DocumentReferenceType _docRefType;
        private bool _displayNoDataFound;
        private bool _isRefreshing;
        private bool _userCanAdd;
        private bool _userCanDelete;

        //--------------------------------
        public VMIncidentAttachments(DocumentReferenceType docRefType)
        {
            _docRefType = docRefType;
            this.DisplayNoDataFound = false;
            this.IsRefreshing = false;

            var ui = SecurityManager.UserInfo;

            var rights = new List<SecurityRight>() { (SecurityRight)docRefType.AddPermission };
            // Add rights go through the notifying property, so a bound add control reflects them.
            this.UserCanAdd = UserHasRights(rights);

            rights = new List<SecurityRight>() { (SecurityRight)docRefType.EditPermission };
            // Delete ability follows the type's edit permission; it is stored without notification
            // because it only feeds new VMDocument instances.
            _userCanDelete = UserHasRights(rights);
        }

        //-------------------------------------------------
        //-------------------------------------------------
        //------------------------------------------------
        // Properties
        public bool UserCanAdd
        {
            get { return _userCanAdd; }
            set { SetProperty(ref _userCanAdd, value); }
        }

        //-------------------------------------
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        //-------------------------------------
        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        //-------------------------------------
        public IList<VMDocument> Attachments
        {
            get { return _attachments; }
            set { SetProperty(ref _attachments, value); }
        }

        //--------------------------------------------------
        //--------------------------------------------------
        //--------------------------------------------------
        // Functions
        public DocumentReference GetDocumentDetail(Guid id)
        {
            // Throws when no attachment has the given id, since FirstOrDefault yields null before
            // Raw is read.
            return _attachments.Where(a => a.Id == id).FirstOrDefault().Raw;
        }

        //-------------------------------------
        public void ApplyIncidentDocumentsToViewModelList(IList<DocumentReference> documents)
        {
            // Only a List is accepted; any other IList becomes null and is shown as no data.
            LoadDocuments(documents as List<DocumentReference>);
        }

        //-------------------------------------
        private void LoadDocuments(List<DocumentReference> documents)
        {
            if (documents != null)
            {
                // Attachments are shown oldest first by creation time.
                documents = documents.OrderBy(d => d.CreatedDateTime).ToList();

                List<VMDocument> viewModels = new List<VMDocument>();

                foreach (var doc in documents)
                {
                    // Each document gets the delete right computed at construction.
                    VMDocument model = new VMDocument(doc, _userCanDelete);
                    viewModels.Add(model);
                }

                // The whole list is replaced rather than changed in place, so bindings see a
                // single new value.
                Attachments = viewModels;
                if (Attachments.Count > 0)
                {
                    DisplayNoDataFound = false;
                }
                else
                {
                    DisplayNoDataFound = true;
                }
            }
            else
            {
                // On null input the previous Attachments list is left untouched and only the flag
                // changes.
                DisplayNoDataFound = true;
            }

            // Refreshing ends on every path, including null input.
            IsRefreshing = false;
        }
    }
}
