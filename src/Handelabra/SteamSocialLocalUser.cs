/*
 * Implements Unity's ILocalUser for the player signed in to Steam. Authentication only reports
 * whether Steam is initialized, and LoadFriends rebuilds a cached list from Steam's immediate
 * friends. The profile members are overridden to query the local user instead of a stored Steam
 * ID.
 */
namespace Handelabra
{
	using System;
	using System.Collections.Generic;
	using Steamworks;
	using UnityEngine;
	using UnityEngine.SocialPlatforms;

	public class SteamSocialLocalUser : SteamSocialUser, ILocalUser
	{
		/// <summary>
		/// Filled only by LoadFriends; empty until that runs.
		/// </summary>
		private List<SteamSocialUser> _friends = new List<SteamSocialUser>();

		/// <summary>
		/// Starts no sign-in: it reports only whether Steam is already initialized.
		/// </summary>
		public void Authenticate( System.Action<bool> callback )
		{
			bool success = SteamManager.Initialized;
			if (callback != null)
				callback( success );
		}

		public void Authenticate( System.Action<bool, string> callback )
		{
			bool success = SteamManager.Initialized;
			// The error string is always null.
			if (callback != null)
				callback( success, null );
		}

		public void LoadFriends( System.Action<bool> callback )
		{
			// Cleared first so repeated loads replace the list instead of appending to it.
			_friends.Clear();

			EFriendFlags flags = EFriendFlags.k_EFriendFlagImmediate;
			int friendCount = SteamFriends.GetFriendCount(flags);

			for (int i = 0; i < friendCount; i++)
			{
				SteamSocialUser friend = new SteamSocialUser( SteamFriends.GetFriendByIndex(i, flags) );
				_friends.Add( friend );
			}

			// Always reports true; no failure is signalled.
			if (callback != null)
				callback( true );
		}

		public IUserProfile[] friends
		{
			// ToArray copies the list, so callers cannot change the cache.
			get { return _friends.ToArray(); }
		}

		public bool authenticated
		{
			get { return SteamManager.Initialized; }
		}

		public bool underage
		{
			get { return false; }
		}

		// IUserProfile Implementation

		public override string userName
		{
			get { return SteamFriends.GetPersonaName(); }
		}

		public override string id
		{
			// Uses the account ID part of the Steam ID, matching the id format of SteamSocialUser.
			get { return SteamUser.GetSteamID().GetAccountID().m_AccountID.ToString(); }
		}

		public override bool isFriend
		{
			// The local user always counts as a friend of itself.
			get { return true; }
		}

		public override UserState state
		{
			get {
				EPersonaState steamState = SteamFriends.GetPersonaState();
				return PersonaStateToUserState(steamState);
			}
		}

		public override Texture2D image
		{
			get { return null; }
		}
	}
}
