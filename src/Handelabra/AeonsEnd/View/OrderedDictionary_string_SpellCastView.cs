/*
 * Concrete serializable ordered dictionary from string to SpellCastView. Its attribute names an
 * EditableEntry subclass, which lets the Rotorz editor edit it.
 */
using System;
using Rotorz.Extras.Collections;

namespace Handelabra.AeonsEnd.View
{
	public sealed class EditableOrderedDictionary_string_SpellCastView : EditableEntry<OrderedDictionary_string_SpellCastView>
	{
	}
	[EditableEntry(typeof(EditableOrderedDictionary_string_SpellCastView))]
	[Serializable]
	public sealed class OrderedDictionary_string_SpellCastView : OrderedDictionary<string, SpellCastView>
	{
	}
}
