using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

// A Parse query that a coroutine polls; with refire a failed attempt is sent again, three in all.
public class ParseQueryWaiter<T> : ParseRequestWaiter<List<T>> where T : ParseObject
{
	private readonly ParseQuery<T> m_query;

	// isolated: every query is sent the same way.
	public ParseQueryWaiter(ParseQuery<T> query, float timeoutSeconds, bool isolated, bool refire) : base(timeoutSeconds, refire ? 3 : 1)
	{
		m_query = query;
		Fire();
	}

	protected override async Task<List<T>> Send()
	{
		return new List<T>(await m_query.FindAsync());
	}
}
