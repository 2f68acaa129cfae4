/*
 * Unit tests for WBSelection: the orienter that maps logical X,Y positions onto sheet rows and
 * columns, the orientation check, the orientation guessed from a selected range, and the formula
 * histories with their text round trip. Only the selection test needs an Excel from Host.NewExcel;
 * the other tests use a bare WBSelection.
 */
using System.Collections.Generic;
using System.Linq;
using CAPEOPENThermoAddin;
using Xunit;

namespace Tests
{
    public class WBSelectionTests
    {
        [Fact]
        public void OrientersMapLogicalPositionsOntoTheSheet()
        {
            var sel = new WBSelection();
            // Horizontal by default: X is the column and Y the row, so SetXY(4, 2) lands on row 2,
            // column 4, and the 3 by 5 size stays 3 rows by 5 columns.
            Orienter o = sel.getOrienter(3, 5);
            o.SetXY(4, 2);
            Assert.Equal((2, 4, 3, 5), (o.Row, o.Col, o.RowCount, o.ColCount));

            sel.propOrientation = PropertyOrientation.Orientation_Vertical;
            // Vertical swaps both position and size, so row 4, column 2 in a 5 by 3 block;
            // SetRowCol maps back.
            o = sel.getOrienter(3, 5);
            o.SetXY(4, 2);
            Assert.Equal((4, 2, 5, 3), (o.Row, o.Col, o.RowCount, o.ColCount));
            o.SetRowCol(4, 2);
            Assert.Equal((4, 2), (o.X, o.Y));

            sel.propOrientation = PropertyOrientation.Orientation_Matrix;
            // Matrix keeps 3 rows unless the third argument is true, which gives 5.
            Assert.Equal(3, sel.getOrienter(3, 5).RowCount);
            Assert.Equal(5, sel.getOrienter(3, 5, true).RowCount);
        }

        [Fact]
        public void CheckOrientationAllowsMatrixOnlyWhenAsked()
        {
            var sel = new WBSelection { propOrientation = PropertyOrientation.Orientation_Matrix };
            // Matrix survives only when allowed; otherwise it, like the out-of-range value 7,
            // falls back to horizontal.
            sel.CheckOrientation(true);
            Assert.Equal(PropertyOrientation.Orientation_Matrix, sel.propOrientation);
            sel.CheckOrientation();
            Assert.Equal(PropertyOrientation.Orientation_Horizontal, sel.propOrientation);
            sel.propOrientation = (PropertyOrientation)7;
            sel.CheckOrientation(true);
            Assert.Equal(PropertyOrientation.Orientation_Horizontal, sel.propOrientation);
        }

        [Fact]
        public void OrientationFollowsARowOrColumnSelection()
        {
            var wb = Host.NewExcel();
            var sheet = wb.ActiveSheet;
            var sel = new WBSelection();
            // A single column (A2:A5) gives vertical and a single row (A2:C2) gives horizontal; a
            // 2 by 3 block leaves the orientation unchanged.
            sheet.Range[sheet.Cells[2, 1], sheet.Cells[5, 1]].Select();
            sel.SetOrientationFromSelection(wb);
            Assert.Equal(PropertyOrientation.Orientation_Vertical, sel.propOrientation);
            sheet.Range[sheet.Cells[2, 1], sheet.Cells[2, 3]].Select();
            sel.SetOrientationFromSelection(wb);
            Assert.Equal(PropertyOrientation.Orientation_Horizontal, sel.propOrientation);
            sel.propOrientation = PropertyOrientation.Orientation_Vertical;
            sheet.Range[sheet.Cells[2, 1], sheet.Cells[3, 3]].Select();
            sel.SetOrientationFromSelection(wb);
            Assert.Equal(PropertyOrientation.Orientation_Vertical, sel.propOrientation);
        }

        [Fact]
        public void HistoryKeepsTwentyMostRecentFirstAndRoundTripsThroughText()
        {
            var sel = new WBSelection();
            // A0 to A24 is 25 entries, so with a limit of 20 the oldest ones, A0 to A4, are
            // dropped.
            for (int i = 0; i < 25; i++)
            {
                sel.insertTemperatureFormula("A" + i);
            }
            // Inserting an existing entry again moves it to the front rather than adding a
            // duplicate.
            sel.insertTemperatureFormula("A10");
            Assert.Equal(20, sel.temperatureHistory.Count);
            Assert.Equal(new[] { "A10", "A24", "A23" }, sel.temperatureHistory.Take(3));
            Assert.Equal(1, sel.temperatureHistory.Count(s => s == "A10"));
            Assert.DoesNotContain("A4", sel.temperatureHistory);

            // HistoryFromString replaces the list's previous content, and empty text leaves the
            // list empty.
            var back = new List<string> { "old" };
            WBSelection.HistoryFromString(back, WBSelection.StringListFromString(sel.temperatureHistory));
            Assert.Equal(sel.temperatureHistory, back);
            WBSelection.HistoryFromString(back, "");
            Assert.Empty(back);
        }
    }
}
