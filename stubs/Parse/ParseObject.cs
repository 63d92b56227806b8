// Stand-in for the Parse Unity SDK's objects (namespace Parse): ParseObject and its subclassing
// attributes, ParseUser, ParseFile and ParseException; written for this project, not the SDK's
// code. Keys are the server's field names: a subclass's GetProperty/SetProperty take the C#
// property name and map it through [ParseFieldName]. Every task returned is already complete.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }

    public class ParseObject
    {
        internal readonly Dictionary<string, object> Data = new Dictionary<string, object>();

        public ParseObject()
        {
            ClassName = ClassNameOf(GetType());
        }

        public string ClassName { get; private set; }
        public string ObjectId { get; set; }

        // Queries make their T themselves: there is nothing to register.
        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
        }

        // A missing field gives default(T); a stored number of another type is converted.
        protected T GetProperty<T>(string propertyName)
        {
            object value;
            return Data.TryGetValue(FieldNameOf(propertyName), out value) ? (T)ConvertValue(value, typeof(T)) : default(T);
        }

        protected void SetProperty<T>(T value, string propertyName)
        {
            Data[FieldNameOf(propertyName)] = value;
        }

        // Saves to ParseServer: an object without an ObjectId is given one.
        public Task SaveAsync()
        {
            ParseServer.Save(this);
            return Task.CompletedTask;
        }

        internal static string ClassNameOf(Type type)
        {
            return type.GetCustomAttribute<ParseClassNameAttribute>()?.ClassName ?? type.Name;
        }

        // value as a `type`: null as its default, numbers between numeric types, the rest as it is.
        internal static object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                return type == target && type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (!target.IsInstanceOfType(value) && target.IsPrimitive && value is IConvertible && !(value is string))
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            return value;
        }

        private string FieldNameOf(string propertyName)
        {
            PropertyInfo property = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return property?.GetCustomAttribute<ParseFieldNameAttribute>()?.FieldName ?? propertyName;
        }
    }

    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        // Null until the host or a test sets one.
        public static ParseUser CurrentUser { get; set; }
    }

    public class ParseFile
    {
        // Host/tests: a file already on the server at url.
        public ParseFile(string name, Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }

    // What a failed cloud call faults with.
    public class ParseException : Exception
    {
        public ParseException(string message, Exception cause = null)
            : base(message, cause)
        {
        }
    }
}
