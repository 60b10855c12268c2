/*
 * Carries one CSMenuItemId, set either through the constructor or through the settable property.
 */
namespace CSCore
{
    public class MenuCountSender
    {
        public MenuCountSender()
        {
        }


        public MenuCountSender(CSMenuItemId menuId)
        {
            MenuId = menuId;
        }

        public CSMenuItemId MenuId { get;set; }
    }
}
