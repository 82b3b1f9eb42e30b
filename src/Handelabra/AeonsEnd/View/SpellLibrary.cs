/*
 * Editor-creatable asset of spell effect views keyed by string: cast effects, damage effects,
 * intermediate effects, and damage effects not caused by a cast. Both damage sets share one
 * dictionary type.
 */
using Rotorz.Extras.Collections;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	[CreateAssetMenu]
	public class SpellLibrary : ScriptableObject
	{
		public OrderedDictionary_string_SpellCastView CastEffects;

		public OrderedDictionary_string_SpellDamageView DamageEffects;

		public OrderedDictionary_string_SpellIntermediateView IntermediateEffects;

		public OrderedDictionary_string_SpellDamageView NonCastDamageEffects;
	}
}
