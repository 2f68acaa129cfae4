/*
 * Holds the add-in's user choices: option lists, the selected package, compound, phases,
 * properties and equilibrium conditions, output orientation, header and unit layout, and basis
 * flags. It also keeps most-recent-first histories of temperature, pressure and composition
 * formulas, capped at 20, which are flattened to and restored from newline-joined strings.
 * propOrientation drives getOrienter, whose Orienter maps logical row and column positions onto
 * sheet cells, swapping them for vertical output. SetOrientationFromSelection and CheckOrientation
 * set that choice from Excel's selection and reset out-of-range values.
 */
using CAPEOPENThermoAddin;
using CAPE_OPEN_Thermo;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using CAPE_OPEN_Thermo.Formatting;

/// <summary>
/// Holds the state of the package & options selected
/// in the workbook
/// </summary>
class WBSelection
{
    /// <summary>
    /// Each member names one stored setting. LOCALPERSISTCOUNT is last, so its value, 24, equals
    /// the number of settings before it. New entries must go before it, and inserting one mid-list
    /// renumbers every later entry.
    /// </summary>
    public enum LocalPersistDataRows
    {
        SelectedPackage,
        SelectedCompoundIndex,
        SelectedConstant,
        SelectedTDepProp,
        SelectedOrientation,
        InsertAsConstant,
        SelectedVectorHeaderType,
        SelectedUnitPlacementType,
        MassBasis,
        SelectedPhaseIndex,
        Selected1PhaseProp,
        Selected2PhaseProp,
        CompositionMassBasis,
        IncludePhaseInHeader,
        TemperatureHistory,
        PressureHistory,
        CompositionHistory,
        SelectedPhase1Index,    // Phase equilibrium phase index 1
        SelectedPhase2Index,    // Phase equilibrium phase index 2
        DerivativePhases,
        SelectedEquilibriumCond1,  // Phase equilibrium condition 1
        SelectedEquilibriumCond2,  // Phase equilibrium condition 2
        EquilibriumHeader, // Phase equilibrium header
        EquilibriumOptions, // Available phase equilibrium options

        LOCALPERSISTCOUNT
    }

    internal enum HeaderType
    {
        NoHeader,
        CompoundHeader,
        PropHeader,
        Both,
        Combined
    }
    internal enum UnitPlacementType
    {
        NoUnit,
        AfterValue,
        InHeader,
        AfterHeader
    }
    /// <summary>
    /// Option lists start as empty arrays rather than null, so they can be iterated before being
    /// filled.
    /// </summary>
    public string[] ppListItems = new string[0];
    public string[] compoundListItems = new string[0];
    public string[] constantListItems = new string[0];
    public string[] tDepPropListItems = new string[0];
    public string[] phaseListItems = new string[0];
    public string[] singlePhasePropListItems = new string[0];
    public string[] twoPhasePropListItems = new string[0];
    public string[] equilibriumConditionListItems = new string[0];

    public string selectedPackage;
    /// <summary>
    /// Selection indices start negative, outside any list.
    /// </summary>
    public int selectedCompoundIndex = -1;
    public int selectedPhaseIndex = -1;
    public int selectedPhase1Index = -1;
    public int selectedPhase2Index = -2;
    /// <summary>
    /// Default property and condition names, in effect until another choice is made.
    /// </summary>
    public string selectedConstant = "molecularWeight";
    public string selectedTDepProp = "vaporPressure";
    public string selected1PhaseProp = "density";
    public string selected2PhaseProp = "surfaceTension";
    public string selectedEquilibriumCond1 = "temperature";
    public string selectedEquilibriumCond2 = "pressure";
    public List<string> phaseEquilibriumOptions = new List<string>();

    public bool insertAsConstant;
    public PropertyOrientation propOrientation = PropertyOrientation.Orientation_Horizontal;
    public HeaderType headerType;
    public UnitPlacementType unitPlacementType;

    public TwoPhaseDerivatives derivativePhases;
    public bool massBasis;
    public bool compositionMassBasis;
    public bool includePhaseInHeader=true;
    public bool phaseEquilbriumHeader=true;

    /// <summary>
    /// Moves formula to the front of a most-recent-first list. An existing copy is removed first,
    /// so it is not stored twice. When the list reaches 21 entries, the oldest, at index 20, is
    /// dropped. Only one entry is removed per call, so a list loaded longer than 20 shrinks by at
    /// most one here.
    /// </summary>
    static private void insertFormula(List<string> list, string formula)
    {
        list.Remove(formula);
        list.Insert(0, formula);
        if (list.Count > 20)
        {
            list.RemoveAt(20);
        }
    }

    /// <summary>
    /// Formula histories, kept by insertFormula with the newest entry at index 0.
    /// </summary>
    public List<string> temperatureHistory=new List<string>();
    public List<string> pressureHistory = new List<string>();
    public List<string> compositionHistory = new List<string>();

    public void insertTemperatureFormula(string formula)
    {
        insertFormula(temperatureHistory, formula);
    }

    public void insertPressureFormula(string formula)
    {
        insertFormula(pressureHistory, formula);
    }

    public void insertCompositionFormula(string formula)
    {
        insertFormula(compositionHistory, formula);
    }


    /// <summary>
    /// Joins entries with '\n'. An entry that itself contains '\n' comes back from
    /// HistoryFromString as several entries.
    /// </summary>
    internal static string StringListFromString(List<string> history)
    {
        return string.Join("\n", history.ToArray());
    }

    /// <summary>
    /// Replaces the list contents. A null or empty string leaves the list empty, so a history
    /// holding one empty string does not survive a round trip.
    /// </summary>
    internal static void HistoryFromString(List<string> history, string s)
    {
        history.Clear();
        if (!string.IsNullOrEmpty(s))
        {
            foreach (string fm in s.Split('\n'))
            {
                history.Add(fm);
            }
        }
    }

    /// <summary>
    /// Pairs a HeaderType with its label; ToString returns the label.
    /// </summary>
    internal class HeaderTypeItem
    {
        internal HeaderType type;
        internal string name;

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// One entry for each HeaderType member, in the order the enum declares them.
    /// </summary>
    public static HeaderTypeItem[] headerTypeItems = new HeaderTypeItem[]
    {
        new HeaderTypeItem() { 
            type=HeaderType.NoHeader,
            name="No header"
        },
        new HeaderTypeItem() { 
            type=HeaderType.CompoundHeader,
            name="Compound header"
        },
        new HeaderTypeItem() { 
            type=HeaderType.PropHeader,
            name="Property header"
        },
        new HeaderTypeItem() { 
            type=HeaderType.Both,
            name="Both"
        },
        new HeaderTypeItem() { 
            type=HeaderType.Combined,
            name="Combined"
        },
    };

    /// <summary>
    /// Labels in the same order as UnitPlacementType, so each position matches the enum value with
    /// that number.
    /// </summary>
    public static string[] unitPlacementTypeNames = new string[]
    {
        "No unit",
        "After value",
        "Combined with header",
        "After header"
    };


    /// <summary>
    /// Identity mapping: logical rows and columns are sheet rows and columns. Row and Y both return
    /// row, and Col and X both return col.
    /// </summary>
    private class HorizontalOrienter : Orienter
    {
        private int nRow;
        private int nCol;

        private int row;
        private int col;

        internal HorizontalOrienter(int nRow, int nCol)
        {
            this.nRow = nRow;
            this.nCol = nCol;
        }

        public int Row
        {
            get
            {
                return row;
            }
        }

        public int Col
        {
            get
            {
                return col;
            }
        }

        public int Y
        {
            get
            {
                return row;
            }
        }

        public int X
        {
            get
            {
                return col;
            }
        }


        public int RowCount
        {
            get
            {
                return nRow;
            }
        }

        public int ColCount
        {
            get
            {
                return nCol;
            }
        }

        public void SetRowCol(int row, int col)
        {
            this.row = row;
            this.col = col;
        }

        /// <summary>
        /// The column comes first here, matching x before y.
        /// </summary>
        public void SetXY(int col, int row)
        {
            this.row = row;
            this.col = col;
        }
    }
    /// <summary>
    /// Transposed mapping for vertical output: counts and coordinates are swapped. For example, new
    /// VerticalOrienter(2, 5) reports RowCount 5 and ColCount 2, and SetRowCol(1, 3) gives Row 3
    /// and Col 1.
    /// </summary>
    private class VerticalOrienter : Orienter
    {
        private int nRow;
        private int nCol;

        private int row;
        private int col;

        internal VerticalOrienter(int nRow, int nCol)
        {
            // Swapped on purpose: the logical column count becomes the sheet row count.
            this.nRow = nCol;
            this.nCol = nRow;
        }


        public int Row
        {
            get
            {
                return row;
            }
        }

        public int Col
        {
            get
            {
                return col;
            }
        }

        public int Y
        {
            get
            {
                return row;
            }
        }

        public int X
        {
            get
            {
                return col;
            }
        }


        public int RowCount
        {
            get
            {
                return nRow;
            }
        }

        public int ColCount
        {
            get
            {
                return nCol;
            }
        }

        public void SetRowCol(int row, int col)
        {
            // The logical column index becomes the sheet row, and the logical row index becomes
            // the sheet column.
            this.row = col;
            this.col = row;
        }

        public void SetXY(int col, int row)
        {
            this.row = col;
            this.col = row;
        }
    }

    /// <summary>
    /// Get an orienter that returns cells to write data in the specified orientation
    /// </summary>
    /// <param name="nRow"></param>
    /// <param name="nCol"></param>
    /// <returns></returns>
    public Orienter getOrienter(int nRow, int nCol, bool transposed = false)
    {
        // Returns a new orienter on each call, sized nRow × nCol in logical terms.
        switch (propOrientation)
        {
            case PropertyOrientation.Orientation_Horizontal:
                return new HorizontalOrienter(nRow, nCol);
            case PropertyOrientation.Orientation_Vertical:
                return new VerticalOrienter(nRow, nCol);
            // Matrix output is written as is, or transposed when the caller asks for it.
            case PropertyOrientation.Orientation_Matrix:
                return transposed?
                    new VerticalOrienter(nRow, nCol)
                    :
                    new HorizontalOrienter(nRow, nCol);
            // Reached for any orientation value outside the three handled; CheckOrientation can
            // reset such values beforehand.
            default:
                throw new Exception("Invalid orientation");
        }
    }


    /// <summary>
    /// Returns the current selection as a Range, or null if reading or converting it throws. The
    /// Application wrapper is released here; the returned Range is the caller's to release.
    /// </summary>
    public static Range ActiveSelection(Workbook wb)
    {
        Range selection = null;
        Application app = null;
        try
        {
            app = wb.Application;
            selection = app.Selection;
        }
        catch (Exception)
        {
            selection = null;
        }

        if (app != null && System.Runtime.InteropServices.Marshal.IsComObject(app))
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(app);
        }
        return selection;
    }

    /// <summary>
    /// Set default orientation based on current selection:
    /// If the current selection is a single row or column, set that as orientation
    /// </summary>
    /// <param name="wb"></param>
    public void SetOrientationFromSelection(Workbook wb)
    {
        Range selection = null;
        Range row = null;
        Range col = null;
        try
        {
            selection = ActiveSelection(wb);
            if (selection != null)
            {
                row = selection.Rows;
                col = selection.Columns;
                // Only a single row spanning several columns, or a single column spanning several
                // rows, changes the setting. A single cell or a larger block leaves
                // propOrientation as it was.
                if (row.Count == 1 && col.Count > 1)
                {
                    propOrientation = PropertyOrientation.Orientation_Horizontal;
                }
                else if (row.Count > 1 && col.Count == 1)
                {
                    propOrientation = PropertyOrientation.Orientation_Vertical;
                }
            }

        }
        catch(Exception)
        {
        }

        // All three COM wrappers are released after the try, whether or not it succeeded.
        if (selection != null && System.Runtime.InteropServices.Marshal.IsComObject(selection))
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
        }
        if (row != null && System.Runtime.InteropServices.Marshal.IsComObject(row))
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(row);
        }
        if (col != null && System.Runtime.InteropServices.Marshal.IsComObject(col))
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(col);
        }
    }

    internal void CheckOrientation(bool allowMatrix=false)
    {
        // Compares by numeric enum value. Anything outside Horizontal..Vertical, or
        // Horizontal..Matrix when allowMatrix is set, is reset to Horizontal.
        if (propOrientation < PropertyOrientation.Orientation_Horizontal ||
            propOrientation > (allowMatrix? PropertyOrientation.Orientation_Matrix : PropertyOrientation.Orientation_Vertical))
        {
            propOrientation = PropertyOrientation.Orientation_Horizontal;            
        }
    }


    /// <summary>
    /// Always returns a new DefaultHeaderFormatter; asFormula is passed through unchanged.
    /// </summary>
    internal HeaderFormatter GetHeaderFormatter(bool asFormula=false)
    {
        return new DefaultHeaderFormatter(asFormula);
    }
}
