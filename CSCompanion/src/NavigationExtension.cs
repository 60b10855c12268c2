using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CSCompanion.Extensions
{
    public static class NavigationExtension
    {
        /// <summary>
        /// Pops the page when it is on top of its navigation stack and removes it when it lies
        /// lower; a page that is the root of its stack, as a page opened on its own is, stays.
        /// </summary>
        public static async Task SafePopAsync(this Page page, bool animated)
        {
            var stack = page.Navigation.NavigationStack;
            var index = stack.ToList().IndexOf(page);
            if (index <= 0)
                return;

            if (index == stack.Count - 1)
                await page.Navigation.PopAsync(animated);
            else
                page.Navigation.RemovePage(page);
        }
    }
}
