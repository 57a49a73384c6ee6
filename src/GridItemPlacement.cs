/*
 * Stores the grid cell that GridItemsGamepadAutocreator reads for this button.
 */
using UnityEngine;

public class GridItemPlacement : MonoBehaviour {

    public GridItemPosition GridPosition = GridItemPosition.CENTER;

}
