using System.Collections.Generic;
using System.Linq;

namespace Nortavex.Utils
{
    /// <summary>
    /// Provides an extension method to help managing enumerable.
    /// This class provides a way to group operations on enumerable.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True is the source is empty or null
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            // Also treats a null source as empty; Any may enumerate the first element of a lazy
            // source.
            return source == null || !source.Any();
        }
    }
}
