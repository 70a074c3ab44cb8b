/*
 * One cell of a saved level. Main.Load copies number, shape, side, state and color into a grid
 * cell, parsing side and color by enum name.
 */
using System.Collections.Generic;
using Assets.Scripts.Domain;

namespace Assets.Scripts
{
    public class JsonCell
    {
        public string shape;
        public int number;
        public string side;

        public bool isFlipped;
        public bool isMirrored;

        public PuzzleCellState state;

        public string color;
        public Dictionary<string, int> colorMap = new Dictionary<string, int>();
    }
}
