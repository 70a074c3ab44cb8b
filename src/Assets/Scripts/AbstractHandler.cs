/*
 * Gives its subclasses, such as the editor mouse handler, the grid setup, its cell grid and the
 * root object, each read from the Main singleton on every access.
 */
using Assets.Scripts.Grid;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
    public class AbstractHandler
    {
        public RectGridBehaviour gridSetup
        {
            get { return (RectGridBehaviour)Singleton<Main>.Instance.gridSetup; }
        }
        public IGrid<PuzzleCell, RectPoint> grid
        {
            get { return gridSetup.Grid; }
        }

        public GameObject root
        {
            get { return Singleton<Main>.Instance.root; }
        }
    }
}
