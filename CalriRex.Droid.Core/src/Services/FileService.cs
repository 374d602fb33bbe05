/*
 * Stores files by relative name under the personal folder, or under its .cache subfolder when
 * useUserStorage is false, and each method gets its path from GetPath. The async methods run
 * blocking File calls on the thread pool, except ExistsAsync, which returns a finished task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// Files in the app's personal folder for user storage, else in its cache folder.
    /// </summary>
    public class FileService : IFileService
    {
        public bool Exists(string filename, bool useUserStorage = true)
        {
            return File.Exists(GetPath(filename, useUserStorage));
        }

        public Task<bool> ExistsAsync(string filename, bool useUserStorage = true)
        {
            return Task.FromResult(Exists(filename, useUserStorage));
        }

        public Task WriteTextAsync(string filename, string text, bool useUserStorage = true)
        {
            var path = GetPath(filename, useUserStorage);
            // Creates the file's folder with any subfolders, such as logs for logs/a.txt, before
            // writing; failures surface when the task is awaited.
            return Task.Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, text);
            });
        }

        public string ReadText(string filename, bool useUserStorage = true)
        {
            // A missing file throws FileNotFoundException, and a missing folder throws
            // DirectoryNotFoundException.
            return File.ReadAllText(GetPath(filename, useUserStorage));
        }

        public Task<string> ReadTextAsync(string filename, bool useUserStorage = true)
        {
            var path = GetPath(filename, useUserStorage);
            // The path is fixed now, and read failures such as a missing file surface when the
            // task is awaited.
            return Task.Run(() => File.ReadAllText(path));
        }

        public Stream OpenReadFileStream(string filename, bool useUserStorage = true)
        {
            return File.OpenRead(GetPath(filename, useUserStorage));
        }

        private static string GetPath(string filename, bool useUserStorage)
        {
            // The folder is made on the first write; until then it need not exist.
            var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            // For a.json this gives <personal>/a.json, or <personal>/.cache/a.json; a rooted
            // filename replaces the folder, as Path.Combine does.
            return Path.Combine(useUserStorage ? personal : Path.Combine(personal, ".cache"), filename);
        }
    }
}
