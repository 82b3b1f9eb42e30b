/*
 * Wraps a Steam user ID as a Unity IUserProfile, reading name, friendship and presence from Steam
 * each time a property is read. The protected constructor leaves player unset for subclasses that
 * override the profile members.
 */
namespace Handelabra
{
	using Steamworks;
	using UnityEngine;
	using UnityEngine.SocialPlatforms;

	public class SteamSocialUser : IUserProfile
	{
		/// <summary>
		/// Left at its default when the protected constructor is used.
		/// </summary>
		CSteamID player;

		protected SteamSocialUser()
		{
		}

		public SteamSocialUser( CSteamID user )
		{
			player = user;
		}

		public virtual string userName
		{
			get { return SteamFriends.GetFriendPersonaName(player); }
		}

		public virtual string id
		{
			get { return player.GetAccountID().m_AccountID.ToString(); }
		}

		public virtual bool isFriend
		{
			// True only for a confirmed friend relationship.
			get { return SteamFriends.GetFriendRelationship(player) == EFriendRelationship.k_EFriendRelationshipFriend; }
		}

		public virtual UserState state
		{
			get {
				EPersonaState steamState = SteamFriends.GetFriendPersonaState(player);
				return PersonaStateToUserState(steamState);
			}
		}

		public virtual Texture2D image
		{
			get { return null; }
		}

		/// <summary>
		/// Maps Steam presence to Unity's four states. Away and snooze become away, busy becomes
		/// busy, the looking-to states become online, and any unlisted state falls back to Offline.
		/// </summary>
		protected UserState PersonaStateToUserState( EPersonaState steamState )
		{
			switch (steamState)
			{
			case EPersonaState.k_EPersonaStateAway:
			case EPersonaState.k_EPersonaStateSnooze:
				return UserState.OnlineAndAway;
			case EPersonaState.k_EPersonaStateBusy:
				return UserState.OnlineAndBusy;
			case EPersonaState.k_EPersonaStateLookingToTrade:
			case EPersonaState.k_EPersonaStateLookingToPlay:
				return UserState.Online;
			case EPersonaState.k_EPersonaStateOffline:
				return UserState.Offline;
			case EPersonaState.k_EPersonaStateOnline:
				return UserState.Online;
			}

			return UserState.Offline;
		}

		public override string ToString()
		{
			// Reads every property, so each call queries Steam.
			return string.Format ("[SteamSocialUser: userName={0}, id={1}, isFriend={2}, state={3}]", userName, id, isFriend, state);
		}
	}
}
