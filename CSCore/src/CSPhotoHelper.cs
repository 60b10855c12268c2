using System;


namespace CSCore
{
    public class CSPhotoHelper
    {
        public CSPhotoHelper()
        {
        }

        /// <summary>
        /// Fits an image to maxSize while keeping its aspect ratio; a zero or negative input gives
        /// an unset size.
        /// </summary>
        public static CSPhotoSize CalaculateNewSize(int origWidth, int origHeight, int maxSize)
        {
            CSPhotoSize newImageSize = new CSPhotoSize();

            if(origWidth<= 0 || origHeight <= 0 || maxSize <= 0)
            {
                return newImageSize;
            }

            double aspectRatio = (double) origHeight / (double)origWidth;

            if(aspectRatio > 1)
            {
                //normal - The original Height is greater then the width. maxsize is the maximum height maintaining aspect ration
                newImageSize.Height = Math.Min(maxSize, origHeight);
                // Example 1000x2000 with max 800: ratio 2.0, height 800, width 400; the cast
                // truncates.
                newImageSize.Width = (int)(newImageSize.Height / aspectRatio);
            }
            else
            {
                //wide - maxsize is the maximum width maintaining aspect ration
                newImageSize.Width = Math.Min(maxSize, origWidth);
                // Example 2000x1000 with max 800: ratio 0.5, width 800, height 400. Square images
                // take this branch; a smaller image keeps its size.
                newImageSize.Height = (int)(newImageSize.Width * aspectRatio);
            }
            


            return newImageSize;
        }
    }
}
