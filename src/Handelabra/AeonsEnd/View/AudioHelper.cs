/*
 * Wraps the shared ClockStone AudioController so every volume and fade call first makes sure a
 * controller exists, creating one from the "AudioController" resource when none does. Music,
 * Effects and LoopingEffects volumes come from saved preferences, or from game defaults when
 * nothing is saved, and are applied on creation and on each update call.
 */
using System;
using ClockStone;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class AudioHelper
	{
		protected static void CreateAudioControllerIfNecessary()
		{
			if (!SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
			{
				Debug.Log("Creating audio controller..");
				// DontDestroyOnLoad keeps the new controller alive across scene changes, so later
				// calls find it and skip creation.
				UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("AudioController")));
				AudioHelper.UpdateMusicVolumeFromPrefs();
				AudioHelper.UpdateEffectsVolumeFromPrefs();
			}
		}

		public static void UpdateMusicVolumeFromPrefs()
		{
			AudioHelper.UpdateVolumeFromPrefs("Music", "MusicVolume", GameConstants.MusicVolumeDefaultValue);
		}

		public static void UpdateEffectsVolumeFromPrefs()
		{
			AudioHelper.UpdateVolumeFromPrefs("Effects", "EffectsVolume", GameConstants.EffectsVolumeDefaultValue);
			// Looping effects read the same EffectsVolume preference, so one setting drives both
			// effect categories.
			AudioHelper.UpdateVolumeFromPrefs("LoopingEffects", "EffectsVolume", GameConstants.EffectsVolumeDefaultValue);
		}

		protected static void UpdateVolumeFromPrefs(string category, string prefsKey, float defaultValue)
		{
			AudioHelper.CreateAudioControllerIfNecessary();
			float volume = PlayerPrefsX.GetFloat(prefsKey, defaultValue);
			AudioController.SetCategoryVolume(category, volume);
		}

		public static void FadeOutMusicAndEffects()
		{
			AudioHelper.CreateAudioControllerIfNecessary();
			AudioController.StopAll(GameConstants.MusicFadeOutTime);
		}
	}
}
