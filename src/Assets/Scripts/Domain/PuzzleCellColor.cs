namespace Assets.Scripts.Domain
{
    /// <summary>
    /// White is the unpainted default; each other value is its palette index in S.ColorMap.
    /// </summary>
    public enum PuzzleCellColor
    {
        White = 0,
        Red,
        Green,
        Gray,
        Yellow,
        Blue,
        Gray1,
        Gray2,
        Gray3,
        Gray4,
        Gray5,
        Color11,
        Color12,
        Color13,
        Color14,
        Color15
    }
}
