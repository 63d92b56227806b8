// Stand-in for the Parse Unity SDK's ParseObject: called members only, objects kept in memory
// (saved to, fetched from and deleted in ParseServer); written for this project, not the SDK's code.
// Keys are the server's field names; a subclass's GetProperty/SetProperty take the C# property name
// and map it through [ParseFieldName]. Every task returned is already complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        private static readonly Dictionary<Type, Dictionary<string, string>> s_fieldNames = new Dictionary<Type, Dictionary<string, string>>();
        private static readonly Dictionary<string, Type> s_subclasses = new Dictionary<string, Type>();

        private Dictionary<string, object> m_data = new Dictionary<string, object>();

        public ParseObject()
        {
            ClassName = GetClassName(GetType());
        }

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
        public string ObjectId { get; set; }
        public DateTime? CreatedAt { get; internal set; }
        public DateTime? UpdatedAt { get; internal set; }

        public object this[string key]
        {
            get
            {
                object value;
                if (!m_data.TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("ParseObject has no key " + key);
                }
                return value;
            }
            set { m_data[key] = value; }
        }

        public T Get<T>(string key)
        {
            return (T)ConvertValue(this[key], typeof(T));
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            object value;
            if (m_data.TryGetValue(key, out value))
            {
                try
                {
                    result = (T)ConvertValue(value, typeof(T));
                    return true;
                }
                catch (InvalidCastException)
                {
                }
            }
            result = default(T);
            return false;
        }

        public bool ContainsKey(string key)
        {
            return m_data.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            if (m_data.ContainsKey(key))
            {
                throw new ArgumentException("ParseObject already has key " + key);
            }
            m_data[key] = value;
        }

        public void Remove(string key)
        {
            m_data.Remove(key);
        }

        public void Increment(string key)
        {
            Increment(key, 1L);
        }

        public void Increment(string key, long amount)
        {
            object current;
            m_data.TryGetValue(key, out current);
            if (current is double || current is float || current is decimal)
            {
                m_data[key] = Convert.ToDouble(current, CultureInfo.InvariantCulture) + amount;
            }
            else
            {
                m_data[key] = (current == null ? 0L : Convert.ToInt64(current, CultureInfo.InvariantCulture)) + amount;
            }
        }

        public void Increment(string key, double amount)
        {
            object current;
            m_data.TryGetValue(key, out current);
            m_data[key] = (current == null ? 0.0 : Convert.ToDouble(current, CultureInfo.InvariantCulture)) + amount;
        }

        // propertyName is the C# property; its [ParseFieldName] names the key. A missing key gives
        // default(T); a stored number of another type is converted.
        protected T GetProperty<T>(string propertyName)
        {
            return GetProperty<T>(default(T), propertyName);
        }

        protected T GetProperty<T>(T defaultValue, string propertyName)
        {
            object value;
            if (!m_data.TryGetValue(FieldNameOf(propertyName), out value))
            {
                return defaultValue;
            }
            return (T)ConvertValue(value, typeof(T));
        }

        protected void SetProperty<T>(T value, string propertyName)
        {
            m_data[FieldNameOf(propertyName)] = value;
        }

        public Task SaveAsync()
        {
            return SaveAsync(CancellationToken.None);
        }

        public Task SaveAsync(CancellationToken cancellationToken)
        {
            ParseServer.Save(this);
            return Task.CompletedTask;
        }

        public static Task SaveAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
        {
            foreach (T obj in objects)
            {
                ParseServer.Save(obj);
            }
            return Task.CompletedTask;
        }

        public Task DeleteAsync()
        {
            return DeleteAsync(CancellationToken.None);
        }

        public Task DeleteAsync(CancellationToken cancellationToken)
        {
            ParseServer.Delete(this);
            return Task.CompletedTask;
        }

        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            s_subclasses[GetClassName(typeof(T))] = typeof(T);
        }

        public static T Create<T>() where T : ParseObject, new()
        {
            return new T();
        }

        public static ParseObject Create(string className)
        {
            return NewInstance(className, null);
        }

        public static T CreateWithoutData<T>(string objectId) where T : ParseObject, new()
        {
            T obj = new T();
            obj.ObjectId = objectId;
            return obj;
        }

        public static ParseObject CreateWithoutData(string className, string objectId)
        {
            ParseObject obj = NewInstance(className, null);
            obj.ObjectId = objectId;
            return obj;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        public override string ToString()
        {
            return "[" + ClassName + " " + ObjectId + "]";
        }

        internal Dictionary<string, object> Data
        {
            get { return m_data; }
        }

        internal void SetServerState(string className, string objectId, DateTime createdAt, DateTime updatedAt, Dictionary<string, object> data)
        {
            ClassName = className;
            ObjectId = objectId;
            CreatedAt = createdAt;
            UpdatedAt = updatedAt;
            m_data = data;
        }

        internal static string GetClassName(Type type)
        {
            ParseClassNameAttribute attribute = type.GetCustomAttribute<ParseClassNameAttribute>(true);
            return attribute != null ? attribute.ClassName : type.Name;
        }

        // An instance for className: the subclass asked for, else the registered one, else a plain
        // ParseObject.
        internal static ParseObject NewInstance(string className, Type type)
        {
            Type registered;
            if ((type == null || type == typeof(ParseObject)) && s_subclasses.TryGetValue(className, out registered))
            {
                type = registered;
            }
            if (type == null || type == typeof(ParseObject))
            {
                return new ParseObject(className);
            }
            ParseObject obj = (ParseObject)Activator.CreateInstance(type, true);
            obj.ClassName = className;
            return obj;
        }

        private string FieldNameOf(string propertyName)
        {
            Type type = GetType();
            Dictionary<string, string> names;
            lock (s_fieldNames)
            {
                if (!s_fieldNames.TryGetValue(type, out names))
                {
                    names = new Dictionary<string, string>();
                    for (Type t = type; t != null && t != typeof(ParseObject); t = t.BaseType)
                    {
                        foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            ParseFieldNameAttribute attribute = property.GetCustomAttribute<ParseFieldNameAttribute>(true);
                            if (attribute != null && !names.ContainsKey(property.Name))
                            {
                                names[property.Name] = attribute.FieldName;
                            }
                        }
                    }
                    s_fieldNames[type] = names;
                }
            }
            string fieldName;
            return names.TryGetValue(propertyName, out fieldName) ? fieldName : propertyName;
        }

        // value as a `type`: numbers between numeric types, ISO strings to dates, lists and
        // dictionaries item by item, Parse objects to the subclass asked for; else InvalidCastException.
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return ConvertValue(value, underlying);
            }
            if (type.IsEnum && IsNumber(value))
            {
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (IsNumberType(type) && IsNumber(value))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime) && value is string)
            {
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (typeof(ParseObject).IsAssignableFrom(type))
            {
                return ToParseObject(value, type);
            }
            if (type.IsGenericType && !(value is string))
            {
                Type[] args = type.GetGenericArguments();
                Type definition = type.GetGenericTypeDefinition();
                IDictionary dictionary = value as IDictionary;
                if (args.Length == 2 && args[0] == typeof(string) && dictionary != null
                    && type.IsAssignableFrom(typeof(Dictionary<,>).MakeGenericType(args)))
                {
                    IDictionary result = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ConvertValue(entry.Value, args[1]);
                    }
                    return result;
                }
                IEnumerable items = value as IEnumerable;
                if (args.Length == 1 && items != null && dictionary == null
                    && type.IsAssignableFrom(typeof(List<>).MakeGenericType(args)))
                {
                    IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args));
                    foreach (object item in items)
                    {
                        result.Add(ConvertValue(item, args[0]));
                    }
                    return result;
                }
            }
            if (type.IsArray && value is IEnumerable && !(value is string))
            {
                List<object> items = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    items.Add(item);
                }
                Array result = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    result.SetValue(ConvertValue(items[i], type.GetElementType()), i);
                }
                return result;
            }
            throw new InvalidCastException("Parse: cannot convert " + value.GetType().Name + " to " + type.Name);
        }

        internal static bool IsNumber(object value)
        {
            return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        private static bool IsNumberType(Type type)
        {
            return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
                || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong)
                || type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }

        // Another ParseObject, or a dictionary of fields (as a cloud function may answer), as `type`.
        private static ParseObject ToParseObject(object value, Type type)
        {
            ParseObject source = value as ParseObject;
            IDictionary dictionary = value as IDictionary;
            if (source == null && dictionary == null)
            {
                throw new InvalidCastException("Parse: cannot convert " + value.GetType().Name + " to " + type.Name);
            }
            string className = source != null ? source.ClassName : GetClassName(type);
            ParseObject result = NewInstance(className, type);
            if (source != null)
            {
                result.ObjectId = source.ObjectId;
                result.CreatedAt = source.CreatedAt;
                result.UpdatedAt = source.UpdatedAt;
                result.m_data = new Dictionary<string, object>(source.m_data);
                return result;
            }
            foreach (DictionaryEntry entry in dictionary)
            {
                string key = Convert.ToString(entry.Key, CultureInfo.InvariantCulture);
                if (key == "objectId")
                {
                    result.ObjectId = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                }
                else if (key == "createdAt" || key == "updatedAt")
                {
                    DateTime? date = (DateTime?)ConvertValue(entry.Value, typeof(DateTime?));
                    if (key == "createdAt")
                    {
                        result.CreatedAt = date;
                    }
                    else
                    {
                        result.UpdatedAt = date;
                    }
                }
                else if (key != "className" && key != "__type")
                {
                    result.m_data[key] = entry.Value;
                }
            }
            return result;
        }
    }

    public static class ParseExtensions
    {
        // Reloads obj from the server; faulted (ObjectNotFound) when the server does not have it.
        public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject
        {
            if (!ParseServer.Fetch(obj))
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound,
                    "Object not found: " + obj.ClassName + " " + obj.ObjectId));
            }
            return Task.FromResult(obj);
        }

        public static Task<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject
        {
            if (obj.CreatedAt != null)
            {
                return Task.FromResult(obj);
            }
            return obj.FetchAsync();
        }
    }
}
