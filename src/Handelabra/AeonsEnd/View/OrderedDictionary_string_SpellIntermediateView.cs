/*
 * Concrete serializable ordered dictionary from string to SpellIntermediateView. Its attribute
 * names an EditableEntry subclass, which lets the Rotorz editor edit it and its entries.
 */
using System;
using Rotorz.Extras.Collections;

namespace Handelabra.AeonsEnd.View
{
	public sealed class EditableOrderedDictionary_string_SpellIntermediateView : EditableEntry<OrderedDictionary_string_SpellIntermediateView>
	{
	}
	[EditableEntry(typeof(EditableOrderedDictionary_string_SpellIntermediateView))]
	[Serializable]
	public sealed class OrderedDictionary_string_SpellIntermediateView : OrderedDictionary<string, SpellIntermediateView>
	{
	}
}
