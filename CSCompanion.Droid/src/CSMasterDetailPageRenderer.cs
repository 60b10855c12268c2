/*
 * Custom Android renderer for CSMasterDetailPage that centres the toolbar title horizontally after
 * every layout pass, by moving each TextView child of the toolbar so that its middle lines up with
 * the toolbar's middle.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android.AppCompat;
using Android.Widget;
using Android.Runtime;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CSCompanion.CSMasterDetailPage), typeof(CSCompanion.Droid.CSMasterDetailPageRenderer))]

namespace CSCompanion.Droid
{
    public class CSMasterDetailPageRenderer : MasterDetailPageRenderer
    {

        public CSMasterDetailPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            Android.Support.V7.Widget.Toolbar outToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(CSCompanion.Droid.Resource.Id.toolbar);

            // If no view with the toolbar id is found in this renderer's tree, the title stays
            // where the base layout put it.
            if (outToolBar != null)
            {
                for (int i = 0; i < outToolBar.ChildCount; i++)
                {
                    if (outToolBar.GetChildAt(i) is TextView) 
                    {
                        var theTextView = outToolBar.GetChildAt(i) as TextView;

                        // Both halves use integer division before conversion to float. For a
                        // toolbar 1080 wide and a title 301 wide, X becomes 540 - 150 = 390.
                        float maxWidth = outToolBar.MeasuredWidth / 2;
                        float currViewWidth = theTextView.MeasuredWidth / 2;

                        theTextView.SetX(maxWidth - currViewWidth);
                    }
                }
            }
        }
    }
}
