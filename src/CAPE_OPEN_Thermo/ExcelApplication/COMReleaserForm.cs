using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace CAPE_OPEN_Thermo.ExcelApplication
{
    /// <summary>
    /// Base of the dialogs: keeps the Excel objects a pass obtains and releases them together.
    /// </summary>
    class COMReleaserForm : Form
    {
        List<object> comObjects = new List<object>();

        protected void mustRelease(object o)
        {
            comObjects.Add(o);
        }

        protected void ReleaseCOMObjects()
        {
            foreach (object o in comObjects)
            {
                if (o != null && Marshal.IsComObject(o))
                {
                    Marshal.ReleaseComObject(o);
                }
            }
            comObjects.Clear();
        }

        /// <summary>
        /// Enters a formula written with Excel's local separators as one array formula over the
        /// range. FormulaArray takes English only, so the text goes into the first cell through
        /// FormulaLocal and comes back out as Formula.
        /// </summary>
        protected void SetFormulaArrayLocal(Range range, string formula)
        {
            Range cell = range.Cells[1, 1];
            mustRelease(cell);
            cell.FormulaLocal = formula;
            range.FormulaArray = cell.Formula;
        }
    }
}
