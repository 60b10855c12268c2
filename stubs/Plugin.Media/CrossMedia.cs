// Stand-in for the camera plugin (Plugin.Media), which is not served here. It plays the phone's
// camera and photo album: the "photo" is the image file that the environment variable
// CSCOMPANION_PHOTO names; with none set, taking or picking a photo returns null, as when the
// user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new StandInMedia();
    }

    class StandInMedia : IMedia
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// Copies the device's photo to the options' Directory and Name under the app's pictures
        /// folder, as a camera stores a new shot.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var source = PhotoFile();
            if (source == null)
                return Task.FromResult<MediaFile>(null);

            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pictures", options?.Directory ?? "");
            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, string.IsNullOrEmpty(options?.Name) ? Path.GetFileName(source) : options.Name);
            File.Copy(source, target, true);
            return Task.FromResult(new MediaFile(target));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var source = PhotoFile();
            return Task.FromResult(source == null ? null : new MediaFile(source));
        }

        static string PhotoFile()
        {
            var path = Environment.GetEnvironmentVariable("CSCOMPANION_PHOTO");
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
        }
    }
}
