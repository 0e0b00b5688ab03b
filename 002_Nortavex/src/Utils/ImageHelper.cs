/*
 * Checks a file extension against a fixed set of image types, ignoring case; the leading dot is
 * required, so ".PNG" matches but "png" does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nortavex.Utils
{
    public class ImageHelper
    {
        static readonly HashSet<string> imageFileExtension = new HashSet<string>(new[] { ".png", ".bmp", ".jpg", ".jpeg", ".tif", ".tiff", ".gif" }, StringComparer.InvariantCultureIgnoreCase);

        public static bool IsImageFileExtension(string extension)
        {
            return imageFileExtension.Contains(extension);
        }
    }
}
