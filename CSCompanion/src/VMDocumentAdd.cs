/*
 * Collects the fields and attached image for a new document tied to a reference record. The
 * constructor fills the form data with the current user's contact id, the reference id and type
 * name, a JPEG MIME type and a fresh file name, then builds the document-type choices from the
 * reference type's comma-separated list. Setting AttachmentStream stores the stream in the form
 * data, keeps a byte copy for preview and rewinds it when it can; ModelIsValid checks type, title
 * and attachment before NewDocument is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using TeltaLor.Documents.Models.ViewModels;
using CSCore;
using Xamarin.Forms;

namespace CSCompanion
{
    public class VMDocumentAdd : VMBase
    {

        private DocumentReferenceType _docRefType;
        private DocumentFormDataExt _formData;
        private IList<String> _docTypes;
        private Byte[] _attachmentBytes;

        public VMDocumentAdd(DocumentReferenceType doRefType, Guid referenceId)
        {
            _docRefType = doRefType;
            _formData = new DocumentFormDataExt();
            var userInfo = SecurityManager.UserInfo;
            _formData.ContactId = userInfo.ContactId;
            _formData.ReferenceId = referenceId;
            _formData.ReferenceType = _docRefType.Name;
            // The MIME type and the .jpg file name are set here and not changed when an attachment
            // is set.
            _formData.MimeType = "image/jpg";
            // A new Guid gives every new document its own file name.
            _formData.FileName = String.Format("{0}.jpg", Guid.NewGuid());

            CreateDocumentTypeList();
        }

        public DocumentFormDataExt NewDocument { get { return _formData; } }

        public bool ModelIsValid()
        {
            bool result = true;

            // Checks run in order, document type, then title, then attachment, and any one missing
            // makes the model invalid.
            if (string.IsNullOrEmpty(_formData.DocumentType))
            {
                result = false;
            }
            else if (string.IsNullOrEmpty(_formData.Title))
            {
                result = false;
            }
            else if (_formData.AttachmentStream == null || _formData.AttachmentStream.Length <= 0)
            {
                result = false;
            }
            
            return result;
        }

        public Stream AttachmentStream
        {
            set
            {
                // The stream must report its Length, which sizes the preview buffer.
                _formData.AttachmentStream = value;

                // The whole stream is copied into memory for the preview; Read is called until the
                // buffer is full, since one call can return fewer bytes than asked.
                _attachmentBytes = new byte[value.Length];
                int read = 0, count;
                while (read < _attachmentBytes.Length && (count = _formData.AttachmentStream.Read(_attachmentBytes, read, _attachmentBytes.Length - read)) > 0)
                    read += count;

                // Rewinding lets the form's stream be read again from the start; a stream that
                // cannot seek stays at its end.
                if (_formData.AttachmentStream.CanSeek)
                {
                    _formData.AttachmentStream.Seek(0, SeekOrigin.Begin);
                }

                // Raised after the copy is complete, so the preview binds to the full bytes.
                OnPropertyChanged(nameof(Attachment));
            }
        }

        public IList<String> DocumentTypes
        {
            get { return _docTypes; }
            set { SetProperty(ref _docTypes, value, nameof(DocumentTypes)); }
        }

        public String DocumentType
        {
            get { return _formData.DocumentType; }
            set { SetProperty(_formData, value, nameof(DocumentType)); }
        }

        public String Description
        {
            get { return _formData.Description; }
            set { SetProperty(_formData, value, nameof(Description)); }
        }

        public String Title
        {
            get { return _formData.Title; }
            set { SetProperty(_formData, value, nameof(Title)); }
        }

        public Byte[] Attachment
        {
            get  { return _attachmentBytes; }
        }

        //**********************************
        //** Private Methods
        //**********************************
        private void CreateDocumentTypeList()
        {
            if (!string.IsNullOrEmpty(_docRefType.DocumentTypes) && _docRefType.DocumentTypes.Length > 0)
            {
                // Parts are not trimmed, so "X, Y" yields "X" and " Y"; an empty list string
                // leaves DocumentTypes null.
                String[] docTypesAry = _docRefType.DocumentTypes.Split(',');
                _docTypes = new List<string>(docTypesAry);
            }
        }
    }
}
