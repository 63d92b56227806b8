// Stand-in for the Parse server behind the Parse Unity SDK, with the SDK's ParseQuery<T> and
// ParseCloud that talk to it: saved objects are kept in memory; a cloud function fails unless the
// host or a test registered it. Written for this project; not the SDK's or the server's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseServer
    {
        // The server's copies, in the order they were first saved.
        internal static readonly List<ParseObject> Saved = new List<ParseObject>();

        // Host/tests: clears the objects, the cloud functions and their calls, and CurrentUser.
        public static void Reset()
        {
            Saved.Clear();
            ParseCloud.Clear();
            ParseUser.CurrentUser = null;
        }

        // Host/tests: puts obj on the server as SaveAsync does and returns it.
        public static T Add<T>(T obj) where T : ParseObject
        {
            Save(obj);
            return obj;
        }

        internal static void Save(ParseObject obj)
        {
            if (string.IsNullOrEmpty(obj.ObjectId))
            {
                obj.ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
            }
            ParseObject copy = Copy(obj, obj.GetType());
            int index = Saved.FindIndex(o => o.ClassName == obj.ClassName && o.ObjectId == obj.ObjectId);
            if (index < 0)
            {
                Saved.Add(copy);
            }
            else
            {
                Saved[index] = copy;
            }
        }

        // A new `type` holding obj's id and a copy of its fields.
        internal static ParseObject Copy(ParseObject obj, Type type)
        {
            ParseObject copy = (ParseObject)Activator.CreateInstance(type, true);
            copy.ObjectId = obj.ObjectId;
            foreach (KeyValuePair<string, object> pair in obj.Data)
            {
                copy.Data[pair.Key] = CopyValue(pair.Value);
            }
            return copy;
        }

        // As the server answers: whole numbers as long, dictionaries and lists copied. A field
        // holding a ParseObject keeps that instance.
        private static object CopyValue(object value)
        {
            if (value is int || value is short || value is byte)
            {
                return Convert.ToInt64(value);
            }
            IDictionary<string, object> dictionary = value as IDictionary<string, object>;
            if (dictionary != null)
            {
                return dictionary.ToDictionary(pair => pair.Key, pair => CopyValue(pair.Value));
            }
            IList<object> list = value as IList<object>;
            return list != null ? list.Select(CopyValue).ToList() : value;
        }
    }

    // As in the SDK a query is immutable: every Where call returns a changed copy.
    public class ParseQuery<T> where T : ParseObject
    {
        private Func<ParseObject, bool> m_filter = obj => true;

        // key: a field name, or "objectId". Numbers match by value, objects by class and id.
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return Where(key, stored => Same(stored, value));
        }

        public ParseQuery<T> WhereNotEqualTo(string key, object value)
        {
            return Where(key, stored => !Same(stored, value));
        }

        // Pointed-to objects always come back whole here: there is nothing to include.
        public ParseQuery<T> Include(string key)
        {
            return With(q => { });
        }

        // New instances: of the saved type when it is a T, else of T.
        public Task<IEnumerable<T>> FindAsync()
        {
            string className = ParseObject.ClassNameOf(typeof(T));
            IEnumerable<ParseObject> found = ParseServer.Saved.Where(obj => obj.ClassName == className && m_filter(obj));
            List<T> result = found.Select(obj => (T)ParseServer.Copy(obj, obj is T ? obj.GetType() : typeof(T))).ToList();
            return Task.FromResult<IEnumerable<T>>(result);
        }

        private ParseQuery<T> With(Action<ParseQuery<T>> change)
        {
            ParseQuery<T> query = (ParseQuery<T>)MemberwiseClone();
            change(query);
            return query;
        }

        private ParseQuery<T> Where(string key, Func<object, bool> test)
        {
            Func<ParseObject, bool> filter = m_filter;
            return With(q => q.m_filter = obj => filter(obj) && test(ValueOf(obj, key)));
        }

        private static object ValueOf(ParseObject obj, string key)
        {
            object value;
            return key == "objectId" ? obj.ObjectId : obj.Data.TryGetValue(key, out value) ? value : null;
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is float || value is short || value is byte;
        }

        private static bool Same(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            }
            ParseObject x = a as ParseObject;
            ParseObject y = b as ParseObject;
            if (x != null && y != null)
            {
                return x.ClassName == y.ClassName && x.ObjectId == y.ObjectId;
            }
            return Equals(a, b);
        }
    }

    public static class ParseCloud
    {
        public class Call
        {
            public IDictionary<string, object> Parameters;
        }

        private static readonly Dictionary<string, Func<IDictionary<string, object>, object>> s_functions =
            new Dictionary<string, Func<IDictionary<string, object>, object>>();
        private static readonly List<Call> s_calls = new List<Call>();

        // Host/tests: every call made, registered or not, oldest first.
        public static IList<Call> Calls => s_calls.AsReadOnly();

        // Host/tests: calls to name answer with body(parameters).
        public static void RegisterFunction(string name, Func<IDictionary<string, object>, object> body)
        {
            s_functions[name] = body;
        }

        // Faulted unless registered; else the body's result converted to T as
        // GetProperty converts, or faulted with what the body threw.
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            s_calls.Add(new Call { Parameters = parameters });
            Func<IDictionary<string, object>, object> body;
            if (name == null || !s_functions.TryGetValue(name, out body))
            {
                return Task.FromException<T>(new ParseException("Invalid function: \"" + name + "\""));
            }
            try
            {
                return Task.FromResult((T)ParseObject.ConvertValue(body(parameters), typeof(T)));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e as ParseException ?? new ParseException(e.Message, e));
            }
        }

        internal static void Clear()
        {
            s_functions.Clear();
            s_calls.Clear();
        }
    }
}
