/*
 * Holds the editable fields of an existing document as update form data, seeded from the stored
 * reference, and offers the document-type choices of its reference type. Edits to type, title and
 * description go into the form data only, and the DocumentReference itself is left as loaded.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client.Models;
using TeltaLor.Documents.Models.ViewModels;

namespace CSCompanion
{
    public class VMDocumentEdit : VMBase
    {

        private DocumentReferenceType _docRefType;
        private IList<String> _docTypes;
        private DocumentReference _docRef;
        private DocumentUpdateFormData _formData;

        public VMDocumentEdit(DocumentReferenceType doRefType, DocumentReference docRef)
        {
            _docRefType = doRefType;
            _docRef = docRef;
            // The form starts with the document's ReferenceId and its current type, title and
            // description, so unchanged fields keep their values.
            _formData = new DocumentUpdateFormData()
            {
                DocumentReferenceId = _docRef.ReferenceId,
                DocumentType = _docRef.DocumentType,
                Title = _docRef.Title,
                Description = _docRef.Description
            };

            CreateDocumentTypeList();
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
            get { return _formData.Description;}
            set { SetProperty(_formData, value, nameof(Description)); }
        }

        public String Title
        {
            get { return _formData.Title; }
            set { SetProperty(_formData, value, nameof(Title)); }
        }

        //**********************************
        //** Private Methods
        //**********************************
        private void CreateDocumentTypeList()
        {
            if (!string.IsNullOrEmpty(_docRefType.DocumentTypes) && _docRefType.DocumentTypes.Length > 0)
            {
                // Parts are not trimmed, so "X, Y" yields "X" and " Y"; an empty list string
                // leaves DocumentTypes null and the picker has no choices.
                String[] docTypesAry = _docRefType.DocumentTypes.Split(',');
                _docTypes = new List<string>(docTypesAry);
            }
        }
    }
}
