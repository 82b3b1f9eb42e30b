/*
 * Holds one achievement's state for Unity's IAchievement, either filled from Steam data or created
 * empty and given an id and percentage by the caller. Reporting hands the id and percentCompleted
 * to the shared SteamSocial instance, which unlocks at 100 or more and clears at 0 or less.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Handelabra
{
	public class SteamSocialAchievement : IAchievement
	{
		public string id {get; set;}
		public double percentCompleted {get; set;}
		public bool completed {get; private set;}
		public bool hidden {get; private set;}
		public DateTime lastReportedDate {get; private set;}

		public SteamSocialAchievement()
		{
		}

		public SteamSocialAchievement(string id, bool completed, bool hidden, double percentCompleted, DateTime lastReportedDate)
		{
			this.id = id;
			this.completed = completed;
			this.hidden = hidden;
			this.percentCompleted = percentCompleted;
			this.lastReportedDate = lastReportedDate;
		}

		public void ReportProgress (Action<bool> callback)
		{
			SteamSocial.Instance.ReportProgress(this.id, this.percentCompleted, callback);
		}

		public override string ToString ()
		{
			return string.Format ("[SteamSocialAchievement: id={0}, percentCompleted={1}, completed={2}, hidden={3}, lastReportedDate={4}]", id, percentCompleted, completed, hidden, lastReportedDate);
		}
	}
}
