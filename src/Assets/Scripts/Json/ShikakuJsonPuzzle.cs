/*
 * Holds a numbered puzzle as a jagged array of integers.
 */
namespace Assets.Scripts.Json
{
    public class ShikakuJsonPuzzle
    {
        public int number;
        public int[][] puzzle;
    }
}
