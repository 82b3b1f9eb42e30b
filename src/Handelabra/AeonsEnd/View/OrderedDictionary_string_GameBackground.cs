/*
 * Concrete serializable ordered dictionary from string to GameBackground. Its attribute names an
 * EditableEntry subclass, which lets the Rotorz editor edit it.
 */
using System;
using Rotorz.Extras.Collections;

namespace Handelabra.AeonsEnd.View
{
	public sealed class EditableOrderedDictionary_string_GameBackground : EditableEntry<OrderedDictionary_string_GameBackground>
	{
	}
	[EditableEntry(typeof(EditableOrderedDictionary_string_GameBackground))]
	[Serializable]
	public sealed class OrderedDictionary_string_GameBackground : OrderedDictionary<string, GameBackground>
	{
	}
}
