namespace Assets.Scripts.Domain
{
    /// <summary>
    /// Main.Rotate cycles these 0 to 3; PuzzleCell.UpdateSide turns the shape 90° per step.
    /// </summary>
    public enum SideEnumType
    {
        Right = 0,
        Down,
        Left,
        Up
    }
}
