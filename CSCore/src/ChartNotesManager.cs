/*
 * Serves chart-note requests that arrive as MessagingCenter messages and returns results the same
 * way. Each request obtains the chart-notes service through SecurityManager's client, makes one
 * call and sends the result under a "...Result" message. Any exception is wrapped in a CSException
 * named after the operation and sent as "InternalException", so callers get no direct return
 * value. Categories are cached after the first non-empty fetch, and later requests reuse that
 * cache.
 */
using System;
using System.Collections.Generic;
using TeltaLor.ChartNotes;
using TeltaLor.ChartNotes.Extensions;
using TeltaLor.ChartNotes.Models.ViewModels;
using Xamarin.Forms;

namespace CSCore
{
   public class ChartNotesManager : BaseEntityManager
   {
      /// <summary>
      /// Category cache: null until the first successful fetch. An empty list is treated as not
      /// cached and is fetched again.
      /// </summary>
      private List<ChartNoteCategory> _categories;

      public ChartNotesManager() : base()
      {
         InitializeMessageCenterSubscriptions();
         _categories = null;
      }

      public List<ChartNoteCategory> Categories { get { return _categories; } }

      async System.Threading.Tasks.Task RequestChartNoteCategories()
      {
         try
         {
            // Only goes to the server when the cache is null or empty. Otherwise the cached list
            // is sent without a network call.
            if (_categories == null || _categories.Count == 0)
            {
               var service = await GetChartNoteService();
               var categories = await service.GetChartNoteCategories();
               _categories = categories;
               MessagingCenter.Send<ChartNotesManager, List<ChartNoteCategory>>(this, "ChartNoteCategoriesResult", categories);
            }
            else
            {
               MessagingCenter.Send<ChartNotesManager, List<ChartNoteCategory>>(this, "ChartNoteCategoriesResult", _categories);
            }
         }
         catch (System.Exception ex)
         {
            MessagingCenter.Send<ChartNotesManager, CSException>(this, "InternalException", new CSException("RequestChartNoteCategories", ex));
         }
      }

      async System.Threading.Tasks.Task RequestChartNotes(string patientId)
      {
         try
         {
            // Guid.Parse throws on a null or malformed id. That exception is caught below and
            // reported as "InternalException", and no "ChartNotesResult" is sent.
            var givenGuid = Guid.Parse(patientId);
            var service = await GetChartNoteService();
            var theChartNotes = await service.GetChartNotes(givenGuid);
            MessagingCenter.Send<ChartNotesManager, List<ChartNote>>(this, "ChartNotesResult", theChartNotes);
         }
         catch (System.Exception ex)
         {
            MessagingCenter.Send<ChartNotesManager, CSException>(this, "InternalException", new CSException("RequestChartNotes", ex));
         }
      }

		async System.Threading.Tasks.Task CreateChartNote(ChartNote viewModel)
      {
         try
         {
            var service = await GetChartNoteService();
            var result = await service.CreateChartNote(viewModel);
            // The sound is posted to the main thread by the base class before the result message
            // is sent. If the service call throws, no sound plays.
            PlaySubmitSuccessfulSound();
            MessagingCenter.Send<ChartNotesManager, ChartNote>(this, "CreateChartNoteResult", result);
         }
         catch (System.Exception ex)
         {
            MessagingCenter.Send<ChartNotesManager, CSException>(this, "InternalException", new CSException("CreateChartNote", ex));
         }
      }


		async System.Threading.Tasks.Task UpdateChartNote(ChartNote viewModel)
      {
         try
         {
            var service = await GetChartNoteService();
            var result = await service.UpdateChartNote(viewModel);
            PlaySubmitSuccessfulSound();
            MessagingCenter.Send<ChartNotesManager, ChartNote>(this, "UpdateChartNoteResult", result);
         }
         catch (System.Exception ex)
         {
            MessagingCenter.Send<ChartNotesManager, CSException>(this, "InternalException", new CSException("UpdateChartNote", ex));
         }
      }

      /// <summary>
      /// Builds the service fresh on each call, so every request goes through
      /// SecurityManager.GetClientApi again.
      /// </summary>
      async System.Threading.Tasks.Task<IChartNotesService> GetChartNoteService()
      {
         var client = await SecurityManager.GetClientApi();
         return await client.ChartNotes();
      }

      void InitializeMessageCenterSubscriptions()
      {
         // The message argument is passed straight through. "RequestChartNotes" carries the
         // patient id as a string, while create and update carry the ChartNote itself.
         MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestChartNoteCategories", async (sender) =>
         {
            await RequestChartNoteCategories().ConfigureAwait(false);
         });

         MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "RequestChartNotes", async (sender, arg) =>
         {
            await RequestChartNotes(arg).ConfigureAwait(false);
         });

         MessagingCenter.Subscribe<DefaultMessagingCenterSender, ChartNote>(this, "CreateChartNote", async (sender, arg) =>
         {
            await CreateChartNote(arg).ConfigureAwait(false);
         });

         MessagingCenter.Subscribe<DefaultMessagingCenterSender, ChartNote>(this, "UpdateChartNote", async (sender, arg) =>
         {
            await UpdateChartNote(arg).ConfigureAwait(false);
         });
      }
   }
}
