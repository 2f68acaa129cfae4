using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using static System.Windows.Forms.AxHost;

namespace CAPE_OPEN_Thermo
{
    /// <summary>
    /// Supplies the workbook and selection that ribbon commands act on. CurrentSelection may throw
    /// when no usable selection exists, while TryCurrentSelection is the non-throwing variant, so
    /// use it where a failure should not reach the caller.
    /// </summary>
    internal interface WindowSelectionProvider
    {
        /// <summary>
        /// Get the workbook the control is in
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        Workbook GetActiveWorkbook(IRibbonControl control);

        /// <summary>
        /// Get the current selection of the workbook
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        WBSelection CurrentSelection(Workbook wb, Window w);
        /// <summary>
        /// A non-throwing version of selection 
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="w"></param>
        /// <returns></returns>
        WBSelection TryCurrentSelection(Workbook wb, Window w);
    }
}
