/*
 * Camera contract. It resizes a captured Plugin.Media file into bytes and deletes photos at a
 * given path.
 */
using Plugin.Media.Abstractions;

namespace CSCore
{
    public interface ICSCamera
    {
       byte[] ResizeImage(MediaFile theFile);
       void DeletePhotos(string path);
    }
}
