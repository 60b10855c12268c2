/*
 * Wraps the web API client to read and write chart notes. Category lists and one patient's notes
 * come back through GET. New or edited notes are copied into post or put models, serialized to
 * JSON and sent through POST or PUT. Every call names its endpoint by the method's own name under
 * the base class's ModuleName.
 */
#region

using System.Collections.Generic;
using System.Threading.Tasks;
using TeltaLor.ChartNotes.Models.Domain;
using TeltaLor.ChartNotes.Models.ViewModels;
using TeltaLor.Client;
using TeltaLor.Client.Common;
using TeltaLor.Client.Models;
using ChartNote = TeltaLor.ChartNotes.Models.ViewModels.ChartNote;

#endregion

namespace TeltaLor.ChartNotes
{
	public class ChartNotesService : ApiServiceBase, IChartNotesService
	{

		#region Constructors

		public ChartNotesService(ITeltaLorWebApiClient client)
		{
			_client = client;
		}

		#endregion

		#region IChartNotesService Members

		public async Task<List<ChartNoteCategory>> GetChartNoteCategories()
		{
			// nameof turns the action into the string "GetChartNoteCategories", so renaming a
			// method changes which endpoint is called; no parameters are sent.
			return await _client.Get<List<ChartNoteCategory>>(ModuleName, nameof(GetChartNoteCategories), null);
		}

		public async Task<List<ChartNote>> GetChartNotes(System.Guid patientId)
		{
			var parameters = new TeltaLorWebApiClientHttpParms
			{
				QuerystringParams = new Dictionary<string, string>
				{
					{ "id", patientId.ToString() }
				},
			};

			// The patient id travels as the "id" query string value, in the Guid's default
			// hyphenated text form.
			return await _client.Get<List<ChartNote>>(ModuleName, nameof(GetChartNotes), parameters);
		}

		public async Task<ChartNote> CreateChartNote(ChartNote viewModel)
		{
			var model = ReflectionHelper.Merge<ChartNotePostModel>(new ChartNotePostModel(), viewModel);
			// These two fields are set after the merge, so they always take the view model's Note
			// and CategoryId, whatever the merge left in them.
			model.NoteText = viewModel.Note;
			model.ChartNoteCategoryGUID = viewModel.CategoryId;

			var parameters = new TeltaLorWebApiClientHttpParms
			{
				Payload = CSJsonConvert.Serialize(model),
			};

			return await _client.Post<ChartNote>(ModuleName, nameof(CreateChartNote), parameters);
		}

		public async Task<ChartNote> UpdateChartNote(ChartNote viewModel)
		{
			var model = ReflectionHelper.Merge<ChartNotePutModel>(new ChartNotePutModel(), viewModel);
			// This is the same field mapping as for creation; the put model carries Id instead of
			// PatientGUID and EnteredDateTime.
			model.NoteText = viewModel.Note;
			model.ChartNoteCategoryGUID = viewModel.CategoryId;

			var parameters = new TeltaLorWebApiClientHttpParms
			{
				Payload = CSJsonConvert.Serialize(model),
			};

			return await _client.Put<ChartNote>(ModuleName, nameof(UpdateChartNote), parameters);
		}
		#endregion
	}
}
