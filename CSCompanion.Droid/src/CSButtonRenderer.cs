/*
 * Renders the shared CSButton on Android by applying its content alignment and a comma-separated
 * padding string to the native button view. Both settings are applied once when an element is
 * attached, and again whenever the matching bindable property changes, so edits made in shared
 * code at runtime reach the native view. Alignment maps the two TextAlignment values to Android
 * gravity flags and combines them. Padding parses CSPadding into the four pixel values Android
 * expects. Each update does nothing until the Element is a CSButton and the native Control exists.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TextAlignment = Xamarin.Forms.TextAlignment;

[assembly: ExportRenderer(typeof(CSCompanion.CSButton), typeof(CSCompanion.Droid.CSButtonRenderer))]

namespace CSCompanion.Droid
{
    public class CSButtonRenderer : ButtonRenderer
    {
        private Context _context;
        public CSButtonRenderer(Context context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Base runs first because it creates the native Control that both helpers need; calling
        /// them earlier would hit their null guard and skip the initial settings.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            UpdateAlignment();
            SetPadding();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CSButton.VerticalContentAlignmentProperty.PropertyName
                || e.PropertyName == CSButton.HorizontalContentAlignmentProperty.PropertyName)
            {
                UpdateAlignment();
            }
            else if (e.PropertyName == CSButton.CSPaddingProperty.PropertyName)
            {
                SetPadding();
            }
            // Base still runs for every property, including the ones handled above, so the
            // standard button properties keep updating.
            base.OnElementPropertyChanged(sender, e);
        }

        private void UpdateAlignment()
        {
            var csbutton = Element as CSButton;
            if (csbutton == null || Control == null)
            {
                return;
            }

            // Vertical and horizontal flags are ORed into one gravity value; Start and End are
            // layout-relative, so they follow right-to-left layouts.
            Control.Gravity = ToContentVerticalAlignment(csbutton.VerticalContentAlignment) | ToContentHorizontalAlignment(csbutton.HorizontalContentAlignment);
        }

        private void SetPadding()
        {
            var csbutton = Element as CSButton;
            if (csbutton == null || Control == null)
                return;

            // Values follow Android's left, top, right, bottom order and default to zero; any
            // count other than one to four leaves all four at zero, and int.Parse throws on an
            // entry that is not an integer, such as the empty entry after a trailing comma.
            var padding = new int[4];
            if (!String.IsNullOrEmpty(csbutton.CSPadding))
            {
                string[] paddingList = csbutton.CSPadding.Split(',');

                if (paddingList.Length == 4)
                {
                    padding[0] = int.Parse(paddingList[0]);
                    padding[1] = int.Parse(paddingList[1]);
                    padding[2] = int.Parse(paddingList[2]);
                    padding[3] = int.Parse(paddingList[3]);
                }
                else if (paddingList.Length == 3)
                {
                    // Three values reuse the second for the bottom: "4,8,12" gives left 4, top 8,
                    // right 12 and bottom 8.
                    padding[0] = int.Parse(paddingList[0]);
                    padding[1] = int.Parse(paddingList[1]);
                    padding[2] = int.Parse(paddingList[2]);
                    padding[3] = int.Parse(paddingList[1]);
                }
                else if (paddingList.Length == 2)
                {
                    // Two values act as horizontal then vertical: "6,10" gives left and right 6,
                    // top and bottom 10.
                    padding[0] = int.Parse(paddingList[0]);
                    padding[1] = int.Parse(paddingList[1]);
                    padding[2] = int.Parse(paddingList[0]);
                    padding[3] = int.Parse(paddingList[1]);
                }
                else if (paddingList.Length == 1)
                {
                    // A single value such as "5" sets all four sides to 5.
                    padding[0] = int.Parse(paddingList[0]);
                    padding[1] = int.Parse(paddingList[0]);
                    padding[2] = int.Parse(paddingList[0]);
                    padding[3] = int.Parse(paddingList[0]);
                }

                // A null or empty CSPadding skips this call, so the view keeps its existing
                // padding rather than being zeroed.
                Control.SetPadding(padding[0], padding[1], padding[2], padding[3]);
            }
        }

        private GravityFlags ToContentVerticalAlignment(TextAlignment requestedAlignment)
        {
            switch (requestedAlignment)
            {
                case TextAlignment.Center:
                    return GravityFlags.Center;

                case TextAlignment.Start:
                    return GravityFlags.Top;

                case TextAlignment.End:
                    return GravityFlags.Bottom;
                // Any unlisted alignment value falls back to centering, the same result as Center.
                default:
                    return GravityFlags.Center;
            }
        }

        private GravityFlags ToContentHorizontalAlignment(TextAlignment requestedAlignment)
        {
            switch (requestedAlignment)
            {
                case TextAlignment.Center:
                    return GravityFlags.Center;

                case TextAlignment.Start:
                    return GravityFlags.Start;

                case TextAlignment.End:
                    // End maps to the layout-relative End, as Start does to Start.
                    return GravityFlags.End;
                default:
                    return GravityFlags.Center;
            }
        }
    }
}
