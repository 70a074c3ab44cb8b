/*
 * One level: its grid size, side, cells in grid order and optional puzzle cell indexes. StringSize
 * gives, for example, "5x7".
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class JsonLevel
    {
        public string name;
        public int width;
        public int height;
        public int side;
        public List<JsonCell> cells;
        public List<int> puzzleCellsIndexes;

        public string StringSize
        {
            get { return width + "x" + height; }
        }
    }
}
