/*
 * A platform variant whose only override returns a fixed player identifier.
 */
using Assets.MeldeFen.Common.Platform;

namespace Assets.Scripts.Controllers.Platform
{
    public class OtherPlatform : AbstractPlatform
    {
        public override string PlayerId
        {
            get { return "someTestId"; }
        }
    }
}
