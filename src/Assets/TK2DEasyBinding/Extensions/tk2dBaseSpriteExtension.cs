/*
 * Sprite sizing helpers that convert between source pixels and local units using the current
 * sprite definition's texel size and untrimmed bounds. SetSize turns a pixel size into a scale,
 * and GetSourcePixelSize gives the unscaled pixel size. AdjustSizeToSquare uses both to fit a
 * sprite inside a square while keeping its aspect ratio.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Extensions
{
    public class tk2dExtensions { }

    public static class tk2dBaseSpriteExtension
    {
        public static void SetSize(this tk2dBaseSprite sprite, Vector2 pixelSize)
        {
            var spriteDefinition = sprite.CurrentSprite;
            var localSize = new Vector2(spriteDefinition.texelSize.x * pixelSize.x,
                                        spriteDefinition.texelSize.y * pixelSize.y);

            var boundsData = spriteDefinition.untrimmedBoundsData[1];
            // Dividing by the untrimmed size turns the target size into a factor relative to the
            // sprite's natural size.
            var newScale = new Vector3(localSize.x / boundsData.x,
                                        localSize.y / boundsData.y, 1f);

            sprite.scale = newScale;
        }

        public static Vector2 GetSourcePixelSize(this tk2dBaseSprite sprite)
        {
            var spriteDefinition = sprite.CurrentSprite;
            var boundsData = spriteDefinition.untrimmedBoundsData[1];
            return new Vector2(boundsData.x / spriteDefinition.texelSize.x,
                               boundsData.y / spriteDefinition.texelSize.y);
        }

        public static void AdjustSizeToSquare(this tk2dBaseSprite sprite, int side)
        {
            var sourceSize = GetSourcePixelSize(sprite);

            float sourceWidth = sourceSize.x;
            float sourceHeight = sourceSize.y;
            Vector2 targetSize;

            // Example: a 200 by 100 source with a side of 50 gives a factor of 4 and a 50 by 25
            // target. Equal sides take the else branch.
            if (sourceWidth > sourceHeight)
            {
                float scale = sourceWidth / side;
                targetSize = new Vector2(side, sourceHeight / scale);
            }
            else
            {
                var scale = sourceHeight / side;
                targetSize = new Vector2(sourceWidth / scale, side);
            }

            SetSize(sprite, targetSize);
        }
    }
}
