namespace Assets.Scripts.Domain
{
    /// <summary>
    /// The value Save.completed stores for each completed level.
    /// </summary>
    public class LevelState
    {
    }
}
