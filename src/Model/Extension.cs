/*
 * Swaps a null sequence for an empty list so callers can enumerate without checking for null.
 */
using System.Collections.Generic;

namespace Utils.Model {
    public static class Extension {
        public static IEnumerable<T> CheckNull<T>(this IEnumerable<T> list) {
            return list ?? new List<T>(0);
        }
    }
}
