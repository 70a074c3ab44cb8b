using Assets.Scripts.Domain;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
    public class EditorMouseHandler : AbstractHandler, IMouseHandler
    {
        #region Methods

        /// <summary>
        /// Highlights are cleared before the clicked cell is toggled from its own earlier state, so
        /// the editor setters act on this cell. Main calls this only for positions inside the grid.
        /// </summary>
        public void OnMouseDown(Vector3 worldPosition)
        {
            PuzzleCell clickedCell = gridSetup.GetCell(worldPosition);
            bool highlightOn = clickedCell.HighlightOn;
            gridSetup.HiglightOff();

            clickedCell.HighlightOn = !highlightOn;
            if (clickedCell.HighlightOn)
            {
                Singleton<Main>.Instance.selectedState = (int)clickedCell.State;
            }

            Debug.Log(clickedCell.PuzzleCellColor + ":" + clickedCell.Shape + ":" + clickedCell.Side);
        }

        public void OnMouseMove()
        {
        }

        public void OnMouseUp()
        {
        }

        /// <summary>
        /// A right click rotates the highlighted cell.
        /// </summary>
        public void OnRightMouseDown()
        {
            Singleton<Main>.Instance.Rotate();
        }

        #endregion
    }
}
