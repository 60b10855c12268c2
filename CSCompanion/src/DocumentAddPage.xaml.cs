/*
 * Collects a new document for a referenced item, filling its VMDocumentAdd from a camera photo or
 * an album photo. The Save toolbar item validates the model, subscribes to the document manager's
 * success result and broadcasts CreateDocument with the new document. A success result
 * unsubscribes, clears the saving flag and pops the page on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Xamarin.Forms;
using Plugin.Media;  
using Plugin.Media.Abstractions;
using TeltaLor.Documents.Models.ViewModels;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class DocumentAddPage : ContentPage
    {
        DocumentReferenceType _docRefTpe;
        VMDocumentAdd _vmDoc;
        /// <summary>
        /// Guards against a double save while a create request is in flight. It is cleared on
        /// success and when the page shows again, as after a failed create.
        /// </summary>
        bool _saving;

        public DocumentAddPage(DocumentReferenceType docRefType, Guid referenceId)
        {
            _saving = false;

            // The Save item is added in code before InitializeComponent and routes to OnSave,
            // whose _saving check blocks repeated taps.
            var saveToolbarItem = new ToolbarItem("Save", "", () =>
            {
                OnSave();
            });

            ToolbarItems.Add(saveToolbarItem);

            _docRefTpe = docRefType;
            _vmDoc = new VMDocumentAdd(_docRefTpe, referenceId);

            InitializeComponent();
            BindingContext = _vmDoc;
        }

        void OnSave()
        {
            // A tap while a save is pending does nothing. An invalid model shows an alert and
            // leaves _saving false, so the user can fix the model and retry.
            if (!_saving)
            { 
                if (_vmDoc.ModelIsValid())
                {
                    _saving = true;
                    SubscribeToCreateAttachmentResults();
                    MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "CreateDocument", _vmDoc.NewDocument);
                }
                else
                {
                    DisplayAlert(
                        AlertResources.Application_Title,
                        AlertResources.Invalid_Incident_Attachment_Model,
                        AlertResources.Label_Ok);
                }
            }
        }

        async void OnCamera(object sender, EventArgs e)
        {  
            // The media plugin is initialized before its camera capabilities are read. A missing
            // camera or missing photo support ends with an alert.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)  
            {  
                await DisplayAlert(AlertResources.Application_Title, AlertResources.No_Permission_Camera, AlertResources.Label_Ok);  
                return;  
            }

            // Each photo gets a new Guid file name in an Attachments directory. With
            // PhotoSize.Custom the plugin scales the photo to CustomPhotoSize percent, so 25 turns
            // a 4000 by 3000 shot into 1000 by 750.
            var theOptions = new StoreCameraMediaOptions
            {
                Name = String.Format("{0}.jpg", Guid.NewGuid()),
                Directory = "Attachments",
                CustomPhotoSize = 25,
                PhotoSize = PhotoSize.Custom
            };

            MediaFile file = await CrossMedia.Current.TakePhotoAsync(theOptions);
            // A cancelled capture returns null and leaves the model unchanged. Otherwise the
            // stream is taken before the MediaFile is disposed, and only the file name, not the
            // full path, is stored.
            if(file != null)
            {
                _vmDoc.AttachmentStream = file.GetStreamWithImageRotatedForExternalStorage();
                _vmDoc.NewDocument.FileName = Path.GetFileName(file.Path);
                file.Dispose();
            }
        }

        async void OnPhotoAlbum(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {  
                await DisplayAlert(AlertResources.Application_Title, AlertResources.No_Permission_Camera, AlertResources.Label_Ok);  
                return;  
            }

            var theOptions = new PickMediaOptions { SaveMetaData = true, PhotoSize = PhotoSize.Custom, CustomPhotoSize = 25 };

            MediaFile file = await CrossMedia.Current.PickPhotoAsync(theOptions);
            if (file != null)
            {
                _vmDoc.AttachmentStream = file.GetStreamWithImageRotatedForExternalStorage();
                _vmDoc.NewDocument.FileName = Path.GetFileName(file.Path);
                file.Dispose();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _saving = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void SubscribeToCreateAttachmentResults()
        {
            MessagingCenter.Subscribe<CSCore.DocumentManager, List<DocumentReference>>(this, "SuccessfulCreateDocumentResults", (sender, result) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The subscription is dropped before the pop, so a repeated result is not
                    // handled again once the page is leaving.
                    MessagingCenter.Unsubscribe<CSCore.DocumentManager, List<DocumentReference>>(this, "SuccessfulCreateDocumentResults");
                    _saving = false;
                    await this.SafePopAsync(false);
                });
            });
        }
    }
}
