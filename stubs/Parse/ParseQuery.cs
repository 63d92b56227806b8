// Stand-in for the Parse Unity SDK's ParseQuery<T>: called members only, run over the in-memory
// ParseServer; written for this project, not the SDK's code. As in the SDK a query is immutable:
// every Where/Order/Limit call returns a new query. Every task returned is already complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        private struct Order
        {
            public string Key;
            public bool Descending;
        }

        private readonly string m_className;
        private readonly List<Func<ParseServer.Record, bool>> m_filters;
        private readonly List<Order> m_orders;
        private readonly int m_limit;
        private readonly int m_skip;

        public ParseQuery()
            : this(ClassNameOf())
        {
        }

        public ParseQuery(string className)
        {
            m_className = className;
            m_filters = new List<Func<ParseServer.Record, bool>>();
            m_orders = new List<Order>();
            m_limit = -1;
        }

        private ParseQuery(ParseQuery<T> source, Func<ParseServer.Record, bool> filter, List<Order> orders, int limit, int skip)
        {
            m_className = source.m_className;
            m_filters = new List<Func<ParseServer.Record, bool>>(source.m_filters);
            if (filter != null)
            {
                m_filters.Add(filter);
            }
            m_orders = orders ?? new List<Order>(source.m_orders);
            m_limit = limit;
            m_skip = skip;
        }

        public string ClassName
        {
            get { return m_className; }
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return Where(key, (exists, stored) => exists && Matches(stored, value));
        }

        public ParseQuery<T> WhereNotEqualTo(string key, object value)
        {
            return Where(key, (exists, stored) => !(exists && Matches(stored, value)));
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<TIn> list = values.ToList();
            return Where(key, (exists, stored) => exists && list.Any(v => Matches(stored, v)));
        }

        public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<TIn> list = values.ToList();
            return Where(key, (exists, stored) => !(exists && list.Any(v => Matches(stored, v))));
        }

        public ParseQuery<T> WhereGreaterThan(string key, object value)
        {
            return Where(key, (exists, stored) => exists && Comparable(stored, value) && Compare(stored, value) > 0);
        }

        public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
        {
            return Where(key, (exists, stored) => exists && Comparable(stored, value) && Compare(stored, value) >= 0);
        }

        public ParseQuery<T> WhereLessThan(string key, object value)
        {
            return Where(key, (exists, stored) => exists && Comparable(stored, value) && Compare(stored, value) < 0);
        }

        public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
        {
            return Where(key, (exists, stored) => exists && Comparable(stored, value) && Compare(stored, value) <= 0);
        }

        public ParseQuery<T> WhereExists(string key)
        {
            return Where(key, (exists, stored) => exists && stored != null);
        }

        public ParseQuery<T> WhereDoesNotExist(string key)
        {
            return Where(key, (exists, stored) => !exists || stored == null);
        }

        public ParseQuery<T> OrderBy(string key)
        {
            return new ParseQuery<T>(this, null, new List<Order> { new Order { Key = key } }, m_limit, m_skip);
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            return new ParseQuery<T>(this, null, new List<Order> { new Order { Key = key, Descending = true } }, m_limit, m_skip);
        }

        public ParseQuery<T> ThenBy(string key)
        {
            return new ParseQuery<T>(this, null, new List<Order>(m_orders) { new Order { Key = key } }, m_limit, m_skip);
        }

        public ParseQuery<T> ThenByDescending(string key)
        {
            return new ParseQuery<T>(this, null, new List<Order>(m_orders) { new Order { Key = key, Descending = true } }, m_limit, m_skip);
        }

        public ParseQuery<T> Limit(int count)
        {
            return new ParseQuery<T>(this, null, null, count, m_skip);
        }

        public ParseQuery<T> Skip(int count)
        {
            return new ParseQuery<T>(this, null, null, m_limit, count);
        }

        // Pointed-to objects always come back whole here, so there is nothing to include.
        public ParseQuery<T> Include(string key)
        {
            return new ParseQuery<T>(this, null, null, m_limit, m_skip);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return FindAsync(CancellationToken.None);
        }

        public Task<IEnumerable<T>> FindAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult<IEnumerable<T>>(Run(m_limit));
        }

        public Task<T> FirstAsync()
        {
            return FirstAsync(CancellationToken.None);
        }

        public Task<T> FirstAsync(CancellationToken cancellationToken)
        {
            List<T> found = Run(1);
            if (found.Count == 0)
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
            }
            return Task.FromResult(found[0]);
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return FirstOrDefaultAsync(CancellationToken.None);
        }

        public Task<T> FirstOrDefaultAsync(CancellationToken cancellationToken)
        {
            List<T> found = Run(1);
            return Task.FromResult(found.Count > 0 ? found[0] : null);
        }

        public Task<int> CountAsync()
        {
            return CountAsync(CancellationToken.None);
        }

        public Task<int> CountAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(Select().Count());
        }

        public Task<T> GetAsync(string objectId)
        {
            return GetAsync(objectId, CancellationToken.None);
        }

        public Task<T> GetAsync(string objectId, CancellationToken cancellationToken)
        {
            List<T> found = WhereEqualTo("objectId", objectId).Run(1);
            if (found.Count == 0)
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + m_className + " " + objectId));
            }
            return Task.FromResult(found[0]);
        }

        private ParseQuery<T> Where(string key, Func<bool, object, bool> test)
        {
            return new ParseQuery<T>(this, record =>
            {
                bool exists;
                object stored = ParseServer.StoredValue(record, key, out exists);
                return test(exists, stored);
            }, null, m_limit, m_skip);
        }

        private IEnumerable<ParseServer.Record> Select()
        {
            IEnumerable<ParseServer.Record> records = ParseServer.FindAll(m_className).Where(r => m_filters.All(f => f(r)));
            if (m_orders.Count > 0)
            {
                List<ParseServer.Record> sorted = records.ToList();
                // A stable sort: records that compare equal keep the server's order.
                sorted = sorted.Select((r, i) => new KeyValuePair<int, ParseServer.Record>(i, r))
                    .OrderBy(p => p, Comparer<KeyValuePair<int, ParseServer.Record>>.Create(CompareForOrder))
                    .Select(p => p.Value)
                    .ToList();
                records = sorted;
            }
            return records;
        }

        private int CompareForOrder(KeyValuePair<int, ParseServer.Record> a, KeyValuePair<int, ParseServer.Record> b)
        {
            foreach (Order order in m_orders)
            {
                bool existsA;
                bool existsB;
                object valueA = ParseServer.StoredValue(a.Value, order.Key, out existsA);
                object valueB = ParseServer.StoredValue(b.Value, order.Key, out existsB);
                int result = Compare(valueA, valueB);
                if (result != 0)
                {
                    return order.Descending ? -result : result;
                }
            }
            return a.Key.CompareTo(b.Key);
        }

        private List<T> Run(int limit)
        {
            IEnumerable<ParseServer.Record> records = Select();
            if (m_skip > 0)
            {
                records = records.Skip(m_skip);
            }
            if (limit >= 0)
            {
                records = records.Take(limit);
            }
            Dictionary<string, ParseObject> loaded = new Dictionary<string, ParseObject>();
            List<T> result = new List<T>();
            foreach (ParseServer.Record record in records)
            {
                result.Add((T)ParseServer.Materialise(record, typeof(T), loaded));
            }
            return result;
        }

        private static string ClassNameOf()
        {
            if (typeof(T) == typeof(ParseObject))
            {
                throw new ArgumentException("A ParseQuery<ParseObject> needs a class name.");
            }
            return ParseObject.GetClassName(typeof(T));
        }

        // A stored value equals the query's value (numbers of any type by value, objects and
        // pointers by class and id); an array field matches when one of its items does.
        private static bool Matches(object stored, object value)
        {
            if (Same(stored, value))
            {
                return true;
            }
            IList list = stored as IList;
            if (list != null && !(value is IList))
            {
                foreach (object item in list)
                {
                    if (Same(item, value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool Same(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            if (ParseObject.IsNumber(a) && ParseObject.IsNumber(b))
            {
                return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            }
            string idA;
            string classA;
            string idB;
            string classB;
            if (Reference(a, out classA, out idA) && Reference(b, out classB, out idB))
            {
                return classA == classB && idA == idB;
            }
            if (a is Enum || b is Enum)
            {
                return a.ToString() == b.ToString() || (IsIntegral(a) && IsIntegral(b) && Convert.ToInt64(a) == Convert.ToInt64(b));
            }
            IList listA = a as IList;
            IList listB = b as IList;
            if (listA != null && listB != null)
            {
                if (listA.Count != listB.Count)
                {
                    return false;
                }
                for (int i = 0; i < listA.Count; i++)
                {
                    if (!Same(listA[i], listB[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return a.Equals(b);
        }

        private static bool IsIntegral(object value)
        {
            return value is Enum || value is int || value is long || value is short || value is byte;
        }

        private static bool Reference(object value, out string className, out string objectId)
        {
            ParseObject obj = value as ParseObject;
            if (obj != null)
            {
                className = obj.ClassName;
                objectId = obj.ObjectId;
                return true;
            }
            ParseServer.Pointer pointer = value as ParseServer.Pointer;
            if (pointer != null)
            {
                className = pointer.ClassName;
                objectId = pointer.ObjectId;
                return true;
            }
            className = null;
            objectId = null;
            return false;
        }

        private static bool Comparable(object a, object b)
        {
            return (ParseObject.IsNumber(a) && ParseObject.IsNumber(b)) || (a is DateTime && b is DateTime)
                || (a is string && b is string) || (a is bool && b is bool);
        }

        private static DateTime Utc(DateTime date)
        {
            return date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
        }

        // Orders values: null (or missing) first, then numbers by value, dates, strings
        // (ordinal), booleans; values of kinds that do not compare count as equal.
        private static int Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (ParseObject.IsNumber(a) && ParseObject.IsNumber(b))
            {
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            }
            if (a is DateTime && b is DateTime)
            {
                return Utc((DateTime)a).CompareTo(Utc((DateTime)b));
            }
            if (a is string && b is string)
            {
                return string.CompareOrdinal((string)a, (string)b);
            }
            if (a is bool && b is bool)
            {
                return ((bool)a).CompareTo((bool)b);
            }
            return 0;
        }
    }
}
