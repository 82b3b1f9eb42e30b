/*
 * Editor-creatable asset that maps string keys to game backgrounds in an ordered dictionary.
 */
using Rotorz.Extras.Collections;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	[CreateAssetMenu]
	public class BackgroundLibrary : ScriptableObject
	{
		public OrderedDictionary_string_GameBackground Backgrounds;
	}
}
