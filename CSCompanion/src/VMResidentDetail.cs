/*
 * Backs a resident detail view. The constructor seeds a ResidentDetail from a ResidentSummary and
 * reads the user's photo and task permissions. ApplyResidentDetail later merges in the full
 * record, and ApplyNewPhoto stores a new photo both as Base64 on the record and as bytes. Text
 * getters trim values and turn null into "", date getters format through the app clock, and
 * ThumbNailPhoto builds an image from the stored thumbnail bytes. Raw hands the underlying record
 * to callers.
 */
using System;
using System.IO;
using CSCore;
using TeltaLor.Clock;
using TeltaLor.Client.Models;
using QuickMar.Security;

namespace CSCompanion
{
    public class VMResidentDetail : VMBase
    {
        private ResidentDetail _resident;
        private bool _photoIsDirty;
        private bool isBusy;

        /// <summary>
        /// Full photo bytes, kept apart from the record's thumbnail. Stays null until a photo is
        /// loaded or applied.
        /// </summary>
        private byte[] _newPhotoBytes;

        private bool _userCanSubmitPhoto;
        private bool _userCanEditTasks;

        /// <summary>
        /// Only the summary fields are copied here; the rest of the record keeps default values
        /// until ApplyResidentDetail runs.
        /// </summary>
        public VMResidentDetail(ResidentSummary aResidentSummary)
        {
            _userCanSubmitPhoto = false;

            UserInfo userInfo = SecurityManager.UserInfo;
            // Without user info both rights stay false, so photo submit and task editing are off.
            if (userInfo != null)
            {
                // Each right is looked up by casting its SecurityRight value to an index into
                // PermissionArray.
                _userCanSubmitPhoto = userInfo.PermissionArray[(int)SecurityRight.ResidentPhotoSubmit];
                _userCanEditTasks = userInfo.PermissionArray[(int)SecurityRight.PatientTaskEdit];
            }

            _newPhotoBytes = null;
            PhotoIsDirty = false;
            IsBusy = false;

            _resident = new ResidentDetail();
            _resident.LastName = aResidentSummary.LastName;
            _resident.FirstName = aResidentSummary.FirstName;
            _resident.RoomNumber = aResidentSummary.RoomNumber;
            _resident.NickName = aResidentSummary.NickName;
            _resident.PatientGuid = aResidentSummary.ResidentId;

            if (aResidentSummary.ThumbNailPhoto != null)
            {
                // The summary carries the thumbnail as Base64 text; malformed text makes the
                // decoding throw FormatException.
                _resident.ThumbNailPhoto = Convert.FromBase64String(aResidentSummary.ThumbNailPhoto);
            }
        }

        public bool UserCanSubmitPhoto
        {
            get { return _userCanSubmitPhoto; }
            private set { SetProperty(_userCanSubmitPhoto, value); }
        }

        public string Id
        {
            get
            {
                return _resident.Id;
            }
        }

        public string FirstName
        {
            get
            {
                return Trim(_resident.FirstName);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string LastName
        {
            get
            {
                return Trim(_resident.LastName);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string NickName
        {
            get
            {
                return Trim(_resident.NickName);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string RoomNumber
        {
            get
            {
                return Trim(_resident.RoomNumber);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string Gender
        {
            get
            {
                return Trim(_resident.Gender);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string DateOfBirth
        {
            get
            {
                return UserClockServiceFormatDefault.Format(App.clockService.Clock, _resident.DateOfBirth);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string Diet
        {
            get
            {
                return Trim(_resident.Diet);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string Allergies
        {
            get
            {
                return Trim(_resident.Allergies);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string Diagnoses
        {
            get
            {
                return Trim(_resident.Diagnoses);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public string AdmitDate
        {
            get
            {
                return UserClockServiceFormatDefault.Format(App.clockService.Clock, _resident.AdmitDate);
            }
            set
            {
                SetProperty(_resident, value);
            }
        }

        public bool PhotoIsDirty
        {
            get
            {
                return _photoIsDirty;
            }
            set
            {
                SetProperty(ref _photoIsDirty, value);
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string RoomText
        {
            get
            {
                // Uses the raw, untrimmed room number, for example "Rm:12". A null room gives
                // "Rm:".
                return string.Format("Rm:{0}", _resident.RoomNumber);
            }
        }

        public string FullName
        {
            get
            {
                // A non-empty nickname replaces the first name, giving "Last, Nick"; otherwise the
                // result is "Last, First".
                string preferred = string.IsNullOrEmpty(_resident.NickName) ? _resident.FirstName : _resident.NickName;

                return string.Format("{0}, {1}", _resident.LastName, preferred);
            }
        }

        public Xamarin.Forms.ImageSource ThumbNailPhoto
        {
            get
            {
                if (_resident.ThumbNailPhoto != null)
                {
                    // The factory creates a new stream over the bytes on each call, so every read
                    // of the image gets a fresh stream.
                    return Xamarin.Forms.ImageSource.FromStream(
                        () => { return new MemoryStream(_resident.ThumbNailPhoto); });
                }

                return null;
            }
        }

        public byte[] PhotoBytes
        {
            get
            {
                return _newPhotoBytes;
            }
            set
            {
                SetProperty(ref _newPhotoBytes, value);
            }
        }

        public bool UserCanEditTasks { get { return _userCanEditTasks; } }

        public ResidentDetail Raw
        {
            get
            {
                return _resident;
            }
        }

        public void ApplyResidentDetail(ResidentDetail theResident)
        {
            // Nothing happens when either record is null; the current values and IsBusy stay as
            // they are.
            if ((theResident != null) && (_resident != null))
            {
                _resident.ADLCartGuid = theResident.ADLCartGuid;
                _resident.AdmitDate = theResident.AdmitDate;
                Allergies = theResident.Allergies;
                _resident.AssessmentFlag = theResident.AssessmentFlag;
                _resident.AssessmentReason = theResident.AssessmentReason;
                _resident.CartGUID = theResident.CartGUID;
                _resident.DateOfBirth = theResident.DateOfBirth;
                Diagnoses = theResident.Diagnoses;
                Diet = theResident.Diet;
                Gender = theResident.Gender;
                _resident.PatientGuid = theResident.PatientGuid;
                _resident.IsActive = theResident.IsActive;
                RoomNumber = theResident.RoomNumber;
                _resident.TreatmentCartGuid = theResident.TreatmentCartGuid;

                IsBusy = false;

                _resident.PhotoBase64 = theResident.PhotoBase64;
                // An empty Base64 photo leaves PhotoBytes unchanged, so an earlier photo stays in
                // place.
                if (!string.IsNullOrEmpty(_resident.PhotoBase64))
                {
                    PhotoBytes = Convert.FromBase64String(_resident.PhotoBase64);
                }

                // AdmitDate and DateOfBirth were written straight to the record, so change events
                // are raised here for their formatted getters.
                OnPropertyChanged("AdmitDate");
                OnPropertyChanged("DateOfBirth");
            }
        }

        public void ApplyNewPhoto(byte[] thePhotoInBytes)
        {
            // Keeps the photo in both forms, and PhotoIsDirty marks it as changed since the record
            // was loaded. Null input throws here, before any state changes.
            _resident.PhotoBase64 = Convert.ToBase64String(thePhotoInBytes);
            PhotoBytes = thePhotoInBytes;
            PhotoIsDirty = true;
        }

        private string Trim(string theString)
        {
            // Null or empty becomes "", so bound text never shows null; other text loses its
            // leading and trailing whitespace.
            if (string.IsNullOrEmpty(theString)) return "";

            return theString.Trim();
        }
    }
}
