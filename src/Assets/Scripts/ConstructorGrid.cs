/*
 * Builds a 4-by-4 grid of pooled cells under this object and places Main's shape keys into it, one
 * per cell in grid order. ManualStart builds the grid and then hides it; while it is active, a
 * left click on a cell passes that cell to Main.OnChooseElement.
 */
using System.Linq;
using Assets.Scripts.Grid;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
	public class ConstructorGrid : Singleton<ConstructorGrid>
	{
		const float scale = 1f;
		IGridSetup gridSetup;
		
		public void ManualStart()
		{
			Build();
			gameObject.SetActive(false);
		}
		
		public void Build()
		{
			GridBuilder.DespawnPuzzleCells(transform);
			gridSetup = GridBuilder.CreateRectGrid(gameObject, width: 4, height: 4, scale: scale);
			
			var shapes = Singleton<Main>.Instance.Shapes.dictionary.Keys.ToList();
			int i = 0;
			gridSetup.ForEachCell(cell =>
			{
				// If there are more than 16 shapes, the extra ones get no cell; if there are
				// fewer, the remaining cells keep the null shape they were spawned with.
				if (shapes.Count > i)
					cell.Shape = shapes[i++];
			});
		}
		
		#region input
		// Update is called once per frame
		void Update () {
			if (!gameObject.activeSelf) return;
			if (Input.GetMouseButtonDown(0))
			{
				var worldPoint = gameObject.ScreenToWorld(Input.mousePosition);
				// The hit test comes before GetCell because GetCell does no bounds check of its
				// own.
				if (gridSetup.Contains(worldPoint))
				{
					Singleton<Main>.Instance.OnChooseElement(gridSetup.GetCell(worldPoint));
				}
			}
		}
		#endregion
	}
}
