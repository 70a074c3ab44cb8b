// Stand-in for the Gamelogic Grids plug-in (not the real library): RectPoint, IGrid and RectGrid<T>.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
    /// <summary>
    /// Integer points on a rectangular grid and a fixed-size grid of cells kept in a
    /// two-dimensional array. Every indexed read or write checks that the point lies inside the
    /// grid and throws otherwise. Enumeration, and so WhereCell and Apply, runs x fastest, then y.
    /// </summary>
    public interface IGridPoint<TPoint> : IEquatable<TPoint> where TPoint : IGridPoint<TPoint>
    {
    }

    /// <summary>A point on a rectangular grid; y grows North.</summary>
    public struct RectPoint : IGridPoint<RectPoint>
    {
        public static readonly RectPoint North = new RectPoint(0, 1);
        public static readonly RectPoint South = new RectPoint(0, -1);
        public static readonly RectPoint East = new RectPoint(1, 0);
        public static readonly RectPoint West = new RectPoint(-1, 0);

        private readonly int x;
        private readonly int y;

        public RectPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }

        public static RectPoint operator +(RectPoint a, RectPoint b) { return new RectPoint(a.x + b.x, a.y + b.y); }
        public static RectPoint operator -(RectPoint a, RectPoint b) { return new RectPoint(a.x - b.x, a.y - b.y); }
        public static RectPoint operator *(RectPoint a, int n) { return new RectPoint(a.x * n, a.y * n); }
        public static bool operator ==(RectPoint a, RectPoint b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(RectPoint a, RectPoint b) { return !(a == b); }

        public bool Equals(RectPoint other) { return this == other; }
        public override bool Equals(object obj) { return obj is RectPoint && this == (RectPoint)obj; }
        public override int GetHashCode() { return x * 397 ^ y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    /// <summary>A grid of cells of type TCell; enumerating it gives its points.</summary>
    public interface IGrid<TCell, TPoint> : IEnumerable<TPoint> where TPoint : IGridPoint<TPoint>
    {
        /// <summary>Throws for a point outside the grid.</summary>
        TCell this[TPoint point] { get; set; }
        bool Contains(TPoint point);
        /// <summary>The points whose cell satisfies the predicate, in enumeration order.</summary>
        IEnumerable<TPoint> WhereCell(Func<TCell, bool> predicate);
        /// <summary>Calls the action on every cell, in enumeration order.</summary>
        void Apply(Action<TCell> action);
    }

    public class RectGrid<TCell> : IGrid<TCell, RectPoint>
    {
        private readonly TCell[,] cells;

        private RectGrid(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentOutOfRangeException("width", "Negative grid size");
            cells = new TCell[width, height];
        }

        /// <summary>A width x height grid with points (0..width-1, 0..height-1), all cells default.</summary>
        public static RectGrid<TCell> Rectangle(int width, int height)
        {
            return new RectGrid<TCell>(width, height);
        }

        public int Width { get { return cells.GetLength(0); } }
        public int Height { get { return cells.GetLength(1); } }

        public TCell this[RectPoint point]
        {
            get { Check(point); return cells[point.X, point.Y]; }
            set { Check(point); cells[point.X, point.Y] = value; }
        }

        private void Check(RectPoint point)
        {
            if (!Contains(point))
                throw new IndexOutOfRangeException("The point " + point + " is not in the grid (" + Width + "x" + Height + ")");
        }

        public bool Contains(RectPoint point)
        {
            return point.X >= 0 && point.X < Width && point.Y >= 0 && point.Y < Height;
        }

        public IEnumerable<RectPoint> WhereCell(Func<TCell, bool> predicate)
        {
            foreach (var point in this)
                if (predicate(this[point])) yield return point;
        }

        public void Apply(Action<TCell> action)
        {
            foreach (var point in this) action(this[point]);
        }

        /// <summary>Points with x running fastest, then y.</summary>
        public IEnumerator<RectPoint> GetEnumerator()
        {
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    yield return new RectPoint(x, y);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
