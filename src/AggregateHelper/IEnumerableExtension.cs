/*
 * Extension methods that append to an existing list the items built from each source element that
 * passes a filter, and return that same list so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVILIO.UTILS.AggregateHelper
{
    public static class IEnumerableExtension
    {
        public static List<T> ConcatWith<T, T1>(this List<T> t, IEnumerable<T1> t1, Func<T1, bool> @where,
            Action<T, T1> action) where T : new()
        {
            // A null source leaves the list unchanged; the source is enumerated once by Any and
            // again by Where.
            if (t1 != null && t1.Any(where))
            {
                foreach (var t2 in t1.Where(where))
                {
                    var t0 = new T();
                    action(t0, t2);
                    t.Add(t0);
                }
            }

            return t;
        }

        public static List<T> ConcatWith<T, T1>(this List<T> t, IEnumerable<T1> t1, Func<T1, bool> where,
            Action<List<T>, T1> action) where T : new()
        {
            if (t1 != null && t1.Any(where))
            {
                foreach (var t2 in t1.Where(where))
                {
                    // A fresh list for each element lets the action add any number of items,
                    // including none.
                    var t0 = new List<T>();
                    action(t0, t2);
                    t.AddRange(t0);
                }
            }

            return t;
        }
    }
}
