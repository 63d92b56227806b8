// Stand-in for the Parse Unity SDK's ParseCloud: a cloud function call fails (ScriptFailed) unless
// the host or a test registered that function, whose body then answers at once. Written for this
// project, not the SDK's code.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseCloud
    {
        public class Call
        {
            public string Name;
            public IDictionary<string, object> Parameters;
        }

        private static readonly Dictionary<string, Func<IDictionary<string, object>, object>> s_functions =
            new Dictionary<string, Func<IDictionary<string, object>, object>>();
        private static readonly List<Call> s_calls = new List<Call>();

        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return CallFunctionAsync<T>(name, parameters, CancellationToken.None);
        }

        // The registered body's result is converted to T as the SDK decodes a server answer
        // (numbers between types, a dictionary of fields to a ParseObject subclass). A body that
        // throws gives a faulted task: its ParseException, or ScriptFailed around other errors.
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            s_calls.Add(new Call { Name = name, Parameters = parameters });
            Func<IDictionary<string, object>, object> body;
            if (name == null || !s_functions.TryGetValue(name, out body))
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\""));
            }
            object result;
            try
            {
                result = body(parameters ?? new Dictionary<string, object>());
            }
            catch (ParseException e)
            {
                return Task.FromException<T>(e);
            }
            catch (Exception e)
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ScriptFailed, e.Message, e));
            }
            try
            {
                return Task.FromResult((T)ParseObject.ConvertValue(result, typeof(T)));
            }
            catch (Exception e)
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e));
            }
        }

        // Host/tests: calls to `name` answer with body(parameters).
        public static void RegisterFunction(string name, Func<IDictionary<string, object>, object> body)
        {
            s_functions[name] = body;
        }

        public static void UnregisterFunction(string name)
        {
            s_functions.Remove(name);
        }

        // Host/tests: every call made, registered or not, oldest first.
        public static IList<Call> Calls
        {
            get { return s_calls.AsReadOnly(); }
        }

        public static void Reset()
        {
            s_functions.Clear();
            s_calls.Clear();
        }
    }
}
