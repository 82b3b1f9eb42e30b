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
				UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("AudioController")));
				AudioHelper.UpdateMusicVolumeFromPrefs();
				AudioHelper.UpdateEffectsVolumeFromPrefs();
			}
		}

		public static void UpdateMusicVolumeFromPrefs()
		{
			AudioHelper.UpdateVolumeFromPrefs("Music", "MusicVolume", 0.8f);
		}

		public static void UpdateEffectsVolumeFromPrefs()
		{
			AudioHelper.UpdateVolumeFromPrefs("Effects", "EffectsVolume", 1f);
			AudioHelper.UpdateVolumeFromPrefs("LoopingEffects", "EffectsVolume", 1f);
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
			AudioController.StopAll(2f);
		}
	}
}
