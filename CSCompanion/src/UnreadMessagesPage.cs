/*
 * A MessagesPage whose constructor always passes true along with its title.
 */
namespace CSCompanion
{
	public class UnreadMessagesPage:MessagesPage
	{
		public UnreadMessagesPage (string title) : base (title, true)
		{
		}
	}
}
