/*
 * Concrete serializable ordered dictionary from string to SpellDamageView. Its attribute names an
 * EditableEntry subclass, which lets the Rotorz editor edit it.
 */
using System;
using Rotorz.Extras.Collections;

namespace Handelabra.AeonsEnd.View
{
	public sealed class EditableOrderedDictionary_string_SpellDamageView : EditableEntry<OrderedDictionary_string_SpellDamageView>
	{
	}
	[EditableEntry(typeof(EditableOrderedDictionary_string_SpellDamageView))]
	[Serializable]
	public sealed class OrderedDictionary_string_SpellDamageView : OrderedDictionary<string, SpellDamageView>
	{
	}
}
