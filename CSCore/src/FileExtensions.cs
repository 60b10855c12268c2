using System;
using System.IO;
using System.Threading.Tasks;

namespace CSCore
{
    /// <summary>
    /// The app's local folder for downloaded attachments.
    /// </summary>
    public static class FileExtensions
    {
        public static string LocalFolder
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CSConstants.AttachmentsDirectory);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Writes the data to LocalFolder under the file name, replacing any file of that name, and
        /// returns the file's absolute path.
        /// </summary>
        public static async Task<string> SaveToLocalFolderAsync(byte[] data, string fileName)
        {
            var path = Path.Combine(LocalFolder, Path.GetFileName(fileName));
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                await stream.WriteAsync(data, 0, data.Length);
            }
            return path;
        }
    }
}
