// Stand-in for LinqTools, a LINQ-to-objects library: the same query operators, handed on to System.Linq.
// Its ordered sequence carries the key type as a second type parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using L = System.Linq.Enumerable;

namespace LinqTools
{
    public interface IOrderedEnumerable<TElement, TKey> : System.Linq.IOrderedEnumerable<TElement>
    {
    }

    public interface IGrouping<TKey, TElement> : IEnumerable<TElement>
    {
        TKey Key { get; }
    }

    public static class Enumerable
    {
        sealed class Ordered<TElement, TKey> : IOrderedEnumerable<TElement, TKey>
        {
            readonly System.Linq.IOrderedEnumerable<TElement> inner;

            public Ordered(System.Linq.IOrderedEnumerable<TElement> inner)
            {
                this.inner = inner;
            }

            public System.Linq.IOrderedEnumerable<TElement> CreateOrderedEnumerable<TNextKey>(Func<TElement, TNextKey> keySelector, IComparer<TNextKey> comparer, bool descending)
            {
                return inner.CreateOrderedEnumerable(keySelector, comparer, descending);
            }

            public IEnumerator<TElement> GetEnumerator() { return inner.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return inner.GetEnumerator(); }
        }

        sealed class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
        {
            readonly System.Linq.IGrouping<TKey, TElement> inner;

            public Grouping(System.Linq.IGrouping<TKey, TElement> inner)
            {
                this.inner = inner;
            }

            public TKey Key { get { return inner.Key; } }
            public IEnumerator<TElement> GetEnumerator() { return inner.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return inner.GetEnumerator(); }
        }

        public static IEnumerable<int> Range(int start, int count) { return L.Range(start, count); }

        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return L.Where(source, predicate); }
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) { return L.Select(source, selector); }
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector) { return L.Select(source, selector); }
        public static IEnumerable<TResult> Cast<TResult>(this IEnumerable source) { return L.Cast<TResult>(source); }
        public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second) { return L.Concat(first, second); }
        public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source) { return L.Distinct(source); }
        public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second) { return L.Except(first, second); }
        public static IEnumerable<TSource> Union<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second) { return L.Union(first, second); }
        public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> source, int count) { return L.Take(source, count); }
        public static IEnumerable<TSource> SkipWhile<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return L.SkipWhile(source, predicate); }

        public static IOrderedEnumerable<TSource, TKey> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { return new Ordered<TSource, TKey>(L.OrderBy(source, keySelector)); }
        public static IOrderedEnumerable<TSource, TKey> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { return new Ordered<TSource, TKey>(L.OrderByDescending(source, keySelector)); }
        public static IOrderedEnumerable<TSource, TKey> ThenBy<TSource, TOuterKey, TKey>(this IOrderedEnumerable<TSource, TOuterKey> source, Func<TSource, TKey> keySelector) { return new Ordered<TSource, TKey>(L.ThenBy(source, keySelector)); }

        public static IEnumerable<IGrouping<TKey, TSource>> GroupBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) { return L.Select(L.GroupBy(source, keySelector), g => (IGrouping<TKey, TSource>)new Grouping<TKey, TSource>(g)); }
        public static IEnumerable<IGrouping<TKey, TElement>> GroupBy<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector) { return L.Select(L.GroupBy(source, keySelector, elementSelector), g => (IGrouping<TKey, TElement>)new Grouping<TKey, TElement>(g)); }
        public static IEnumerable<TResult> GroupBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector) { return L.GroupBy(source, keySelector, resultSelector); }

        public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source) { return L.ToList(source); }
        public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source) { return L.ToArray(source); }
        public static Dictionary<TKey, TElement> ToDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector) { return L.ToDictionary(source, keySelector, elementSelector); }

        public static bool Any<TSource>(this IEnumerable<TSource> source) { return L.Any(source); }
        public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return L.Any(source, predicate); }
        public static int Count<TSource>(this IEnumerable<TSource> source) { return L.Count(source); }
        public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return L.Count(source, predicate); }
        public static TSource First<TSource>(this IEnumerable<TSource> source) { return L.First(source); }
        public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) { return L.First(source, predicate); }
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source) { return L.FirstOrDefault(source); }
        public static TSource Last<TSource>(this IEnumerable<TSource> source) { return L.Last(source); }
        public static TSource ElementAt<TSource>(this IEnumerable<TSource> source, int index) { return L.ElementAt(source, index); }

        public static TAccumulate Aggregate<TSource, TAccumulate>(this IEnumerable<TSource> source, TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> func) { return L.Aggregate(source, seed, func); }
        public static float Sum(this IEnumerable<float> source) { return L.Sum(source); }
        public static int Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) { return L.Sum(source, selector); }
        public static TSource Min<TSource>(this IEnumerable<TSource> source) { return L.Min(source); }
    }
}
