/*
 * Finds the zero-based position of the first element equal to a value, using the type's default
 * equality when no comparer is given, and returns -1 when nothing matches.
 */
using System;
namespace HelpDesk
{
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerableExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> obj, T value)
        {
            return IndexOf(obj, value, null);
        }

        public static int IndexOf<T>(this IEnumerable<T> obj, T value, IEqualityComparer<T> comparer)
        {
            comparer = comparer ?? EqualityComparer<T>.Default;
            // found is null only when no element matched; for {5,7,5} and value 5 the first pair
            // (5,0) wins, so the result is 0.
            var found = obj
                .Select((a, i) => new { a, i })
                .FirstOrDefault(x => comparer.Equals(x.a, value));
            return found != null ? found.i : -1;
        }
    }

}
