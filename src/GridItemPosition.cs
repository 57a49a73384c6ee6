public enum GridItemPosition
{ //posible position of a grid items
    /// <summary>
    /// Members run row by row from the top left, so value = row * 3 + column, e.g. RIGHT = 1 * 3 +
    /// 2 = 5.
    /// </summary>
    TOP_LEFT,
    TOP,
    TOP_RIGHT,
    LEFT,
    CENTER,
    RIGHT,
    BOTTOM_LEFT,
    BOTTOM,
    BOTTOM_RIGHT
}
