/*
 * Helpers for a transform's local Z rotation and for destroying all of its children at once.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class TransformExtensions
    {
        public static void SetLocalRotationZ(this Transform transform, float angle)
        {
            var angles = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(angles.x, angles.y, angle);
        }

        /// <summary>
        /// Adds the angle to the current local Z angle and keeps X and Y as they are.
        /// </summary>
        public static void RotateAroundZ(this Transform transform, float angle)
        {
            transform.SetLocalRotationZ(transform.localEulerAngles.z + angle);
        }

        public static void DestroyChildrenImmediate(this Transform transform)
        {
            // Counting down means each removal leaves the indexes still to be visited unchanged.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }
    }
}
