/*
 * Converts between strings and streams. GetStream writes UTF-8 bytes into a new MemoryStream
 * positioned at its start, and ReadAllTextAsync copies a stream into memory and decodes it in one
 * piece.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Nortavex.Utils
{
    public static class StreamExtensions
    {
        public static Stream GetStream(this string value)
        {
            MemoryStream stream = new MemoryStream();
            if (value.IsEmpty())
            {
                return stream;
            }

            // Passing true for leaveOpen keeps the MemoryStream usable after the writer is
            // disposed.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // The UTF-8 bytes are written as a byte array, with no length prefix, so the stream
                // is plain text.
                writer.Write(Encoding.UTF8.GetBytes(value));
            }

            // Rewinding lets the caller read from the first byte rather than from the end.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        public static async Task<string> ReadAllTextAsync(this System.IO.Stream sourceStream)
        {
            return await sourceStream.ReadAllTextAsync(System.Text.Encoding.UTF8);
        }
        /// <summary>
        /// Reads from the stream's current position to its end without disposing it; decoding all
        /// the bytes at once keeps multi-byte characters that straddle 4096-byte reads intact.
        /// </summary>
        public static async Task<string> ReadAllTextAsync(this System.IO.Stream sourceStream, System.Text.Encoding encoding)
        {
            var bytesRead = 0;

            // copy example based on stream methods in http://msdn.microsoft.com/en-us/library/system.io.stream.aspx
            var buffer = new byte[4096];

            using (var ms = new System.IO.MemoryStream())
            {
                while ((bytesRead = await sourceStream.ReadAsync(buffer, 0, buffer.Length)) != 0)
                {
                    ms.Write(buffer, 0, bytesRead);
                }

                

                return encoding.GetString(ms.ToArray());
            }
        }
    }
}
