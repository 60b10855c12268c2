/*
 * Full resident record. Setting PatientGuid also updates the model's string Id, so the two stay in
 * step when the GUID is assigned.
 */
using System;
using NodaTime;

namespace CSCore
{
   public class ResidentDetail : ModelBase
   {
      private Guid _patientGuid;

      public ResidentDetail()
      {
      }

      public Guid PatientGuid
      {
         get { return _patientGuid; }
         // Only this setter syncs the two. Assigning Id directly leaves PatientGuid unchanged.
         set { _patientGuid = value; Id = _patientGuid.ToString(); }
      }

      public string FirstName { get; set; }
      public string LastName { get; set; }
      public string NickName { get; set; }
      public string Gender { get; set; }
      public string RoomNumber { get; set; }
      public LocalDate? DateOfBirth { get; set; }
      public LocalDate? AdmitDate { get; set; }
      public string Allergies { get; set; }
      public string Diagnoses { get; set; }
      public string Diet { get; set; }
      public string IsActive { get; set; }
      public Guid? CartGUID { get; set; }
      public Guid? ADLCartGuid { get; set; }
      public Guid? TreatmentCartGuid { get; set; }
      public bool AssessmentFlag { get; set; }
      public string AssessmentReason { get; set; }
      /// <summary>
      /// A base64 photo string, which the ResidentPhoto constructor copies into Photo.
      /// </summary>
      public string PhotoBase64 { get; set; }
      public byte[] ThumbNailPhoto { get; set; }



   }
}
