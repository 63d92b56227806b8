using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using Parse;
using Newtonsoft.Json;

/// <summary>
/// Keeps one cached snapshot per totaliser name, holding the highest value seen and the player's
/// contributions not yet confirmed by the server.
/// </summary>
public class TotaliserManager : Singleton<TotaliserManager>
{
#region ThreadSafety
	bool m_isSubmitting = false; //fundamentally we want one thread per single instance of TotaliserManager, which is a singleton, so just use a member variable
#endregion
#region TotaliserSnapshot

	[JsonObject(MemberSerialization.OptIn)]
	class TotaliserSnapshot
	{
		[JsonProperty]
		public string m_totaliserName;
		[JsonProperty]
		public long m_highestSeenValue;
		[JsonProperty]
		public int m_unbankedTotal;
	}

#endregion

	List<Totaliser> m_totalisers = new List<Totaliser>();			 // The totalisers fetched from Parse
	List<TotaliserSnapshot> m_snapshots = new List<TotaliserSnapshot>(); // Our local representation of the totalisers
	
	void Start()
	{
		ParseObject.RegisterSubclass<Totaliser>();					// Setup parse objects
		Load();
		StartCoroutine(Refresh());
	}
	
	void Load()
	{
		try
		{
			// A missing or unreadable cache is ignored, and deserialising literal "null" yields
			// null, so the check below always leaves a usable list.
			string cachePath = Application.persistentDataPath + "/TotaliserCache.json";
			if(FileSystem.Provider.Exists(cachePath, FileSystem.FileType.SaveData))
			{
				string snapshotData = FileSystem.Provider.ReadAllText(cachePath, FileSystem.FileType.SaveData);
				m_snapshots = JsonConvert.DeserializeObject<List<TotaliserSnapshot>>(snapshotData);
			}
		}
		catch
		{ }
		if(m_snapshots == null)
		{
			m_snapshots = new List<TotaliserSnapshot>();
		}
	}
	
	public void Save()
	{
		// An empty list is never written, so an existing cache file is not replaced by an empty
		// one.
		if(m_snapshots != null && m_snapshots.Count > 0)
		{
			try
			{
				string cachePath = Application.persistentDataPath + "/TotaliserCache.json";
				string snapshotData = JsonConvert.SerializeObject(m_snapshots);
				FileSystem.Provider.WriteAllText(cachePath, FileSystem.FileType.SaveData, snapshotData);
			}
			catch
			{ }
		}
	}
	
	IEnumerator Refresh()
	{
		while(true)
		{
			// Until an event is active this polls every frame; once one is, it fetches once and
			// then waits 20 minutes.
			if(EventTracker.Instance.GetCurrentEvent() != null)
			{
				var totaliserQuery = new ParseQuery<Totaliser>();
				totaliserQuery.Include("Totaliser");
				var waiter = new ParseQueryWaiter<Totaliser>(totaliserQuery, 4f, true /* isolated */, false /* do not refire */);
				while(!waiter.IsDone())
				{
					yield return null;
				}
				if(!waiter.IsError())
				{
					m_totalisers = waiter.GetResult() ?? new List<Totaliser>();
					// This also effectively updates our snapshot, so no need to have another step and store it in the snapshot
					if(m_totalisers != null)
					{
						foreach(Totaliser totaliser in m_totalisers)
						{
							totaliser.LastFetchedUtc = System.DateTime.UtcNow;
							UpdateTotaliser(totaliser);
						}
					}
				}
			
				// One request every 20 minutes
				yield return new WaitForSeconds(1200f);
			}
			yield return null;
		}
	}
	 
	public long GetTotaliserValue(string totaliser)
	{
		// There is usually only a single totaliser active at a time, and after that it is wasteful to update them (most devices will not be online much after the totaliser ends)
		// We simply check whenever the value is checked, and we always check whenever an event starts up
		foreach(Totaliser ps in m_totalisers)
		{
			if(ps.ReferenceName == totaliser)
			{
				UpdateTotaliser(ps);
			}
		}
	
		foreach(TotaliserSnapshot snapshot in m_snapshots)
		{
			if(snapshot.m_totaliserName == totaliser)
			{
				return snapshot.m_highestSeenValue;
			}
		}
		// Unknown totalisers read as 0, which keeps every reward tier above zero locked.
		return 0;
	}
	
	public void Add(string totaliserName, int value)
	{
		// A name with no snapshot is ignored; snapshots are created only by UpdateTotaliser after
		// a fetch or submit.
		foreach(TotaliserSnapshot snapshot in m_snapshots)
		{
			if(snapshot.m_totaliserName == totaliserName)
			{
				snapshot.m_unbankedTotal += value;
				Save();
				// Several Adds during one submit each queue a coroutine; the first to run sends
				// the combined amount and the rest find nothing unbanked.
				StartCoroutine(SubmitDelta(snapshot)); // Waits for any submit in progress, does nothing if nothing is unbanked
			}
		}
	}
	
	IEnumerator SubmitDelta(TotaliserSnapshot ts)
	{
		// Stall, and exploit race condition on the flag :(
		while(m_isSubmitting) { yield return null; }
		if(ts.m_unbankedTotal > 0)
		{
			m_isSubmitting = true;
			int toSubmit = ts.m_unbankedTotal;
			
			var paramDic = new Dictionary<string, object>();
			paramDic["referenceName"] = ts.m_totaliserName;
			paramDic["increaseAmount"] = toSubmit;
			var cloudWaiter = new ParseCloudCallWaiter<Totaliser>("addToTotaliser", paramDic);
			while(!cloudWaiter.IsDone())
			{
				yield return null;
			}
			
			if(!cloudWaiter.IsError())
			{
				// Only the amount sent is subtracted, so anything added while the call was in
				// flight stays unbanked. On error nothing is subtracted and the amount waits for
				// the next Add.
				ts.m_unbankedTotal -= toSubmit;
				if(cloudWaiter.GetResult() != null)
				{
					// Remove old one
					Totaliser toRemove = null;
					foreach(Totaliser t in m_totalisers) { if(t.ReferenceName == ts.m_totaliserName) { toRemove = t; } }
					if(toRemove != null) { m_totalisers.Remove(toRemove); }
					
					// Add new one	
					cloudWaiter.GetResult().LastFetchedUtc = System.DateTime.UtcNow;
					m_totalisers.Add(cloudWaiter.GetResult());
					UpdateTotaliser(cloudWaiter.GetResult());					
				}
				Save();
			}

			m_isSubmitting = false;
		}
		// Otherwise return, since everything is settled
	}

	private void UpdateTotaliser(Totaliser totaliser)
	{
		TotaliserSnapshot snapshot = null;
		foreach(TotaliserSnapshot ts in m_snapshots)
		{
			if(ts.m_totaliserName == totaliser.ReferenceName)
			{
				snapshot = ts;
				break;
			}
		}
		if(snapshot == null)
		{
			snapshot = new TotaliserSnapshot();
			snapshot.m_totaliserName = totaliser.ReferenceName;
			m_snapshots.Add(snapshot);
		}
			
		// The shown value never goes down: with a snapshot of 500 and an estimate of 480, it stays
		// 500.
		snapshot.m_highestSeenValue = totaliser.GetEstimated() > snapshot.m_highestSeenValue ? totaliser.GetEstimated() : snapshot.m_highestSeenValue;
	}
}
