/*
 * Provides the shared request logic for pages that show a list one page at a time. A subclass sets
 * PageViewModel and RequestTopic and wires the view model's button events to these handlers. Each
 * handler sets refreshing and broadcasts the view model's current page model on RequestTopic,
 * tagged with a paging relationship. A numbered button sends a page number. Pageset moves shift
 * the set first and then request the page at the new pointer.
 */
using System;
using TeltaLor.Client.Enumerations.Pagination;
using CSCore;
using Xamarin.Forms;

namespace CSCompanion
{
    public abstract class PagingContentBase<T> : ContentPage
    {
        #region Overrides with Hooks

        protected VMPageModel<T> PageViewModel { get; set; }
        protected string RequestTopic { get; set; }

        protected void OnPage(string buttonText)
        {
            // Text that is not a number leaves selectedPage at 0, so page 0 is requested.
            Int32.TryParse(buttonText, out int selectedPage);
            PageViewModel.IsRefreshing = true;

            PageViewModel.PageModel.WhichPage = selectedPage;
            // The Initial relationship together with WhichPage asks for a page by its number
            // instead of following a link.
            MessagingCenter.Send<PageModelSender, CSPagedModel<T>>(new PageModelSender(PagingRelationship.Initial), RequestTopic, PageViewModel.PageModel);
        }

        protected virtual void OnPage(object sender, EventArgs args)
        {
            // The handler assumes the sender is a Button whose text is the page number.
            string buttonText = ((Button)sender).Text;
            OnPage(buttonText);
        }

        protected void OnPageLink(PagingRelationship rel)
        {
            PageViewModel.IsRefreshing = true;

            // The page model is sent unchanged; the relationship alone tells the receiver which
            // link to follow from it.
            MessagingCenter.Send<PageModelSender, CSPagedModel<T>>(new PageModelSender(rel), RequestTopic, PageViewModel.PageModel);
        }

        protected virtual void OnNextPageset(object sender, EventArgs args)
        {
            PageViewModel.SetNextPageset();
            // After moving the pageset, the page at the new pointer is requested, for example the
            // first page of the next set; the pointer is 0-based and page numbers start at 1.
            OnPage((PageViewModel.CurrentPagesetPointer + 1).ToString());
        }

        protected virtual void OnPrevPageset(object sender, EventArgs args)
        {
            PageViewModel.SetPrevPageset();
            // Mirrors OnNextPageset, moving the pageset back and then requesting the page at the
            // new pointer.
            OnPage((PageViewModel.CurrentPagesetPointer + 1).ToString());
        }
        #endregion Overrides with Hooks
    }
}
