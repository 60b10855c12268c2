using Xamarin.Forms;

namespace CSCompanion
{
    /// <summary>
    /// CSGesture Content Page
    /// 
    /// Base page type for gesture support.
    /// </summary>
    public class CSGestureContentPage : ContentPage
    {
        /// <summary>
        /// This base type adds no behaviour of its own; derived pages inherit the plain ContentPage
        /// behaviour.
        /// </summary>
        public CSGestureContentPage()
        {
        }

    }
}
