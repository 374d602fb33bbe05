/*
 * File checks and reads come in both sync and async forms, while writing is async only. Every
 * member takes a flag that defaults to user storage, so pass false to select non-user storage.
 */
using System.IO;
using System.Threading.Tasks;

namespace CalriRex.Services
{
    public interface IFileService
    {
        bool Exists(string filename, bool useUserStorage = true);
        Task<bool> ExistsAsync(string filename, bool useUserStorage = true);

        Task WriteTextAsync(string filename, string text, bool useUserStorage = true);

        string ReadText(string filename, bool useUserStorage = true);
        Task<string> ReadTextAsync(string filename, bool useUserStorage = true);

        Stream OpenReadFileStream(string filename, bool useUserStorage = true);
    }
}
