/*
 * Resolves the user's chosen skin for a deck and the sprite name it implies. GetSkin reads the
 * stored skin and drops one that DLCHelper rejects. GetSkinnableSprite first tries the skinned
 * name: identifier "A", skin "B" and suffix "_c" give "A-B_c". It then falls back to "A_c",
 * logging a warning only when that fallback is found.
 */
using UnityEngine;
using UnityEngine.U2D;

namespace Handelabra.AeonsEnd.View
{
	public class CustomizeHelper
	{
		public static string GetSkinnableSpriteName(string identifier, string suffix = null)
		{
			string spriteName = null;
			string skin = GetSkin(identifier);
			if (!string.IsNullOrEmpty(skin))
			{
				spriteName = identifier + "-" + skin + suffix;
			}
			else
			{
				spriteName = identifier + suffix;
			}
			return spriteName;
		}

		public static Sprite GetSkinnableSprite(SpriteAtlas atlas, string identifier, string suffix = null)
		{
			string skinnedIdentifier = GetSkinnableSpriteName(identifier, suffix);
			var sprite = atlas.GetSprite(skinnedIdentifier);
			if (sprite == null)
			{
				string originalIdentifier = identifier + suffix;
				if (originalIdentifier != skinnedIdentifier)
				{
					sprite = atlas.GetSprite(originalIdentifier);
					if (sprite != null)
						Debug.LogWarning("Skinned sprite " + skinnedIdentifier + " not found in " + atlas.name, atlas);
				}
			}
			return sprite;
		}

		public static string GetSkin(string deckIdentifier)
		{
            string skin = PlayerPrefsX.GetString("CustomSkin-" + deckIdentifier);
			if (!string.IsNullOrEmpty(skin) && !DLCHelper.IsSkinUsable(deckIdentifier, skin))
				skin = null;
			return skin;
		}
	}
}
