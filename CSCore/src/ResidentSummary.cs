using System;
using NodaTime;

namespace CSCore
{
   /// <summary>
   /// ResidentSummary
   /// </summary>
   public class ResidentSummary : ModelBase
   {
      /// <summary>
      /// DateOfBirth
      /// </summary>
      public LocalDate? DateOfBirth;

      /// <summary>
      /// Creates a new <see cref="ResidentSummary"/> instance.
      /// </summary>
      public ResidentSummary()
      {
      }

      /// <summary>
      /// ResidentId
      /// </summary>
      public Guid ResidentId { get; set; }

      /// <summary>
      /// LastName
      /// </summary>
      public string LastName { get; set; }

      /// <summary>
      /// FirstName
      /// </summary>
      public string FirstName { get; set; }

      /// <summary>
      /// NickName
      /// </summary>
      public string NickName { get; set; }

      /// <summary>
      /// RoomNumber
      /// </summary>
      public string RoomNumber { get; set; }

      /// <summary>
      /// ThumbNailPhoto
      /// </summary>
      public string ThumbNailPhoto { get; set; }
   }
}
