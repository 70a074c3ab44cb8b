/*
 * Generates a random rectangle-partition puzzle of a given size and loads it into Main. Go parses
 * a size such as "5x6" into rows and columns, zeroes both arrays and fills them. Solution gets a
 * distinct label for every rectangle, and puzzle gets each rectangle's area at one random cell
 * inside it, with zero everywhere else. Rectangles are placed while scanning row by row, each one
 * starting at the first unlabeled cell, and the whole board is regenerated whenever any rectangle
 * has area 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;
using Assets.Scripts.Grid;

namespace Assets.Scripts.Generator
{
	public class PuzzleGenerator
	{
		/// <summary>
		/// Casts Main's gridSetup to RectGridBehaviour and its Grid to RectGrid; either cast throws
		/// InvalidCastException if the object is of another type.
		/// </summary>
		public RectGrid<PuzzleCell> grid { get { return (RectGrid<PuzzleCell>) ((RectGridBehaviour) Singleton<Main>.Instance.gridSetup).Grid; } }
		public int rows;
		public int cols;
		public int[,] puzzle;
		public int[,] solution;

		//используется для сброса до нуля размеров полей
		void clear()
		{
			// Reallocating the arrays leaves every cell at 0, and the generator treats 0 in
			// solution as an unlabeled cell.
			puzzle = new int[rows, cols];
			solution = new int[rows, cols];
		}
		
		public static void Go(string size)
		{
			PuzzleGenerator gen = new PuzzleGenerator();
			// The first number is rows and the second is columns, so "4x6" gives 4 rows and 6
			// columns; input without an x throws on the index, and a non-number throws
			// FormatException.
			gen.rows = Int32.Parse(size.Split ('x')[0]);
			gen.cols = Int32.Parse(size.Split ('x')[1]);
			
			gen.clear();
			gen.generateBlockerPuzzle();
			Singleton<Main>.Instance.LoadFromArray(gen.puzzle, gen.solution, gen.rows, gen.cols);
			Debug.Log("DONE");
		}
		
		public bool generateBlockerPuzzle()
		{
			List<int> sizes = new List<int>();
			int originalLabel = 1;
			
			for(int row = 0; row < rows; row++ )
			{
				for(int col = 0; col < cols; col++ )
				{
					if ( solution[row, col] != 0 ) continue;
					
					// The width is capped by the free run to the right. Any cell below that run
					// was free when scanned, because an earlier rectangle covering it would also
					// cover this row, so rectangles never overlap.
					int freeCellsCount = calcFreeRightCells(row, col);
					int area = 999;
					// The area cap scales with the larger side; for example, a 5x5 board gives
					// 6.0, so a 3-by-3 draw (9) is rejected and redrawn.
					double maxDeviation = Math.Max(rows, cols) * 1.2;
					
					int width = 0;
					int height = 0;
					// Area starts at 999 only so that the loop runs at least once; draws repeat
					// until the area fits the cap.
					while( area > maxDeviation )
					{
						// Determine width
						if( freeCellsCount == 1  ) width = 1;
						else width = UnityEngine.Random.Range(0, freeCellsCount) + 1;
						
						// Determine height
						if( width == 1 && rows - row != 1 ) height = UnityEngine.Random.Range(0, rows - row - 1) + 2;
						else height = UnityEngine.Random.Range(0, rows - row) + 1;
						
						// Area
						area = width * height;
					}
					
					sizes.Add(area);
					
					// The clue cell is picked at random inside the rectangle just placed.
					int endRow = row + UnityEngine.Random.Range(0, height);
					int endCol = col + UnityEngine.Random.Range(0, width);
					
					puzzle[endRow, endCol] = area;
					
					for( int i = row; i < row + height; i++ )
					{
						for( int j = col; j < col + width; j++ )
						{
							solution[i, j] = originalLabel;
						}
					}
					
					originalLabel++;
				}
			}
			
			// A 1-cell rectangle discards the whole board; both arrays are reset and generation
			// starts again from the beginning, with a fresh label counter and size list.
			if ( sizes.Contains(1) )
			{
				clear();
				return generateBlockerPuzzle();
			}

			return false;
		}
		
		
		
		
		/// <summary>
		/// Counts consecutive unlabeled cells from col rightward, stopping at the row's edge or at
		/// the first labeled cell; called on an unlabeled cell, it returns at least 1.
		/// </summary>
		private int calcFreeRightCells(int row, int col)
		{
			int count = 0;
			for( int iterator = col; isNotOutOfBounds(row, iterator) && solution[row, iterator] == 0 && getValueOfPattern(row, iterator) == 0; iterator++ )
			{
				count++;
			}
			return count;
		}
		
		private bool isNotOutOfBounds(int currentRow, int currentColumn)
		{
			return
				currentColumn < cols &&
				currentRow < rows &&
				currentColumn >= 0 &&
				currentRow >= 0;
		}
		
		private int getValueOfPattern(int row, int iterator)
		{
			return 0;
		}
	}
}
