// Stand-in for the Gamelogic Grids plug-in (not the real library): RectMap and IMap3D, grid <-> world.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
    /// <summary>Maps grid points to world positions in 3D and back.</summary>
    public interface IMap3D<TPoint> where TPoint : IGridPoint<TPoint>
    {
        /// <summary>The centre of the point's cell.</summary>
        Vector3 this[TPoint point] { get; }
        /// <summary>The point whose cell centre is nearest, also for positions outside any grid.</summary>
        TPoint this[Vector3 worldPoint] { get; }
    }

    /// <summary>
    /// Point (x, y) has its cell centre at (x * cellWidth, y * cellHeight) plus the alignment offset;
    /// y grows upwards unless ReflectAboutX. Each builder step returns a new map.
    /// </summary>
    public class RectMap
    {
        private readonly Vector2 cellSize;
        private bool reflectY;
        private Rect window;
        private Vector2 offset;

        public RectMap(Vector2 cellSize)
        {
            if (cellSize.x <= 0 || cellSize.y <= 0) throw new ArgumentException("Cell size must be positive", "cellSize");
            this.cellSize = cellSize;
        }

        private RectMap Copy()
        {
            return (RectMap)MemberwiseClone();
        }

        /// <summary>Mirrors the map in the x axis, so y grows downwards.</summary>
        public RectMap ReflectAboutX()
        {
            var map = Copy();
            map.reflectY = !reflectY;
            return map;
        }

        /// <summary>The window the Align methods place the grid in.</summary>
        public RectMap WithWindow(Rect window)
        {
            var map = Copy();
            map.window = window;
            return map;
        }

        /// <summary>Moves the map so the centre of the grid's bounding box is the window's centre.</summary>
        public RectMap AlignMiddleCenter(IEnumerable<RectPoint> grid)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            bool any = false;
            foreach (var point in grid)
            {
                var c = Raw(point);
                minX = Math.Min(minX, c.x); maxX = Math.Max(maxX, c.x);
                minY = Math.Min(minY, c.y); maxY = Math.Max(maxY, c.y);
                any = true;
            }
            var map = Copy();
            if (!any) return map;
            // Cell half-sizes are the same on both sides, so the box centre is the centres' midpoint.
            float windowCenterX = window.x + window.width / 2f;
            float windowCenterY = window.y + window.height / 2f;
            map.offset = new Vector2(windowCenterX - (minX + maxX) / 2f, windowCenterY - (minY + maxY) / 2f);
            return map;
        }

        /// <summary>The map in the XY plane (z = 0).</summary>
        public IMap3D<RectPoint> To3DXY()
        {
            return new Map3DXY(Copy());
        }

        private Vector2 Raw(RectPoint point)
        {
            return new Vector2(point.X * cellSize.x, (reflectY ? -point.Y : point.Y) * cellSize.y);
        }

        private Vector3 GridToWorld(RectPoint point)
        {
            var raw = Raw(point);
            return new Vector3(raw.x + offset.x, raw.y + offset.y, 0f);
        }

        private RectPoint WorldToGrid(Vector3 world)
        {
            int x = (int)Math.Floor((world.x - offset.x) / cellSize.x + 0.5f);
            int y = (int)Math.Floor((world.y - offset.y) / cellSize.y + 0.5f);
            return new RectPoint(x, reflectY ? -y : y);
        }

        private class Map3DXY : IMap3D<RectPoint>
        {
            private readonly RectMap map;

            public Map3DXY(RectMap map) { this.map = map; }

            public Vector3 this[RectPoint point] { get { return map.GridToWorld(point); } }

            public RectPoint this[Vector3 worldPoint] { get { return map.WorldToGrid(worldPoint); } }
        }
    }
}
