/*
 * Lays out child items in a centered grid of fixed cells. Up to four items sit in one row; more
 * are split into two rows, with the first row taking any extra item. Each item keeps its own size
 * but is centered in an _itemSize cell. Every row is centered horizontally on the transform, and
 * the rows are stacked centered vertically. Cell centers relative to the top-center origin are
 * cached for the editor gizmos.
 */
using LinqTools;
using UnityEngine;

/// <summary>
/// Grid layout container.
/// Positions items in grid.
/// </summary>
[AddComponentMenu("2D Toolkit/UI/tk2dUIGridLayoutContainerSizer")]
public class tk2dUIGridLayoutContainerSizer : tk2dUILayoutContainer
{
	[SerializeField] private Vector3 _itemSize;
	
	private int[][] grid; 
	
	private Vector3[] rowSizes; 
	
	private Vector3 gridSize; 
	
	private Vector3[] itemPositions;
	
	private Vector3 center
	{
		get { return transform.position; }
	}
	
	private Vector3 size
	{
		get { return collider.bounds.max - collider.bounds.min; }
	}
	
	private Vector3 origin
	{
		// Top-center of the grid, measured from the transform position. It depends on gridSize, so
		// it is valid only after DoChildLayout has set it.
		get { return center + Vector3.Scale(gridSize, Vector3.up)*0.5f; }
	}
	
	protected override void DoChildLayout() 
	{
		int items = layoutItems.Count;
		if(items == 0)
		{
			grid = null;
			rowSizes = null;
			itemPositions = null;
			return;
		}
		
		itemPositions = new Vector3[items];
		
		if (items > 4)
		{
			grid = new int[2][];
			// Example: 7 items give a first row of ceil(3.5)=4 indices, 0–3, and a second row of
			// indices 4–6.
			grid[0] = LinqTools.Enumerable.ToArray(LinqTools.Enumerable.Range(0, Mathf.CeilToInt(items/2f)));
			grid[1] = LinqTools.Enumerable.ToArray(LinqTools.Enumerable.Range(grid[0].Length, items - grid[0].Length));
		}
		else
		{
			grid = new int[][] {
				LinqTools.Enumerable.ToArray(LinqTools.Enumerable.Range(0, items))
				
			};	
		}
		
		rowSizes = new Vector3[grid.Length];
		for(int i = 0; i < rowSizes.Length; i++)
		{
			rowSizes[i] = new Vector3(_itemSize.x * (grid[i].Length), _itemSize.y , _itemSize.z);
		}
		
		gridSize = new Vector3(0, 0, 0);
		for(int i = 0; i < rowSizes.Length; i++)
		{
			// Width and depth come from the widest row; height is the sum of the row heights.
			gridSize.x = Mathf.Max(rowSizes[i].x, gridSize.x);
			gridSize.y += rowSizes[i].y;
			gridSize.z = Mathf.Max(rowSizes[i].z, gridSize.z);
		}
		
		for(int i = 0; i < rowSizes.Length; i++)
		{
			Vector3 rowCenter = origin + Vector3.Scale(_itemSize, -Vector3.up) * (i + 0.5f);
			Vector3 rowStart = rowCenter - Vector3.Scale(rowSizes[i], Vector3.right)*0.5f;
			
			for(int j = 0; j < grid[i].Length; j++)
			{
				var item = layoutItems[grid[i][j]];
				
				Vector3 itemSize = item.layout.bMax - item.layout.bMin;
				Vector3 itemCenter = rowStart + Vector3.Scale(_itemSize,Vector3.right) * (j + 0.5f);
				
				// Stored relative to origin, and OnDrawGizmos adds origin back to redraw the cells
				// at the current position.
				itemPositions[grid[i][j]] = itemCenter - origin;
				item.layout.SetBounds(itemCenter - itemSize * 0.5f, itemCenter + itemSize * 0.5f);	
			}
		}
	}
	
	private void OnDrawGizmos()
	{
		if (grid == null)
		{
			return;
		}
		Gizmos.color = Color.red;
		
		// Grid Area
		Gizmos.DrawWireCube(center, gridSize);
		
		// Rows
		Color[] rowColors =  new Color[] {Color.yellow, Color.magenta};
		for (int i = 0; i < rowSizes.Length; i++)
		{
			Vector3 rowCenter = origin + Vector3.Scale(_itemSize, -Vector3.up) * (i + 0.5f);
			
			// The two row colors cover the at most two rows the layout creates.
			Gizmos.color = rowColors[i];
			Gizmos.DrawWireCube(rowCenter, rowSizes[i]);
		}
		
		// Item spaces
		Color[] colors =  new Color[] {Color.green, Color.grey, Color.black, Color.cyan};
		for(int i = 0; i < itemPositions.Length; i ++)
		{
			var item = layoutItems[i];
			
			Vector3 itemSize = item.layout.bMax - item.layout.bMin;
			Vector3 itemCenter = itemPositions[i] + origin;
			
			Gizmos.color = colors[i%colors.Length];
			
			Gizmos.DrawWireCube(itemCenter, itemSize);
		}
		
	}
}
