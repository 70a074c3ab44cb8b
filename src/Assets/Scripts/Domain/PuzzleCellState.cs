/*
 * A cell is Normal by default or hidden as QuestionMark.
 */
namespace Assets.Scripts.Domain
{
    public enum PuzzleCellState
    {
        Normal = 0,
        QuestionMark
    }
}
