// Stand-in for UnityEngine (UnityEngine.U2D): a plain replacement written from its callers in src/.
using System;
using UnityEngine;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public virtual Sprite GetSprite(string itemSpriteName) { throw new NotImplementedException(); }
    }
}
