/*
 * Body sent when updating a note, addressed by Id; it omits the patient and entry time that
 * creation sends.
 */
#region

using System;
using NodaTime;

#endregion

namespace TeltaLor.ChartNotes.Models.Domain
{
	public class ChartNotePutModel
	{
		#region Public Properties

		public Guid Id { get; set; }
		public Guid ChartNoteCategoryGUID { get; set; }
		public LocalDateTime? EventDateTime { get; set; }
		public string NoteText { get; set; }

		#endregion
	}
}
