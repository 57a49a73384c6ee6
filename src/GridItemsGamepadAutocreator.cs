/*
 * Only in the WorldPaid deploy type, adds UIButtonKeys to every child with a BoxCollider and
 * arranges them as a 3x3 grid for gamepad navigation. Each button is first put into the cell its
 * GridItemPlacement names. The filled cells are then packed in row order from the top left, moved
 * to fixed local positions and linked to their neighbours, and the top-left cell is selected. The
 * grid field carries the cells between these steps, so they must run in the order Start calls
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

// Use this to correctly set up connections between buttons in 3x3 grid.
public class GridItemsGamepadAutocreator : MonoBehaviour 
{
    /// <summary>
    /// Indexed as [row, column].
    /// </summary>
    UIButtonKeys[,] grid = new UIButtonKeys[3, 3];

    void Start()
    {
        if (GameManager.Instance.GameDeployType != GameType.WorldPaid)
        {
            return;
        }

        BoxCollider[] buttons = transform.GetComponentsInChildren<BoxCollider>();

        List<UIButtonKeys> keys = new List<UIButtonKeys>();

        for (int i = 0; i < buttons.Length; i++)
        {
            UIButtonKeys key = buttons[i].gameObject.AddComponent<UIButtonKeys>();
            keys.Add(key);
        }

        PopulateGrid(keys);
        CompressGrid();
        RepositionItemsAndConnect();
        SelectDefaultItem();
    }
    
    private void SelectDefaultItem()
    {
        if (grid[0, 0] != null)
        {
            UICamera.selectedObject = grid[0, 0].gameObject;
            // The top-left button is also passed to the player's QuickShop as its default item.
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.SetDefaultItem(grid[0, 0].gameObject.GetComponent<QuickShopButton>());
        }
    }

    void RepositionItemsAndConnect()
    {
        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                if(grid[r,c] != null)
                {
                    Vector3 temp = grid[r, c].transform.localPosition;
                    // Columns sit at x -220, 0 and 220, and rows at y 95, -30 and -155; e.g. cell
                    // [1,2] moves to (220, -30).
                    temp.x = -220 + 220 * c;
                    temp.y = 95 - 125 * r;
                    grid[r, c].transform.localPosition = temp;

                    // A link is null when the neighbouring cell is empty; after packing, empty
                    // cells can only follow the last item.
                    if(r-1 >= 0)
                    {
                        grid[r, c].selectOnUp = grid[r - 1, c];
                    }

                    if(r+1 < 3)
                    {
                        grid[r, c].selectOnDown = grid[r + 1, c];
                    }

                    if(c-1 >= 0)
                    {
                        grid[r, c].selectOnLeft = grid[r, c - 1];
                    }

                    if(c+1 < 3)
                    {
                        grid[r, c].selectOnRight = grid[r, c + 1];
                    }

                    grid[r, c].notifyHUDButtonOnClickWhenSelection = true;
                }
            }
        }
    }

    void CompressGrid()
    {
        List<UIButtonKeys> newKeys = new List<UIButtonKeys>();

        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                if (grid[r,c] != null)
                {
                    newKeys.Add(grid[r,c]);
                    grid[r,c] = null;
                }
            }
        }

        // Refills in reading order, with index i going to row i/3 and column i%3; e.g. the fifth
        // item (i=4) lands at [1,1].
        for(int i = 0; i < newKeys.Count; i++)
        {
            int x = i % 3;
            int y = i / 3;
            grid[y, x] = newKeys[i];
        }
    }

    private void PopulateGrid(List<UIButtonKeys> keys)
    {
        for(int r = 0; r < 3; r++)
        {
            for(int c = 0; c < 3; c++)
            {
                grid[r, c] = null;
            }
        }

        for(int i = 0; i < keys.Count; i++)
        {
            GridItemPlacement gridPlacement = keys[i].GetComponent<GridItemPlacement>();
            // The enum's integer value is read as a cell index row by row, e.g. 5 gives row 1,
            // column 2. Two buttons with the same position share a cell, and the later one
            // overwrites the earlier.
            int col = (int)(gridPlacement.GridPosition) % 3;
            int row = (int)(gridPlacement.GridPosition) / 3;
            grid[row, col] = keys[i];
        }
    }
}
