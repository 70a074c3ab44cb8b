// Stand-in for the Gamelogic Grids plug-in (not the real library): the collection extension methods.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gamelogic
{
    public static class EnumerableExtensions
    {
        /// <summary>The first element with the smallest key; throws on an empty sequence.</summary>
        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return Best(source, selector, -1);
        }

        /// <summary>The first element with the largest key; throws on an empty sequence.</summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return Best(source, selector, 1);
        }

        private static T Best<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                T best = e.Current;
                TKey bestKey = selector(best);
                while (e.MoveNext())
                {
                    TKey key = selector(e.Current);
                    if (sign * comparer.Compare(key, bestKey) > 0)
                    {
                        best = e.Current;
                        bestKey = key;
                    }
                }
                return best;
            }
        }

        /// <summary>Fisher-Yates shuffle in place, drawing from UnityEngine.Random.</summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        /// <summary>A uniformly chosen element (UnityEngine.Random); throws on an empty sequence.</summary>
        public static T RandomItem<T>(this IEnumerable<T> source)
        {
            var list = source as IList<T> ?? source.ToList();
            if (list.Count == 0) throw new InvalidOperationException("Sequence contains no elements");
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            foreach (var item in items) set.Add(item);
        }
    }
}
