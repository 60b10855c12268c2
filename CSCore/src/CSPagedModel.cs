/*
 * Wraps a pagination model and gives safe read access to it. The current page number, page size,
 * current items and first/next/previous/last flags are all read live from the wrapped model. When
 * that model is null, each member falls back to zero, null or false instead of throwing. WhichPage
 * is only stored here and is not read by any other member of the class.
 */
using System.Collections.Generic;
using TeltaLor.Client.Models.Pagination;

namespace CSCore
{
   public class CSPagedModel<T>
   {
      private bool _hasFirst;
      private int _whichPage;
      /// <summary>
      /// May be null: every getter below checks for null before reading from it.
      /// </summary>
      protected PageModel _pageModel;

      public CSPagedModel(PageModel pageModel)
      {
         _pageModel = pageModel;
      }

      public PageModel PageModel
      {
         get { return _pageModel; }
      }

      public int WhichPage
      {
         get { return _whichPage; }
         set { _whichPage = value; }
      }

      /*
       * Return: The serial number of this page.
       */
      public int CurentPageNumber
      {
         get
         {
            if (_pageModel == null)
            {
               return 0;
            }
            else
            {
               return _pageModel.CurrentPageNumber;
            }
         }
      }

      /*
       * Return: Item count of each page.
       */
      public int PageSize
      {
         get
         {
            if (_pageModel == null)
            {
               return 0;
            }
            else
            {
               return _pageModel.PageSize;
            }
         }
      }

      public IEnumerable<T> CurentPage
      {
         get
         {
            if (_pageModel != null)
            {
               // A direct cast, so if the page's items do not implement IEnumerable<T> this throws
               // InvalidCastException rather than returning null.
               return (IEnumerable<T>)_pageModel.CurrentPage;
            }
            else
            {
               return null;
            }
         }
      }

      /// <summary>
      /// Unlike the other flags, this result is kept in _hasFirst. When the page model is null, it
      /// returns the last computed value, which is false if the flag was never computed.
      /// </summary>
      public bool HasFirstPage
      {
         get
         {
            if (_pageModel != null)
            {
               _hasFirst = _pageModel.FirstPage != null;
            }
            return _hasFirst;
         }
      }

      /// <summary>
      /// Recomputed on every read; false when there is no page model. The same holds for
      /// HasPrevPage and HasLastPage.
      /// </summary>
      public bool HasNextPage
      {
         get
         {
            bool isExist = false;
            if (_pageModel != null)
            {
               isExist = _pageModel.NextPage != null;
            }
            return isExist;
         }
      }

      public bool HasPrevPage
      {
         get
         {
            bool isExist = false;
            if (_pageModel != null)
            {
               isExist = _pageModel.PrevPage != null;
            }
            return isExist;
         }
      }

      public bool HasLastPage
      {
         get
         {
            bool isExist = false;
            if (_pageModel != null)
            {
               isExist = _pageModel.LastPage != null;
            }
            return isExist;
         }
      }
   }
}
