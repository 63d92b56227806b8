/*
 * Keeps a server counter's name, value and per-second rate as Parse fields, while LastFetchedUtc
 * lives only on the device. GetEstimated adds rate times the seconds since that fetch time to the
 * stored value, so the estimate only grows once LastFetchedUtc has been set.
 */
using System;
using Parse;

// A community counter on the server; between fetches its value is estimated from its growth rate.
[ParseClassName("Totaliser")]
public class Totaliser : ParseObject
{
	[ParseFieldName("referenceName")]
	public string ReferenceName
	{
		get { return GetProperty<string>("ReferenceName"); }
		set { SetProperty<string>(value, "ReferenceName"); }
	}

	[ParseFieldName("value")]
	public long Value
	{
		get { return GetProperty<long>("Value"); }
		set { SetProperty<long>(value, "Value"); }
	}

	// Per second.
	[ParseFieldName("rate")]
	public double Rate
	{
		get { return GetProperty<double>("Rate"); }
		set { SetProperty<double>(value, "Rate"); }
	}

	private DateTime m_lastFetchedUtc;

	// Device only.
	public DateTime LastFetchedUtc
	{
		get { return m_lastFetchedUtc; }
		set { m_lastFetchedUtc = value; }
	}

	public long GetEstimated()
	{
		if (LastFetchedUtc == default(DateTime))
		{
			return Value;
		}

		double elapsedSeconds = (DateTime.UtcNow - LastFetchedUtc).TotalSeconds;
		// A device clock earlier than the fetch time would otherwise subtract from the value.
		if (elapsedSeconds < 0)
		{
			elapsedSeconds = 0;
		}
		// Value 1000, Rate 0.5, 30 s elapsed gives 1015; the cast truncates the fraction.
		return Value + (long)(Rate * elapsedSeconds);
	}
}
