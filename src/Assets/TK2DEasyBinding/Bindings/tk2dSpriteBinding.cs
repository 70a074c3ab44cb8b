/*
 * Binds a "spriteName,collectionName" string to a tk2d sprite. It switches collection through the
 * static GetCollectionDataFunc lookup when a collection name is given, and it can force the sprite
 * to a square of side.
 */
using System;
using Assets.TK2DEasyBinding.Extensions;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dSpriteBinding : tk2dBinding
    {
        public bool IsForcedSize;
        public int side = 70;
        protected tk2dBaseSprite sprite;
        public static Func<string, tk2dSpriteCollectionData> GetCollectionDataFunc; 
        public override void Init()
        {
            sprite = GetComponent<tk2dBaseSprite>();
        }

        public override void Set(object value)
        {
            Set((string)value);
        }

        public void Set(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            var splittedValue = value.Split(',');
            var spriteName = splittedValue[0];
            // Example: "star,Icons" names sprite "star" in collection "Icons"; "star" alone keeps
            // the current collection.
            var spriteColName = splittedValue.Length > 1 ? splittedValue[1] : null;
            tk2dSpriteCollectionData col = null;
            // Without GetCollectionDataFunc, the collection part is ignored and the name is looked
            // up in the current collection.
            if (!string.IsNullOrEmpty(spriteColName) && GetCollectionDataFunc != null)
            {
                col = GetCollectionDataFunc(spriteColName);
                if (col == null)
                {
                    Debug.LogWarning("[V Warning] Sprite collection is null for " + spriteColName);
                    return;
                }
                // Naming the collection already in use counts as no switch, so the name goes
                // through the id check below.
                if (col.Equals(sprite.Collection))
                {
                    col = null;
                }
            }
            if (col != null)
            {
                sprite.SetSprite(col, spriteName);
            }
            else
            {
                var spriteId = sprite.Collection.GetSpriteIdByName(spriteName);
                // A name missing from the collection leaves the sprite unchanged, with no warning.
                if (spriteId < 0)
                {
                    return;
                }
                sprite.SetSprite(spriteName);
            }
            if (IsForcedSize)
            {
                sprite.AdjustSizeToSquare(side);
            }
        }
    }
}
