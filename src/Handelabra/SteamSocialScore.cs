/*
 * Holds a score for a Steam leaderboard under Unity's IScore interface and reports it through
 * SteamSocial.Instance.
 */
namespace Handelabra
{
	using System;
	using UnityEngine.SocialPlatforms;

	public class SteamSocialScore : IScore
	{
		public DateTime date
		{
			// Returns the current time on each read; no timestamp is stored.
			get { return DateTime.Now; }
		}

		public string formattedValue
		{
			get { return value.ToString(); }
		}

		public string leaderboardID
		{
			get; set;
		}

		public int rank
		{
			get; private set;
		}

		public string userID
		{
			get; private set;
		}

		public long value
		{
			get; set;
		}

		/// <summary>
		/// Leaves leaderboardID null and value 0, so both must be set before ReportScore.
		/// </summary>
		public SteamSocialScore()
		{

		}

		public SteamSocialScore( string leaderboardID, string userID, int rank, long value )
		{
			this.leaderboardID = leaderboardID;
			this.userID = userID;
			this.rank = rank;
			this.value = value;
		}

		/// <summary>
		/// Sends only value and leaderboardID; rank and userID are not used.
		/// </summary>
		public void ReportScore(System.Action<bool> callback)
		{
			SteamSocial.Instance.ReportScore( value, leaderboardID, callback );
		}

		public override string ToString()
		{
			return string.Format ("[SteamSocialScore: leaderboardID={0}, rank={1}, userID={2}, value={3}]", leaderboardID, rank, userID, value);
		}
	}
}
