/*
 * Carries a resident's id and base64 photo. One can be built from a ResidentDetail.
 */
using System;

namespace CSCore
{
   public class ResidentPhoto:ModelBase
   {
      public ResidentPhoto()
      {
      }

      public ResidentPhoto(ResidentDetail theResidentDetail)
      {
         // Copies the GUID and PhotoBase64 only, so a null detail throws here.
         PatientGUID = theResidentDetail.PatientGuid;
         Photo = theResidentDetail.PhotoBase64;
      }

      public Guid PatientGUID { get; set; }
      public string Photo { get; set; }
   }
}
