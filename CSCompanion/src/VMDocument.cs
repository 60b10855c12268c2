/*
 * Presents one stored document for listing and viewing, and decides whether the signed-in user may
 * delete it. The content kind comes from substring tests on the MIME type; once FilePath is set, a
 * change is raised for the preview property that fits the kind, so the view reloads the image, the
 * text or the PDF state. The creator's name is filled in later by ApplyContactUser from a user
 * list; until then CreatedBy shows a placeholder.
 */
using System;
using TeltaLor.Clock;
using TeltaLor.Documents.Models.ViewModels;
using CSCore;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CSCompanion
{
    public class VMDocument : VMBase
    {
        private DocumentReference _docRef;
        private String _contactName;
        private String _filePath;
        private bool _isImage;
        private bool _isPdf;
        private bool _isText;
        private bool _userCanDelete;

        //***********************************************
        //*** Constructors / Destructors 
        //***********************************************
        public VMDocument(DocumentReference docRef, bool userCanDelete = false)
        {
            _docRef = docRef;
            // Each test is separate, so one MIME type could set more than one flag; the FilePath
            // setter then checks image first, then text, then PDF.
            IsImage = _docRef.MimeType.Contains("image");
            IsPdf = _docRef.MimeType.Contains("pdf");
            IsText = _docRef.MimeType.Contains("text");

            // The creator may always delete; anyone else gets the flag the caller passed.
            if (SecurityManager.UserInfo.ContactId == _docRef.CreatedByContactId)
            {
                UserCanDelete = true;
            }
            else
            {
                UserCanDelete = userCanDelete;
            }
        }


        //***********************************************
        //*** Public Properties 
        //***********************************************

        public DocumentReference Raw { get { return _docRef; } }
        public bool UserCanDelete
        {
            get { return _userCanDelete; }
            set { SetProperty(ref _userCanDelete, value, nameof(UserCanDelete)); }
        }

        public String FilePath
        {
            get { return _filePath; }
            set {
                SetProperty(ref _filePath, value, nameof(FilePath));
                if (IsImage)
                {
                    OnPropertyChanged(nameof(Attachment));
                }
                else if (IsText)
                {
                    OnPropertyChanged(nameof(AttachmentText));
                }
                else if (_isPdf)
                {
                    // IsPdf depends on FilePath, so raising it tells the view a PDF is now ready
                    // to show.
                    OnPropertyChanged(nameof(IsPdf));
                }
            }
        }
        public Guid Id { get { return _docRef.AttachmentReferenceId; } }
        public String CreatedDateTime { get { return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _docRef.CreatedDateTime); } }
        public String Title { get { return _docRef.Title; } }
        public String DocumentType { get { return _docRef.DocumentType; } }
        public String Description { get { return _docRef.Description; } }
        public String ListDescription
        {
            get
            {
                String result = "";
                if (!string.IsNullOrEmpty(_docRef.Description))
                {
                    // Descriptions over 100 characters are cut to 99: a 150-character one shows
                    // 99, while one of exactly 100 is shown whole.
                    result = (_docRef.Description.Length > 100) ? _docRef.Description.Substring(0, 99) : _docRef.Description;
                }
                return result;
            }
        }
        public String CreatedBy
        {
            get
            {
                if (!String.IsNullOrEmpty(_contactName))
                {
                    return _contactName;
                }
                return "Unable to find created by";
            }
        }

        public ImageSource Attachment
        {
             get {
                if (!String.IsNullOrEmpty(FilePath))
                {
                    // A new image source is made from the file on each read.
                    return ImageSource.FromFile(FilePath);
                }
                return null;
                } 
        }

        public String AttachmentText
        {
            get
            {
                if (IsText && !String.IsNullOrEmpty(FilePath))
                {
                    // The whole file is read on each access of AttachmentText.
                    return File.ReadAllText(FilePath);
                }

                return "";
            }
        }

        public bool IsImage { get { return _isImage; } private set { SetProperty(ref _isImage, value, nameof(IsImage)); } }
        public bool IsPdf
        {
            get
            {
                bool isPdf = false;
                // True only when the MIME type named PDF and a local file path is set.
                if (_isPdf && !string.IsNullOrEmpty(FilePath))
                {
                    isPdf = true;
                }

                return isPdf;
            }
            private set { SetProperty(ref _isPdf, value, nameof(IsPdf)); }
        }
        public bool IsText { get { return _isText; } private set { SetProperty(ref _isText, value, nameof(IsText)); } }

        //*****************************************************
        //** Public Methods 
        //*****************************************************
        public void ApplyContactUser(List<FacilityUser> facilityUsers)
        {
            if (facilityUsers != null)
            {
                var strId = _docRef.CreatedByContactId.ToString();
                // The creator's id is turned into a string and matched against user ids ignoring
                // case, so upper- and lowercase forms of the same id both match.
                FacilityUser theUser = facilityUsers.Where(u => strId.Equals(u.Id, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (theUser != null)
                {
                    // Shown as "Last, First"; with no matching user, CreatedBy keeps its
                    // placeholder.
                    _contactName = theUser.LastName + ", " + theUser.FirstName;
                    OnPropertyChanged(nameof(CreatedBy));
                }
            }
        }
    }
}
