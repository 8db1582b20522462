/*
 * Serializable set of completed match-3 FUE names, kept as a list without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
[Serializable]
[DataContract]
public class FUEData
{
	[DataMember(Name = "1")]
	public List<string> match3FUEs = new List<string>();
	public void SaveFue(string fue)
	{
		// The Contains check keeps each name at most once, so one Remove in ResetFue clears it
		// fully.
		if (!match3FUEs.Contains(fue))
		{
			match3FUEs.Add(fue);
		}
	}
	public bool IsFueCompleted(string name)
	{
		return match3FUEs.Contains(name);
	}
	public void ResetFue(string name)
	{
		match3FUEs.Remove(name);
	}
	public void ResetAllFue()
	{
		match3FUEs.Clear();
	}
}
