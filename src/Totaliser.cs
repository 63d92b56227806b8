using System;
using Parse;

/// <summary>
/// A community counter on the server that all players add to during an event. The server sends
/// its value and the rate at which it grows, so the value in between fetches is estimated.
/// </summary>
[ParseClassName("Totaliser")]
public class Totaliser : ParseObject
{
	[ParseFieldName("referenceName")]
	public string ReferenceName
	{
		get { return GetProperty<string>("ReferenceName"); }
		set { SetProperty<string>(value, "ReferenceName"); }
	}

	/// <summary>
	/// The value when the server sent it.
	/// </summary>
	[ParseFieldName("value")]
	public long Value
	{
		get { return GetProperty<long>("Value"); }
		set { SetProperty<long>(value, "Value"); }
	}

	/// <summary>
	/// How much the value grows each second.
	/// </summary>
	[ParseFieldName("rate")]
	public double Rate
	{
		get { return GetProperty<double>("Rate"); }
		set { SetProperty<double>(value, "Rate"); }
	}

	/// <summary>
	/// When this copy came from the server (UTC); kept on the device only.
	/// </summary>
	public DateTime LastFetchedUtc { get; set; }

	/// <summary>
	/// The server's value moved on by the rate for the time since the last fetch. Before any fetch
	/// has been stamped, the server's value itself.
	/// </summary>
	public long GetEstimated()
	{
		if (LastFetchedUtc == default(DateTime))
		{
			return Value;
		}

		double elapsedSeconds = (DateTime.UtcNow - LastFetchedUtc).TotalSeconds;
		if (elapsedSeconds < 0)
		{
			elapsedSeconds = 0;
		}
		return Value + (long)(Rate * elapsedSeconds);
	}
}
