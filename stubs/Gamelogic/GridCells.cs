// Stand-in for the Gamelogic Grids plug-in (not the real library): TileCell, IGLScriptableObject,
// GridBuilderUtils and ExampleUtils.
using UnityEngine;

namespace Gamelogic.Grids
{
    /// <summary>Marks scripts the grid editor tools may drive; no members.</summary>
    public interface IGLScriptableObject
    {
    }

    /// <summary>A cell of a grid that is a scene object.</summary>
    public abstract class TileCell : MonoBehaviour
    {
        public abstract Color Color { get; set; }

        /// <summary>The cell's size in world units at scale 1.</summary>
        public abstract Vector2 Dimensions { get; }

        public abstract void __UpdatePresentation(bool forceUpdate);

        public abstract void SetAngle(float angle);

        public abstract void AddAngle(float angle);
    }

    public static class GridBuilderUtils
    {
        /// <summary>
        /// The screen position as a point in root's local space: through Camera.main, then the
        /// inverse of root's transform.
        /// </summary>
        public static Vector3 ScreenToWorld(this GameObject root, Vector3 screenPosition)
        {
            var world = Camera.main.ScreenToWorldPoint(screenPosition);
            return root.transform.InverseTransformPoint(world);
        }
    }
}

namespace Gamelogic.Grids.Examples
{
    public static class ExampleUtils
    {
        /// <summary>Sixteen distinct colours.</summary>
        public static readonly Color[] Colors =
        {
            new Color(1f, 1f, 1f, 1f),
            new Color(0.90f, 0.22f, 0.21f, 1f),
            new Color(0.30f, 0.69f, 0.31f, 1f),
            new Color(0.62f, 0.62f, 0.62f, 1f),
            new Color(1.00f, 0.92f, 0.23f, 1f),
            new Color(0.13f, 0.59f, 0.95f, 1f),
            new Color(0.47f, 0.33f, 0.28f, 1f),
            new Color(0.61f, 0.15f, 0.69f, 1f),
            new Color(1.00f, 0.60f, 0.00f, 1f),
            new Color(0.00f, 0.74f, 0.83f, 1f),
            new Color(0.91f, 0.12f, 0.39f, 1f),
            new Color(0.55f, 0.76f, 0.29f, 1f),
            new Color(0.25f, 0.32f, 0.71f, 1f),
            new Color(0.00f, 0.59f, 0.53f, 1f),
            new Color(0.80f, 0.86f, 0.22f, 1f),
            new Color(0.38f, 0.49f, 0.55f, 1f),
        };
    }
}
