/*
 * Keeps a requested music track playing through the shared AudioController and can queue a
 * follow-up track. It also reports the current track and runs a coroutine that ducks the Music
 * category volume for a while.
 */
using System.Collections;
using ClockStone;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class MusicHelper : AudioHelper
	{
		/// <summary>
		/// Returns false only when a new track was needed and PlayMusic returned nothing. A track
		/// that is already current is left running and gives true.
		/// </summary>
		public static bool EnsureMusicIsPlaying(string musicID, bool switchAtSameTimeIndex = false, string playAfter = null)
		{
			AudioHelper.CreateAudioControllerIfNecessary();
			bool result = true;
			AudioObject audioObject = AudioController.GetCurrentMusic();
			float volume = 1f;
			float delay = 0f;
			float startTime = 0f;
			bool startMusic = true;
			if (audioObject != null)
			{
				if (audioObject.audioID == musicID)
				{
					startMusic = false;
				}
				else if (switchAtSameTimeIndex)
				{
					// The new track starts at the old track's play time with no fade, so switching
					// at 42.5 s starts the new track at 42.5 s.
					startTime = audioObject.audioTime;
				}
				else
				{
					// The old music fades out, and the new track is delayed by the same fade time.
					AudioController.StopCategory("Music", GameConstants.MusicFadeOutTime);
					delay = GameConstants.MusicFadeOutTime;
				}
			}
			if (startMusic)
			{
				audioObject = AudioController.PlayMusic(musicID, volume, delay, startTime);
				if (audioObject == null)
				{
					Debug.LogWarning("Couldn't play music: " + musicID);
					result = false;
				}
			}
			// The follow-up is queued after whichever object is now current, whether it was
			// already playing or just started.
			if (audioObject != null && playAfter != null)
			{
				AudioController.PlayAfter(playAfter, audioObject, 0.19, 1f, 0f);
			}
			return result;
		}

		public static string GetCurrentMusicIdentifier()
		{
			AudioObject currentMusic = AudioController.GetCurrentMusic();
			if (currentMusic != null)
			{
				return currentMusic.audioID;
			}
			// Empty string when no music is playing.
			return "";
		}

		public static IEnumerator DuckMusic(float duckTime)
		{
			// Must be run as a coroutine. With a category volume of 0.8, music drops to 0.8 times
			// MusicDuckVolume and returns to 0.8 after duckTime.
			float volume = AudioController.GetCategoryVolume("Music");
			AudioController.SetCategoryVolume("Music", GameConstants.MusicDuckVolume * volume);
			yield return new WaitForSeconds(duckTime);
			AudioController.SetCategoryVolume("Music", volume);
			yield break;
		}
	}
}
