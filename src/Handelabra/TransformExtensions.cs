/*
 * Extension that destroys all children of a transform.
 */
using UnityEngine;

namespace Handelabra {
public static class TransformExtensions {

	public static void DestroyAllChildren(this Transform t) {
		while (t.childCount > 0) {
			Transform child = t.GetChild(0); 
			// Destroy is deferred, so unparenting is what shrinks childCount and ends the loop.
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}
}
}
