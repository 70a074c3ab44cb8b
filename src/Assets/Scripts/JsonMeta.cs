/*
 * Maps pack number strings to level counts. LevelsTotal sums them, so {"1":10,"2":5} gives 15.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts
{
    public class JsonMeta
    {
        public Dictionary<string, int> levelsInPackCounts = new Dictionary<string, int>();

        public int LevelsTotal
        {
            get { return levelsInPackCounts.Values.Sum(); }
        }
    }
}
