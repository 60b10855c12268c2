/*
 * Category choice for a note; its Id is what ChartNote.CategoryId holds and what gets sent as
 * ChartNoteCategoryGUID.
 */
#region

using System;

#endregion

namespace TeltaLor.ChartNotes.Models.ViewModels
{
	public class ChartNoteCategory
	{
		#region Public Properties

		public Guid Id { get; set; }
		public string Title { get; set; }
		public int SeqNo { get; set; }

		#endregion
	}
}
