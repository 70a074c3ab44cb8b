/*
 * The ordered levels of one pack, read from and written to a levels resource.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class JsonLevelsPack
    {
        public List<JsonLevel> levels = new List<JsonLevel>();
    }
}
