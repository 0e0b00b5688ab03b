/*
 * Reads a whole file as UTF-8 text, opening it read-only with asynchronous I/O while still letting
 * other readers open it.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Nortavex.Utils
{
    public static class FileExtensions
    {
        public static async Task<string> ReadAllTextAsync(string filePath)
        {
            using (var sourceStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            {
                return await sourceStream.ReadAllTextAsync();
            }
        }
    }
}
