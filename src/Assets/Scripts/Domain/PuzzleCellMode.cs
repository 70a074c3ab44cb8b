/*
 * Lists a cell's modes; None is the default zero.
 */
namespace Assets.Scripts.Domain
{
    public enum PuzzleCellMode
    {
        None,
        Colored,
        ColoredNumber,
        ColoredShape,
        ColoredSolved
    }
}
