/*
 * Contract for chart note access: list the categories, list one patient's notes by id, and create
 * or update a note, each returning the server's result asynchronously.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TeltaLor.ChartNotes.Models.ViewModels;
using ChartNote = TeltaLor.ChartNotes.Models.ViewModels.ChartNote;

#endregion

namespace TeltaLor.ChartNotes
{
	public interface IChartNotesService
	{
		Task<List<ChartNoteCategory>> GetChartNoteCategories();
		Task<List<ChartNote>> GetChartNotes(Guid patientId);
		Task<ChartNote> CreateChartNote(ChartNote viewModel);
		Task<ChartNote> UpdateChartNote(ChartNote viewModel);
	}
}
