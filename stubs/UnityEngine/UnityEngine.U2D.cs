// Stand-in for Unity's sprite atlases (UnityEngine.U2D): an atlas holds packed sprites and hands them out by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>The sprites packed into this atlas (the atlas asset's content). Empty unless the host supplies them.</summary>
        public List<Sprite> packedSprites = new List<Sprite>();

        /// <summary>The packed sprite with this name, or null if the atlas holds none by that name.</summary>
        public virtual Sprite GetSprite(string itemSpriteName)
        {
            foreach (var sprite in packedSprites)
            {
                if (!ReferenceEquals(sprite, null) && sprite.name == itemSpriteName)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
