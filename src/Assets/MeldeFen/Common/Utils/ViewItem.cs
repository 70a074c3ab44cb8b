namespace Assets.MeldeFen.Common.Utils
{
    /// <summary>
    /// The type of the view classes' static fields, which serve only as binding paths.
    /// </summary>
    public class ViewItem
    {
    }
}
