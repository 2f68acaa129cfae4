/*
 * Keeps one WBSelection per workbook, with two strategies behind one interface.
 * Office2010WindowSelectionProvider uses the application's active workbook and keys its map by the
 * workbook's IUnknown pointer alone. Office2013WindowSelectionProvider reaches the workbook
 * through the ribbon control's window and keeps a separate map per window handle, so one workbook
 * shown in two windows has two selections. CurrentSelection always returns an object, while
 * TryCurrentSelection can return null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
namespace CAPE_OPEN_Thermo
{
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

    class Office2010WindowSelectionProvider : WindowSelectionProvider
    {
        /// <summary>
        /// Keys are IUnknown pointers, which COM keeps identical for one object, so every wrapper
        /// of a workbook maps to one entry.
        /// </summary>
        Dictionary<IntPtr, WBSelection> wbSelection = new Dictionary<IntPtr, WBSelection>();

        Workbook WindowSelectionProvider.GetActiveWorkbook(IRibbonControl control)
        {
            return Globals.ThisAddIn.Application.ActiveWorkbook;
        }

        WBSelection WindowSelectionProvider.CurrentSelection(Workbook wb, Window w)
        {
            WBSelection res;
            // The reference that GetIUnknownForObject adds is kept for a new entry, so the pointer
            // stays valid as a key; the ones added by later lookups are released.
            var k = Marshal.GetIUnknownForObject(wb);
            if (!wbSelection.TryGetValue(k, out res))
            {
                res = new WBSelection();
                wbSelection[k] = res;
            }
            else Marshal.Release(k);
            return res;
        }
        WBSelection WindowSelectionProvider.TryCurrentSelection(Workbook wb, Window w)
        {
            WBSelection res;
            var k = Marshal.GetIUnknownForObject(wb);
            // res stays null when the workbook has no entry. The pointer's reference is released
            // because nothing is stored.
            wbSelection.TryGetValue(k, out res);
            Marshal.Release(k);
            return res;
        }
    }

    class Office2013WindowSelectionProvider : WindowSelectionProvider
    {
        /// <summary>
        /// The outer key is the window handle and the inner key is the workbook's IUnknown pointer.
        /// </summary>
        Dictionary<int, Dictionary<IntPtr, WBSelection>> wbSelection = new Dictionary<int, Dictionary<IntPtr, WBSelection>>();

        Workbook WindowSelectionProvider.GetActiveWorkbook(IRibbonControl control)
        {
            Workbook wb = null;
            Window w = null;
            Range c = null;
            Worksheet ws = null;
            try
            {
                // The context is taken as the window, and the workbook is reached through the
                // active cell's sheet. Null is returned if any step throws or there is no active
                // cell.
                dynamic ctx = control.Context;
                w = ctx;
                if (w != null)
                {
                    c = w.ActiveCell;
                    if (c != null)
                    {
                        ws = c.Parent;
                        if (ws != null)
                        {
                            wb = ws.Parent;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            // The cell, window and sheet wrappers are released, while the workbook goes back to
            // the caller unreleased.
            if (c != null && Marshal.IsComObject(c))   Marshal.ReleaseComObject(c);
            if (w != null && Marshal.IsComObject(w))   Marshal.ReleaseComObject(w);
            if (ws != null && Marshal.IsComObject(ws)) Marshal.ReleaseComObject(ws);
            return wb;
        }

        WBSelection TryCurrentSelection(Workbook wb, Window w, bool forceCreate = false)
        {
            if (wb == null) return null;
            Dictionary<IntPtr, WBSelection> ws = null;
            // The per-window map is created even when nothing ends up stored in it.
            if (!wbSelection.TryGetValue(w.Hwnd, out ws))
            {
                ws = new Dictionary<IntPtr, WBSelection>();
                wbSelection[w.Hwnd] = ws;
            }
            WBSelection sel = null;
            var k = Marshal.GetIUnknownForObject(wb);
            if (!ws.TryGetValue(k, out sel))
            {
                var create = forceCreate;
                // Without forceCreate, an entry is made only when the window's active cell lies in
                // wb, checked by reference equality of the two workbook wrappers.
                if (!create)
                {
                    Range c = w.ActiveCell;
                    if (c != null)
                    {
                        Worksheet pw = c.Parent;
                        if (pw != null)
                        {
                            Workbook vwb = pw.Parent;
                            if (vwb != null)
                            {
                                if ((object)wb == (object)vwb) create = true;
                                if (Marshal.IsComObject(vwb)) Marshal.ReleaseComObject(vwb);
                            }
                            if (Marshal.IsComObject(pw)) Marshal.ReleaseComObject(pw);
                        }
                        if (Marshal.IsComObject(c)) Marshal.ReleaseComObject(c);
                    }
                }
                // The reference added by GetIUnknownForObject is kept only when the pointer
                // becomes a stored key. Otherwise it is released.
                if (create)
                {
                    sel = new WBSelection();
                    ws[k] = sel;
                }
                else Marshal.Release(k);
            }
            else Marshal.Release(k);
            return sel;
        }

        WBSelection WindowSelectionProvider.CurrentSelection(Workbook wb, Window w)
        {
            var r = TryCurrentSelection(wb, w, true);
            // Null comes back only when wb is null, and the fresh WBSelection is then not stored.
            return r == null ? new WBSelection() : r;
        }

        WBSelection WindowSelectionProvider.TryCurrentSelection(Workbook wb, Window w)
        {
            return TryCurrentSelection(wb, w, false);
        }
    }
}
