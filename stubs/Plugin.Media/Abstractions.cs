// Stand-in for the camera plugin's abstractions (Plugin.Media.Abstractions): only the members the
// app calls.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public enum PhotoSize
    {
        Full,
        Custom
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public string Directory { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// The photo's bytes in a seekable stream that stays usable after the file is disposed.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            return new MemoryStream(File.ReadAllBytes(Path));
        }

        public void Dispose() { }
    }
}
