/*
 * One entry in a task folder: a numeric id, a title, an icon source and the name of the page it
 * targets, all set through the four-argument constructor.
 */
namespace CSCore
{
   public class TaskFolderItem
   {
      public TaskFolderItem()
      {
      }

      public TaskFolderItem(int theId, string theTitle, string theIconSource, string theTargetPage)
      {
         Id = theId;
         Title = theTitle;
         IconSource = theIconSource;
         TargetPage = theTargetPage;
      }

      public int Id
      {
         get;
         set;
      }
      public string Title
      {
         get;
         set;
      }
      public string IconSource
      {
         get;
         set;
      }
      public string TargetPage
      {
         get;
         set;
      }
   }
}
