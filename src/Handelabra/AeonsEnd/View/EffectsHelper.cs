/*
 * Plays and stops sound effects through the shared AudioController.
 */
using System;
using ClockStone;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class EffectsHelper : AudioHelper
	{
		/// <summary>
		/// Returns null when the random roll fails, or when allowSimultaneous is false and the
		/// effect is already playing. With randomChance 0.25, about a quarter of calls play.
		/// </summary>
		public static AudioObject PlayEffect(string effectID, bool allowSimultaneous = true, float volume = 1f, float delay = 0f, float randomChance = 1f)
		{
			AudioHelper.CreateAudioControllerIfNecessary();
			if (UnityEngine.Random.value <= randomChance && (allowSimultaneous || !AudioController.IsPlaying(effectID)))
			{
				return AudioController.Play(effectID, volume, delay, 0f);
			}
			return null;
		}

		public static void StopEffect(string effectID, float fadeOutLength = 0f)
		{
			AudioHelper.CreateAudioControllerIfNecessary();
			AudioController.Stop(effectID, fadeOutLength);
		}

		public static void StopLoopingEffects()
		{
			// Fades out the whole LoopingEffects category over the game's looping-effect fade
			// time.
			AudioController.StopCategory("LoopingEffects", GameConstants.LoopingEffectFadeOutTime);
		}
	}
}
