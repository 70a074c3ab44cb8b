/*
 * A platform subclass with no overrides, keeping every AbstractPlatform default.
 */
using Assets.MeldeFen.Common.Platform;

namespace Assets.Scripts.Controllers.Platform
{
    public class WebPlayerPlatform : AbstractPlatform
    {
    }
}
