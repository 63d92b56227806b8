using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

// A Parse cloud call that a coroutine polls; a failed call is made again up to MaxAttempts calls.
public class ParseCloudCallWaiter<T> : ParseRequestWaiter<T>
{
	private readonly string m_functionName;
	private readonly Dictionary<string, object> m_parameters;

	public ParseCloudCallWaiter(string functionName, Dictionary<string, object> parameters) : base(10f, 1)
	{
		m_functionName = functionName;
		m_parameters = parameters;
		Fire();
	}

	protected override Task<T> Send()
	{
		return ParseCloud.CallFunctionAsync<T>(m_functionName, m_parameters);
	}
}
