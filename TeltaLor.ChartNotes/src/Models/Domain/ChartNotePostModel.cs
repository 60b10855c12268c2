/*
 * Body sent when creating a note: patient, category, entry time, optional event time and text,
 * filled from a ChartNote view model.
 */
#region

using System;
using NodaTime;

#endregion

namespace TeltaLor.ChartNotes.Models.Domain
{
	public class ChartNotePostModel
	{
		#region Public Properties

		public Guid PatientGUID { get; set; }
		public Guid ChartNoteCategoryGUID { get; set; }
		public LocalDateTime EnteredDateTime { get; set; }
		public LocalDateTime? EventDateTime { get; set; }
		public string NoteText { get; set; }

		#endregion
	}
}
