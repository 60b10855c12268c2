/*
 * Turns a captured photo file into downscaled, orientation-corrected JPEG bytes for shared code
 * through the ICSCamera service, and can also clear the folder that held the photo. ResizeImage
 * reads the image dimensions and asks CSPhotoHelper for a target size limited by
 * CSConstants.MaxSizeOfResidentPhoto. It then decodes and scales the bitmap and rotates or mirrors
 * it with the matrix that GetMatrixFor builds from the file's EXIF orientation tag. Errors in
 * either public method are not thrown; they are posted on MessagingCenter under "DebugMessage".
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Media;
using CSCore;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSCamera_Droid))]

namespace CSCompanion.Droid
{
    public class CSCamera_Droid : ICSCamera
    {
        public CSCamera_Droid()
        {
        }

        public byte[] ResizeImage(MediaFile theFile)
        {
            byte[] photoData = null;
            try
            {
                // First decode with inJustDecodeBounds=true to check dimensions
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InJustDecodeBounds = true;
                options.InInputShareable = true;

                // With InJustDecodeBounds set, this decode loads no pixels and only fills OutWidth
                // and OutHeight, so the target size can be worked out before the full image is
                // loaded.
                BitmapFactory.DecodeFile(theFile.Path, options);

                // Calculate new size
                var photoSize = CSPhotoHelper.CalaculateNewSize(options.OutWidth, options.OutHeight, CSConstants.MaxSizeOfResidentPhoto);

                options.InJustDecodeBounds = false;
                // The same options object is reused with bounds-only mode switched off, so this
                // second decode loads the full-resolution pixels.
                var fullBitmap = BitmapFactory.DecodeFile(theFile.Path, options);
                var bm = Bitmap.CreateScaledBitmap(fullBitmap, photoSize.Width, photoSize.Height, true);

                Matrix matrix = GetMatrixFor(theFile.Path);
                // The matrix is applied over the whole scaled bitmap. For a 90 or 270 degree
                // orientation the result has its width and height swapped, so an 800x600 scaled
                // image comes out 600x800.
                Bitmap rotatedBitmap = Bitmap.CreateBitmap(bm, 0, 0, photoSize.Width, photoSize.Height, matrix, true);

                using (var stream = new MemoryStream())
                {
                    // Quality 100 asks for the highest JPEG quality, so the byte size depends only
                    // on the pixel dimensions chosen above.
                    rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    photoData = stream.ToArray();
                }
                // The bitmaps' native memory is released now rather than left to the collector.
                fullBitmap.Recycle();
                bm.Recycle();
                rotatedBitmap.Recycle();
				return photoData;
            }
            catch (Exception ex)
            {

                MessagingCenter.Send(new DebugMessageCenterObject(), "DebugMessage", ex);
            }
            // This line is reached only after an exception. photoData is still null unless the
            // failure came after compression.
            return photoData;
        }

        public void DeletePhotos(string path)
        {
            try
            {
                // Obtains all files present in the directory of the specified path
                string[] images = Directory.GetFiles(System.IO.Path.GetDirectoryName(path), "*");

                // Checks to see if the directory contains any files, if any then they're deleted
                if (images.Length > 0)
                {
                    for (int i = 0; i < images.Length; i++)
                    {
                        File.Delete(images[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(new DebugMessageCenterObject(), "DebugMessage", ex);
            }
        }


        private Matrix GetMatrixFor(string aPath)
        {
            Matrix matrix = new Matrix();

            using (var exif = new ExifInterface(aPath))
            {

                // A missing orientation tag reads as 0, which matches no case below, so the
                // identity matrix leaves the image unchanged.
                var orientationStatus = exif.GetAttributeInt(ExifInterface.TagOrientation, 0);


                switch (orientationStatus)
                {
                    case (int)Orientation.FlipHorizontal:
                        matrix.SetScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate180:
                        matrix.SetRotate(180);
                        break;
                    case (int)Orientation.FlipVertical:
                        matrix.SetRotate(180);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Transpose:
                        matrix.SetRotate(90);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate90:
                        matrix.SetRotate(90);
                        break;
                    case (int)Orientation.Transverse:
                        matrix.SetRotate(-90);
                        matrix.PostScale(-1, 1);
                        break;
                    case (int)Orientation.Rotate270:
                        matrix.SetRotate(-90);
                        break;
                }

                exif.Dispose();
            }

            return matrix;
        }
    }
}
