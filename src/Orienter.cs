/// <summary>
/// Allows the orientation of the data block to be specified
/// </summary>
internal interface Orienter
{
    void SetRowCol(int row, int col);
    /// <summary>
    /// Argument order is column then row, the reverse of SetRowCol; swapping them transposes the
    /// block.
    /// </summary>
    void SetXY(int col, int row);
    int Row { get; }
    int Col { get; }
    int X { get; }
    int Y { get; }
    int RowCount { get; }
    int ColCount { get; }
}
