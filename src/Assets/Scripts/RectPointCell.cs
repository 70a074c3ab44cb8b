/*
 * Pairs a rectangular grid point with a flag marking it mirrored.
 */
using Gamelogic.Grids;

namespace Assets.Scripts
{
    public class RectPointCell
    {
        public RectPoint point;
        public bool isMirrored;
    }
}
