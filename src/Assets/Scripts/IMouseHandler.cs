/*
 * Receives pointer down at a world position, then moves, up and right-clicks.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public interface IMouseHandler
    {
        void OnMouseDown(Vector3 worldPosition);
        void OnMouseMove();
        void OnMouseUp();
        void OnRightMouseDown();
    }
}
