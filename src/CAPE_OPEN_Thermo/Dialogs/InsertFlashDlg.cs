/*
 * Builds a phase-equilibrium (flash) call from the user's choices, previews its result in a grid
 * and, on OK, writes it into the workbook at the active cell. Every control event funnels into
 * UpdateStatus, which rebuilds the option list, sizes the output block, builds headers and units,
 * and then either calls the service directly to fill the preview grid or, when called from OK with
 * apply set, writes an array formula plus header, label and unit cells. The WBSelection object sel
 * holds the chosen conditions, histories and options, and keeps them after the dialog closes. The
 * mute flag stops the control changes that UpdateStatus makes itself from re-entering it, and the
 * two condition-changed flags make it refresh labels and history lists only when a condition was
 * switched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using CAPEOPENThermoAddin;

namespace CAPE_OPEN_Thermo.Dialogs
{
    internal partial class InsertFlashDlg : ExcelApplication.COMReleaserForm
    {
        /// <summary>
        /// What an output checklist entry controls. The six include values each map to one fixed
        /// output group, property marks a computed property such as enthalpy, and transpose swaps
        /// rows and columns of the matrix layout.
        /// </summary>
        private enum OuputCheckListItemMeaning
        {
            includeOverall,
            includePhases,
            includeTemperature,
            includePressure,
            includePhaseFraction,
            includeComposition,
            property,
            transpose
        }

        /// <summary>
        /// One entry of the output checklist. The flag is the option string passed to the
        /// equilibrium call. When negative is set, the flag is written while the box is unchecked,
        /// so a box that reads "Pressure" emits noPressure when the user clears it.
        /// </summary>
        private class OuputCheckListItem
        {
            internal OuputCheckListItem(string description, string flag, OuputCheckListItemMeaning meaning, bool negative = false)
            {
                this.meaning = meaning;
                this.description = description;
                this.flag = flag;
                this.negative = negative;
            }

            internal string description;
            /// <summary>
            /// Inverts the meaning of the check box. The constructor checks the box when the stored
            /// options contain the flag XOR this value, and UpdateStatus emits the flag when the
            /// box state differs from this value.
            /// </summary>
            internal bool negative;
            internal string flag;
            internal OuputCheckListItemMeaning meaning;

            /// <summary>
            /// The CheckedListBox shows this text. For property items it is also the name passed to
            /// GetPropInfo to look up units and rank.
            /// </summary>
            public override string ToString()
            {
                return description;
            }
        }

        /// <summary>
        /// A checklist entry for a computed property. It carries the rank and unit that GetPropInfo
        /// reports, so UpdateStatus can size columns and fill unit cells.
        /// </summary>
        private class FlashPropOuputCheckListItem : OuputCheckListItem
        {
            /// <summary>
            /// The first argument ends up as the displayed description and the second as the flag.
            /// So new FlashPropOuputCheckListItem("Volume","volume") shows Volume and emits the
            /// option volume.
            /// </summary>
            public FlashPropOuputCheckListItem(string flag, string description) : base(flag, description, OuputCheckListItemMeaning.property)
            {
            }

            /// <summary>
            /// Set by GetPropInfo through its out parameter in UpdateStatus. A rank of 1 means one
            /// value per compound, and any other rank means a single value.
            /// </summary>
            internal int rank = 0;
            /// <summary>
            /// Nothing in this class assigns it after construction, so every property item adds to
            /// numFlow and gets overall header and unit columns when Overall is included.
            /// </summary>
            internal bool appliesToOverallPhase = true;
            /// <summary>
            /// The unit for the current basis, refreshed on every update from GetPropInfo's mass or
            /// molar unit.
            /// </summary>
            internal string unit;
        }


        /// <summary>
        /// The order here is the column order of the checklist. Transpose must stay last:
        /// UpdateStatus adds and removes it by index Length - 1, treats that index as transpose,
        /// and the preview drops the last option from the list when transposing. That is correct
        /// only because transpose is the final flag added.
        /// </summary>
        private OuputCheckListItem[] outputItems = {  new OuputCheckListItem("Overall","overallResults",OuputCheckListItemMeaning.includeOverall),
                                                      new OuputCheckListItem("Phases","noPhaseResults",OuputCheckListItemMeaning.includePhases, true),
                                                      new OuputCheckListItem("Temperature","noTemperature",OuputCheckListItemMeaning.includeTemperature, true),
                                                      new OuputCheckListItem("Pressure","noPressure",OuputCheckListItemMeaning.includePressure, true),
                                                      new OuputCheckListItem("Phase fraction","noPhaseFraction",OuputCheckListItemMeaning.includePhaseFraction, true),
                                                      new OuputCheckListItem("Composition","noComposition",OuputCheckListItemMeaning.includeComposition, true),
                                                      new FlashPropOuputCheckListItem("Volume","volume"),
                                                      new FlashPropOuputCheckListItem("Enthalpy","enthalpy"),
                                                      new FlashPropOuputCheckListItem("Entropy","entropy"),
                                                      new FlashPropOuputCheckListItem("Fugacity","fugacity"),
                                                    new OuputCheckListItem("Transpose","transpose", OuputCheckListItemMeaning.transpose)
                                                  };

        /// <summary>
        /// Shared selection state. It holds the chosen package, condition names, histories,
        /// orientation, header and unit choices and the option list, and it keeps them after the
        /// dialog closes.
        /// </summary>
        private WBSelection sel;
        private Workbook wb;
        private CAPEOPENThermoAddin.IExcelCAPEOPENImportVSTOServices services;
        /// <summary>
        /// True while the dialog itself is changing controls. UpdateStatus and the ItemCheck
        /// handler return at once while it is set, which prevents recursion through the
        /// SelectedIndexChanged and TextChanged events.
        /// </summary>
        private bool mute;
        /// <summary>
        /// Set when the first condition is switched or falls back to a default. It makes the next
        /// UpdateStatus refresh that condition's label and its history list, then UpdateStatus
        /// clears it.
        /// </summary>
        private bool flashCond1Changed;
        private bool flashCond2Changed;

        /// <summary>
        /// The dialog is filled from sel before any update runs. Every combo box must be populated
        /// before its SelectedIndex is set, because setting an index beyond the items throws.
        /// </summary>
        public InsertFlashDlg(Workbook wb, WBSelection sel)
        {
            // Keeps the event handlers fired by InitializeComponent and by the list filling below
            // from running UpdateStatus on a half-built dialog.
            mute = true;
            InitializeComponent();

            // Overrides the designer setting so the grid builds its columns from exampleData,
            // whose columns UpdateStatus recreates on each preview.
            exampleGrid.AutoGenerateColumns = true;

            services = Services.GetServices(Globals.ThisAddIn.Application);

            this.sel = sel;
            this.wb = wb;

            // Both condition lists offer the same choices. UpdateStatus later needs at least two
            // entries so that it can pick two different defaults.
            foreach (string s in sel.equilibriumConditionListItems)
            {
                condition1List.Items.Add(s);
                condition2List.Items.Add(s);
            }

            foreach (string s in sel.compositionHistory)
            {
                compositionFormula.Items.Add(s);
            }

            basisList.Items.Add("mole fraction");
            basisList.Items.Add("mass fraction");
            // Index 1 is mass fraction and index 0 mole fraction. UpdateStatus reads the same
            // mapping back into compositionMassBasis.
            basisList.SelectedIndex = sel.compositionMassBasis ? 1 : 0;

            sel.SetOrientationFromSelection(wb);

            orientationList.Items.Add("Horizontal");
            orientationList.Items.Add("Vertical");
            orientationList.Items.Add("Matrix");
            sel.CheckOrientation(true);

            // The list indexes 0 to 2 map to orientation values 1 to 3. UpdateStatus adds 1 back
            // when it stores the choice.
            orientationList.SelectedIndex = (int)sel.propOrientation - 1;

            foreach (string name in WBSelection.unitPlacementTypeNames)
            {
                unitPlacementList.Items.Add(name);
            }

            // The solution type only matters when vapor fraction is a condition. UpdateStatus
            // enables this list in that case.
            solutionTypeList.Enabled = false;
            solutionTypeList.Items.Add("Unspecified");
            solutionTypeList.Items.Add("Normal");
            solutionTypeList.Items.Add("Retrograde");

            // Restores the solution type from the stored options. Normal takes precedence if both
            // strings are present.
            if (sel.phaseEquilibriumOptions.Contains("Normal"))
            {
                solutionTypeList.SelectedIndex = 1;
            }
            else if (sel.phaseEquilibriumOptions.Contains("Retrograde"))
            {
                solutionTypeList.SelectedIndex = 2;
            }
            else
            {
                solutionTypeList.SelectedIndex = 0;
            }

            headerList.Items.Add("No");
            headerList.Items.Add("Yes");
            headerList.SelectedIndex = sel.phaseEquilbriumHeader ? 1 : 0;

            // Valid only because the list holds every placement name at this point. UpdateStatus
            // may later shrink the list to two entries when headers are off.
            unitPlacementList.SelectedIndex = (int)sel.unitPlacementType;

            // A set of the stored option flags, so each checklist entry can test membership in
            // constant time.
            HashSet<string> set = new HashSet<string>();
            foreach (string flag in sel.phaseEquilibriumOptions)
            {
                set.Add(flag);
            }

            foreach (OuputCheckListItem item in outputItems)
            {
                // A box is checked when the flag is present XOR the item is negative. For example,
                // if noPressure is absent, Pressure starts checked; if overallResults is present,
                // Overall starts checked.
                includedItems.Items.Add(item, set.Contains(item.flag) ^ item.negative);
            }

            // Clearing mute before the first update lets it run. That update builds the preview
            // from the restored settings.
            mute = false;
            UpdateStatus(false);
        }

        /// <summary>
        /// Rebuilds everything from the current control state. It canonicalises the conditions,
        /// rebuilds sel.phaseEquilibriumOptions, counts output rows and columns, builds headers and
        /// units, and evaluates the inputs. With apply false it fills the preview grid and shows
        /// any error there. With apply true it writes to the sheet and rethrows errors to the
        /// caller.
        /// </summary>
        private void UpdateStatus(bool apply = false)
        {
            if (!mute)
            {
                // Mute stays set for the whole update, so the SelectedItem, SelectedIndex and
                // Items changes below do not recurse. The finally block always clears it.
                mute = true;
                bool seenCond1 = false;
                bool seenCond2 = false;

                // A case-insensitive match replaces the stored name with the list's own spelling.
                // This lets SelectedItem find it, since that lookup compares the exact item.
                foreach (string s in sel.equilibriumConditionListItems)
                {
                    if (String.Compare(s, sel.selectedEquilibriumCond1, true) == 0)
                    {
                        seenCond1 = true;
                        sel.selectedEquilibriumCond1 = s;
                    }

                    if (string.Compare(s, sel.selectedEquilibriumCond2, true) == 0)
                    {
                        seenCond2 = true;
                        sel.selectedEquilibriumCond2 = s;
                    }
                }

                // A stored name not in the list falls back to the first entry and marks the label
                // and history for refresh.
                if (!seenCond1)
                {
                    sel.selectedEquilibriumCond1 = sel.equilibriumConditionListItems[0];
                    flashCond1Changed = true;
                }

                // The default second condition avoids repeating the first. If cond1 is item 0,
                // cond2 becomes item 1; otherwise cond2 becomes item 0.
                if (!seenCond2)
                {
                    sel.selectedEquilibriumCond2 = (sel.selectedEquilibriumCond1 == sel.equilibriumConditionListItems[0]) ? 
                        sel.equilibriumConditionListItems[1] : 
                        sel.equilibriumConditionListItems[0];
                    flashCond2Changed = true;
                }

                condition1List.SelectedItem = sel.selectedEquilibriumCond1;
                condition2List.SelectedItem = sel.selectedEquilibriumCond2;

                // The option list is rebuilt from scratch on each update. The solution type comes
                // first, then checklist flags in list order, which leaves transpose, if present,
                // as the last entry.
                sel.phaseEquilibriumOptions.Clear();
                // Normal or Retrograde is only meaningful with a vapor fraction condition. Any
                // other pair of conditions disables the list and resets it to Unspecified, so no
                // solution type is emitted.
                if (String.Compare(sel.selectedEquilibriumCond1, "vaporfraction", true) == 0 ||
                    String.Compare(sel.selectedEquilibriumCond2, "vaporfraction", true) == 0)
                {
                    solutionTypeList.Enabled = true;

                    // Index 0 (Unspecified) adds nothing to the options.
                    switch (solutionTypeList.SelectedIndex)
                    {
                        case 1:
                            sel.phaseEquilibriumOptions.Add("Normal");
                            break;
                        case 2:
                            sel.phaseEquilibriumOptions.Add("Retrograde");
                            break;
                    }
                }
                else
                {
                    solutionTypeList.Enabled = false;
                    solutionTypeList.SelectedIndex = 0;
                }

                sel.compositionMassBasis = basisList.SelectedIndex == 1;

                // For example, the mole basis gives mol/mol and the mass basis gives kg/kg. This
                // is used for the composition label, phase-fraction units and composition units.
                string unitBasis = sel.compositionMassBasis ? "kg" : "mol";
                string twoBasis = unitBasis + "/" + unitBasis;

                compLabel.Text = "Composition, [" + twoBasis + "]";

                string molarUnit1, massUnit1;
                EnumPropertyType propType1;
                EnumDerivativeType derivativeType;
                int rank;
                bool appliesToOverallPhase1;
                bool diffOnNum1;

                // Only the two units and the property type are used for the condition. The type
                // decides which history fills the formula drop-down.
                services.GetPropInfo(sel.selectedEquilibriumCond1, out molarUnit1, out massUnit1, out propType1, out derivativeType, out rank, out rank, out appliesToOverallPhase1, out diffOnNum1);

                string unit1 = sel.compositionMassBasis ? massUnit1 : molarUnit1;

                // Labels are rewritten only after a condition change, so typing in a formula box
                // does not reset them.
                if (flashCond1Changed)
                {
                    cond1Label.Text = sel.selectedEquilibriumCond1 + (unit1.Length > 0 ? ", [" + unit1 + "]" : "");
                }

                string molarUnit2, massUnit2;
                EnumPropertyType propType2;
                bool appliesToOverallPhase2, diffOnNum2;
                services.GetPropInfo(sel.selectedEquilibriumCond2, out molarUnit2, out massUnit2, out propType2, out derivativeType, out rank, out rank, out appliesToOverallPhase2, out diffOnNum2);

                string unit2 = sel.compositionMassBasis ? massUnit2 : molarUnit2;

                if (flashCond2Changed)
                {
                    cond2Label.Text = sel.selectedEquilibriumCond2 + (unit2.Length > 0 ? ", [" + unit2 + "]" : "");
                }


                // The formula drop-down offers the temperature or pressure history matching the
                // condition's type. Other property types leave it empty. This runs only on a
                // condition change, so the user's typed text is not disturbed on other updates.
                if (flashCond1Changed)
                {
                    cond1Formula.Items.Clear();
                    switch (propType1)
                    {
                        case EnumPropertyType.PropType_Temperature:
                            foreach (string s in sel.temperatureHistory)
                            {
                                cond1Formula.Items.Add(s);
                            }
                            break;

                        case EnumPropertyType.PropType_Pressure:
                            foreach (string s in sel.pressureHistory)
                            {
                                cond1Formula.Items.Add(s);
                            }
                            break;
                    }

                    flashCond1Changed = false;
                }

                if (flashCond2Changed)
                {
                    cond2Formula.Items.Clear();
                    switch (propType2)
                    {
                        case EnumPropertyType.PropType_Temperature:
                            foreach (string s in sel.temperatureHistory)
                            {
                                cond2Formula.Items.Add(s);
                            }
                            break;

                        case EnumPropertyType.PropType_Pressure:
                            foreach (string s in sel.pressureHistory)
                            {
                                cond2Formula.Items.Add(s);
                            }
                            break;
                    }

                    flashCond2Changed = false;
                }

                // The reverse of the constructor's mapping: list index 2 (Matrix) becomes
                // orientation value 3.
                sel.propOrientation = (PropertyOrientation)(orientationList.SelectedIndex + 1);

                bool transpose = false;

                // Transpose is offered only in matrix layout. The last outputItems entry is
                // appended or removed so the checklist length tells which state it is in.
                bool isMatrix = sel.propOrientation == PropertyOrientation.Orientation_Matrix;
                if (isMatrix)
                {
                    if (includedItems.Items.Count < outputItems.Length)
                    {
                        includedItems.Items.Add(outputItems[outputItems.Length - 1], false);
                    }
                }
                else if (includedItems.Items.Count == outputItems.Length)
                {
                    includedItems.Items.RemoveAt(outputItems.Length - 1);
                }

                List<FlashPropOuputCheckListItem> propItems = new List<FlashPropOuputCheckListItem>();

                // These mirror the checklist's defaults. Overall is opt-in, while the other groups
                // are on unless their negative flag is emitted.
                bool includeOverall = false;
                bool includePhases = true;
                bool includeTemperature = true;
                bool includePressure = true;
                bool includePhaseFraction = true;
                bool includeComposition = true;

                for (int i = 0; i < includedItems.Items.Count; i++)
                {
                    OuputCheckListItem item = (OuputCheckListItem)(includedItems.Items[i]);

                    bool flag = includedItems.GetItemChecked(i);

                    // This skips entries whose state emits no flag: a checked negative item or an
                    // unchecked positive item.
                    if ((flag && item.negative) ||
                        (!flag && !item.negative))
                    {
                        continue;
                    }

                    // Index Length - 1 exists only in matrix mode, where that entry is transpose.
                    // The switch below sets the same value through the meaning as well.
                    if (i == outputItems.Length - 1)
                    {
                        transpose = true;
                    }


                    sel.phaseEquilibriumOptions.Add(item.flag);
                    switch (item.meaning)
                    {
                        case OuputCheckListItemMeaning.includeOverall:
                            includeOverall = true;
                            break;
                        case OuputCheckListItemMeaning.includePhases:
                            includePhases = false;
                            break;
                        case OuputCheckListItemMeaning.includeTemperature:
                            includeTemperature = false;
                            break;
                        case OuputCheckListItemMeaning.includePressure:
                            includePressure = false;
                            break;
                        case OuputCheckListItemMeaning.includePhaseFraction:
                            includePhaseFraction = false;
                            break;
                        case OuputCheckListItemMeaning.includeComposition:
                            includeComposition = false;
                            break;
                        // Property items are collected in checklist order. That order fixes the
                        // order of their columns, headers and units below.
                        case OuputCheckListItemMeaning.property:
                            FlashPropOuputCheckListItem propItem = (FlashPropOuputCheckListItem)item;
                            propItems.Add(propItem);
                            EnumPropertyType propType;
                            EnumDerivativeType derivType;
                            int propRank;
                            bool appliesToOverallPhase;
                            bool diffOnNum;
                            // Fills the item's rank through its field. The unit kept is the one
                            // for the current basis.
                            services.GetPropInfo(propItem.ToString(), out molarUnit1, out massUnit1, out propType, out derivType, out propRank, out propItem.rank, out appliesToOverallPhase, out diffOnNum);
                            propItem.unit = sel.compositionMassBasis ? massUnit1 : molarUnit1;
                            break;
                        case OuputCheckListItemMeaning.transpose:
                            transpose = true;
                            break;
                    }
                }

                try
                {
                    // Compound names are read from index 1 onward elsewhere in this method, so the
                    // count excludes entry 0.
                    int numCompounds = sel.compoundListItems.Length - 1;

                    sel.phaseEquilbriumHeader = headerList.SelectedIndex == 1;

                    int numCols = 0;
                    int numRows = 0;
                    int numDirect = 0;
                    const int flowDataStart = 0;
                    int numFlow = 0;

                    // numDirect counts the values per phase, and numFlow counts those for the
                    // overall phase. For example, Enthalpy (rank 0) plus Fugacity (rank 1) with 3
                    // compounds gives 1 + 3 = 4 for both.
                    foreach (FlashPropOuputCheckListItem item in propItems)
                    {
                        int n = (item.rank == 1) ? numCompounds : 1;
                        numDirect += n;
                        if (item.appliesToOverallPhase)
                        {
                            numFlow += n;
                        }
                    }

                    // In matrix layout each row is a phase (plus one for Overall) and each column
                    // a quantity. For example, Overall plus 2 phases (phaseListItems length 3), 3
                    // compounds, with T, P, fraction and composition, and no properties, gives 3
                    // rows and 1+1+1+3 = 6 columns.
                    if (isMatrix)
                    {
                        if (includeOverall)
                        {
                            numRows++;
                        }
                        if (includePhases)
                        {
                            numRows += sel.phaseListItems.Length - 1;
                        }
                        numCols = numDirect;
                        if (includeTemperature)
                        {
                            numCols++;
                        }
                        if (includePressure)
                        {
                            numCols++;
                        }
                        if (includePhaseFraction)
                        {
                            numCols++;
                        }
                        if (includeComposition)
                        {
                            numCols += numCompounds;
                        }
                    }
                    else
                    {
                        // Flat layout puts everything in one row. T and P come first, then overall
                        // property values, then one block per phase. For example, 2 phases, 3
                        // compounds, T, P, fraction and composition, and no properties, gives 2 +
                        // 2 × (1 + 3) = 10 columns.
                        numRows = 1;
                        numCols = flowDataStart;

                        if (includeTemperature)
                        {
                            numCols++;
                        }
                        if (includePressure)
                        {
                            numCols++;
                        }
                        if (includeOverall)
                        {
                            numCols += numFlow;
                        }

                        if (includePhases)
                        {
                            int extraCols = numDirect;
                            if (includePhaseFraction)
                            {
                                extraCols++;
                            }
                            if (includeComposition)
                            {
                                extraCols += numCompounds;
                            }
                            numCols += (sel.phaseListItems.Length - 1) * extraCols;
                        }
                    }

                    // Unchecking every group leaves nothing to compute. The error reaches the
                    // preview grid or, when applying, the OK handler's message box.
                    if (numCols * numRows == 0)
                    {
                        throw new Exception("No output");
                    }

                    // Offsets of the data block inside the whole output, and the total output
                    // size. The header and unit choices below grow them.
                    int dataRow = 0;
                    int dataColumn = 0;
                    int headerWidth = numCols;
                    int headerHeight = numRows;

                    int unitPlacementOptions;

                    // unitPlacementOptions is the number of unit placement choices offered. With
                    // headers all names in unitPlacementTypeNames are listed, and without them
                    // only the first two. A header takes one row, and in matrix layout also one
                    // column for the phase labels.
                    if (sel.phaseEquilbriumHeader)
                    {
                        unitPlacementOptions = WBSelection.unitPlacementTypeNames.Length;

                        dataRow++;
                        headerHeight++;

                        if (isMatrix)
                        {
                            dataColumn++;
                            headerWidth++;
                        }
                    }
                    else
                    {
                        unitPlacementOptions = 2;
                    }

                    // Read before the list may be rebuilt below, since that rebuild changes the
                    // selection.
                    sel.unitPlacementType = (WBSelection.UnitPlacementType)unitPlacementList.SelectedIndex;
                    // The list is rebuilt only when its length is wrong for the header setting. A
                    // choice beyond the shortened list falls back to NoUnit before it is
                    // reselected.
                    if (unitPlacementList.Items.Count != unitPlacementOptions)
                    {
                        // fix combo box

                        if ((int)sel.unitPlacementType >= unitPlacementOptions)
                        {
                            sel.unitPlacementType = WBSelection.UnitPlacementType.NoUnit;
                        }

                        unitPlacementList.Items.Clear();
                        for (int i = 0; i < unitPlacementOptions; i++)
                        {
                            unitPlacementList.Items.Add(WBSelection.unitPlacementTypeNames[i]);
                        }

                        unitPlacementList.SelectedIndex = (int)sel.unitPlacementType;
                    }

                    // AfterValue adds a unit row below the data. AfterHeader adds a row and pushes
                    // the data down one. InHeader needs no extra row because units join the header
                    // text.
                    switch (sel.unitPlacementType)
                    {
                        case WBSelection.UnitPlacementType.AfterValue:
                            headerHeight++;
                            break;
                        case WBSelection.UnitPlacementType.AfterHeader:
                            headerHeight++;
                            dataRow++;
                            break;
                        case WBSelection.UnitPlacementType.NoUnit:
                            break;
                    }

                    // Maps logical positions (column, row) in the output block to sheet offsets,
                    // and back, for the chosen orientation and transpose. It is sized to the full
                    // block including headers and units.
                    Orienter o = sel.getOrienter(headerHeight, headerWidth, transpose);

                    double[] compositionCoefIn;
                    try
                    {
                        // Evaluates the composition text to numCompounds values. The tooltip shows
                        // the evaluated result or the error, and a failure stops the update with a
                        // message naming the composition.
                        compositionCoefIn = ExcelFormatting.EvaluateDoubleArray(compositionFormula.Text, numCompounds);
                        toolTip.SetToolTip(compositionFormula, ExcelFormatting.FormatDoubleArray(compositionCoefIn) + " " + twoBasis);
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(compositionFormula, ex.Message);
                        throw new Exception("Failed to evaluate composition: " + ex.Message);
                    }

                    double cond1value;
                    try
                    {
                        // Each condition is evaluated the same way. Its tooltip shows the value
                        // with the condition's unit, or the error text.
                        cond1value = ExcelFormatting.EvaluateDouble(cond1Formula.Text);
                        toolTip.SetToolTip(cond1Formula, ExcelFormatting.FormatDouble(cond1value) + " " + unit1);
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(cond1Formula, ex.Message);
                        throw new Exception("Failed to evaluate " + sel.selectedEquilibriumCond1 + ": " + ex.Message);
                    }

                    double cond2value;
                    try
                    {
                        cond2value = ExcelFormatting.EvaluateDouble(cond2Formula.Text);
                        toolTip.SetToolTip(cond2Formula, ExcelFormatting.FormatDouble(cond2value) + " " + unit2);
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(cond2Formula, ex.Message);
                        throw new Exception("Failed to evaluate " + sel.selectedEquilibriumCond2 + ": " + ex.Message);
                    }

                    HeaderFormatter[] headers = null;
                    string[] units = null;
                    FormulaFormatter ff;

                    // The header and unit arrays have one entry per data column and must follow
                    // the column order counted above. In matrix layout that order is T, P, phase
                    // fraction, compositions, then each property (rank 1 giving one column per
                    // compound).
                    if (isMatrix)
                    {
                        if (sel.phaseEquilbriumHeader)
                        {
                            headers = new HeaderFormatter[numCols];

                            int hi = 0;

                            if (includeTemperature)
                            {
                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Temperature"));
                                headers[hi++] = h;
                            }
                            if (includePressure)
                            {
                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Pressure"));
                                headers[hi++] = h;
                            }
                            if (includePhaseFraction)
                            {
                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Phase fraction"));
                                headers[hi++] = h;
                            }
                            if (includeComposition)
                            {
                                for (int j = 0; j < numCompounds; j++)
                                {
                                    HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                    // When writing to the sheet, compound headers are formulas
                                    // that look up the compound name from the package by index.
                                    // The preview uses the literal names from compoundListItems.
                                    if (apply)
                                    {
                                        HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                        ffe.addStringArg(sel.selectedPackage);
                                        ffe.addArg();
                                        ffe.addArg(j + 1);
                                        h.add(ffe);
                                    }
                                    else
                                    {
                                        h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[j + 1]));
                                    }
                                    headers[hi++] = h;
                                }
                            }
                            foreach (FlashPropOuputCheckListItem propItem in propItems)
                            {
                                if (propItem.rank == 0)
                                {
                                    HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                    h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));

                                    headers[hi++] = h;
                                }
                                else
                                {
                                    for (int compIndex = 0; compIndex < numCompounds; compIndex++)
                                    {
                                        HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                        h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));
                                        if (apply)
                                        {
                                            HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                            ffe.addStringArg(sel.selectedPackage);
                                            ffe.addArg();
                                            ffe.addArg(compIndex + 1);
                                            h.add(ffe);
                                        }
                                        else
                                        {
                                            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[compIndex + 1]));
                                        }
                                        headers[hi++] = h;
                                    }
                                }
                            }
                        }

                        // The matrix units follow the same column order as the headers.
                        // Temperature is always K, pressure Pa, and fractions and compositions use
                        // the basis ratio.
                        if (sel.unitPlacementType != WBSelection.UnitPlacementType.NoUnit)
                        {
                            units = new string[numCols];

                            int ui = 0;

                            if (includeTemperature)
                            {
                                units[ui++] = "K";
                            }

                            if (includePressure)
                            {
                                units[ui++] = "Pa";
                            }

                            if (includePhaseFraction)
                            {
                                units[ui++] = twoBasis;
                            }

                            if (includeComposition)
                            {
                                for (int j = 0; j < numCompounds; j++)
                                {
                                    units[ui++] = twoBasis;
                                }
                            }

                            foreach (FlashPropOuputCheckListItem propItem in propItems)
                            {
                                int numEl = (propItem.rank == 0) ? 1 : numCompounds;
                                for (int compIndex = 0; compIndex < numEl; compIndex++)
                                {
                                    units[ui++] = propItem.unit;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The flat layout header order is T, P, overall properties (each tagged
                        // Overall), then for each phase its fraction, compositions and properties
                        // tagged with that phase.
                        if (sel.phaseEquilbriumHeader)
                        {
                            headers = new HeaderFormatter[numCols];
                            int hi = 0;

                            if (includeTemperature)
                            {
                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Temperature"));
                                headers[hi++] = h;
                            }

                            if (includePressure)
                            {
                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Pressure"));
                                headers[hi++] = h;
                            }
                            if (includeOverall)
                            {
                                foreach (FlashPropOuputCheckListItem propItem in propItems)
                                {
                                    if (propItem.appliesToOverallPhase)
                                    {
                                        if (propItem.rank == 0)
                                        {
                                            HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));
                                            headers[hi++] = h;
                                        }
                                        else
                                        {
                                            for (int compIndex = 0; compIndex < numCompounds; compIndex++)
                                            {
                                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));
                                                if (apply)
                                                {
                                                    HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                                    ffe.addStringArg(sel.selectedPackage);
                                                    ffe.addArg();
                                                    ffe.addArg(compIndex + 1);
                                                    h.add(ffe);
                                                }
                                                else
                                                {
                                                    h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[compIndex + 1]));
                                                }
                                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, "Overall"));
                                                headers[hi++] = h;
                                            }
                                        }
                                    }
                                }
                            }
                            if (includePhases)
                            {
                                for (int phaseIndex = 1; phaseIndex < sel.phaseListItems.Length; phaseIndex++)
                                {
                                    // One phase element is built per phase and shared by every
                                    // header of that phase. In the sheet it is a formula that
                                    // looks up the phase name by index, and in the preview it is
                                    // the literal name.
                                    HeaderFormatterElement phaseElement;
                                    if (apply)
                                    {
                                        HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Phase, "CapeOpenPhases");
                                        ffe.addStringArg(sel.selectedPackage);
                                        ffe.addArg();
                                        ffe.addArg(phaseIndex);
                                        phaseElement = ffe;
                                    }
                                    else
                                    {
                                        phaseElement = new HeaderFormatterElementString(HeaderFormatterElementType.Phase, sel.phaseListItems[phaseIndex]);
                                    }

                                    if (includePhaseFraction)
                                    {
                                        HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                        h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Phase fraction"));
                                        h.add(phaseElement);
                                        headers[hi++] = h;
                                    }
                                    if (includeComposition)
                                    {
                                        for (int compIndex = 0; compIndex < numCompounds; compIndex++)
                                        {
                                            HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                            if (apply)
                                            {
                                                HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                                ffe.addStringArg(sel.selectedPackage);
                                                ffe.addArg();
                                                ffe.addArg(compIndex + 1);
                                                h.add(ffe);
                                            }
                                            else
                                            {
                                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[compIndex + 1]));
                                            }
                                            h.add(phaseElement);
                                            headers[hi++] = h;
                                        }
                                    }
                                    foreach (FlashPropOuputCheckListItem propItem in propItems)
                                    {
                                        if (propItem.rank == 0)
                                        {
                                            HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));
                                            h.add(phaseElement);
                                            headers[hi++] = h;
                                        }
                                        else
                                        {
                                            for (int compIndex = 0; compIndex < numCompounds; compIndex++)
                                            {
                                                HeaderFormatter h = sel.GetHeaderFormatter(apply);
                                                h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propItem.description));
                                                h.add(phaseElement);
                                                if (apply)
                                                {
                                                    HeaderFormatterElementFormula ffe = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                                    ffe.addStringArg(sel.selectedPackage);
                                                    ffe.addArg();
                                                    ffe.addArg(compIndex + 1);
                                                    h.add(ffe);
                                                }
                                                else
                                                {
                                                    h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[compIndex + 1]));
                                                }
                                                headers[hi++] = h;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Units in flat layout mirror the header order above, including the
                        // per-phase repeat, so index i always names column i.
                        if (sel.unitPlacementType != WBSelection.UnitPlacementType.NoUnit)
                        {
                            units = new string[numCols];

                            int ui = 0;

                            if (includeTemperature)
                            {
                                units[ui++] = "K";
                            }
                            if (includePressure)
                            {
                                units[ui++] = "Pa";
                            }

                            if (includeOverall)
                            {
                                foreach (FlashPropOuputCheckListItem propItem in propItems)
                                {
                                    if (propItem.appliesToOverallPhase)
                                    {
                                        int numEl = (propItem.rank == 0) ? 1 : numCompounds;
                                        for (int compIndex = 0; compIndex < numEl; compIndex++)
                                        {
                                            units[ui++] = propItem.unit;
                                        }
                                    }
                                }
                            }
                            if (includePhases)
                            {
                                // Phase results
                                for (int phaseIndex = 1; phaseIndex < sel.phaseListItems.Length; phaseIndex++)
                                {
                                    if (includePhaseFraction)
                                    {
                                        units[ui++] = twoBasis;
                                    }
                                    if (includeComposition)
                                    {
                                        for (int compIndex = 0; compIndex < numCompounds; compIndex++)
                                        {

                                            units[ui++] = twoBasis;
                                        }
                                    }
                                    foreach (FlashPropOuputCheckListItem propItem in propItems)
                                    {
                                        int numEl = (propItem.rank == 0) ? 1 : numCompounds;
                                        for (int compIndex = 0; compIndex < numEl; compIndex++)
                                        {
                                            units[ui++] = propItem.unit;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The logical row for the unit strings, and 0 means no unit row. AfterValue
                    // puts them just below the data, for example row 1 + 3 = 4. AfterHeader puts
                    // them in row 1, directly under the header. Row 0 never holds units, so 0 can
                    // safely mean none.
                    int unitsWriteRow = 0;

                    switch (sel.unitPlacementType)
                    {
                        case WBSelection.UnitPlacementType.AfterValue:
                            unitsWriteRow = dataRow + numRows;
                            break;
                        case WBSelection.UnitPlacementType.AfterHeader:
                            unitsWriteRow = 1;
                            break;
                        case WBSelection.UnitPlacementType.NoUnit:
                            break;
                    }

                    // Writes to the sheet relative to the top-left cell of the active selection.
                    // Each Range and Worksheet obtained is passed to mustRelease, and
                    // ReleaseCOMObjects runs in the finally block.
                    if (apply)
                    {
                        Range activeCell = WBSelection.ActiveSelection(wb);
                        if (activeCell == null)
                        {
                            throw new Exception("Cannot determine active cell");
                        }
                        mustRelease(activeCell);

                        Worksheet sheet = (Worksheet)activeCell.Parent;
                        mustRelease(sheet);

                        // Only the first cell of a multi-cell selection anchors the output.
                        Range topLeftCell = activeCell.Cells[1, 1];
                        mustRelease(topLeftCell);

                        int topRow = topLeftCell.Row;
                        int leftColumn = topLeftCell.Column;

                        // The sheet formula keeps the user's composition and condition texts as
                        // typed, so cell references stay live. Unlike the preview call, the option
                        // list here includes the transpose flag. An empty argument takes the place
                        // of the options when none are set.
                        ff = new FormulaFormatter("CapeOpenPhaseEquilibrium", true);
                        ff.addStringArg(sel.selectedPackage);
                        ff.addArg(compositionFormula.Text);
                        ff.addStringArg(sel.selectedEquilibriumCond1);
                        ff.addArg(cond1Formula.Text);
                        ff.addStringArg(sel.selectedEquilibriumCond2);
                        ff.addArg(cond2Formula.Text);
                        ff.addStringArg(sel.compositionMassBasis ? "mass" : "mole");
                        if (sel.phaseEquilibriumOptions.Count == 0)
                        {
                            ff.addArg();
                        }
                        else
                        {
                            ff.addStringArg(String.Join(",", sel.phaseEquilibriumOptions.ToArray()));
                        }
                        ff.addArg();
                        // Each orientation is passed by name. Any other value leaves the argument
                        // empty.
                        switch (sel.propOrientation)
                        {
                            default:
                                ff.addArg();
                                break;

                            case PropertyOrientation.Orientation_Horizontal:
                                ff.addStringArg("horizontal");
                                break;

                            case PropertyOrientation.Orientation_Vertical:
                                ff.addStringArg("vertical");
                                break;

                            case PropertyOrientation.Orientation_Matrix:
                                ff.addStringArg("matrix");
                                break;
                        }

                        // Positions the data block after any header row and phase-label column. A
                        // single result goes into an ordinary formula, while larger blocks get one
                        // array formula spanning from the first to the last data cell.
                        o.SetXY(dataColumn, dataRow);
                        if (numCols == 1 && numRows == 1)
                        {
                            Range formulaCell = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                            mustRelease(formulaCell);
                            formulaCell.FormulaLocal = ff.ToString();
                        }
                        else
                        {
                            Range formulaFirst = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                            mustRelease(formulaFirst);

                            o.SetXY(dataColumn + numCols - 1, dataRow + numRows - 1);
                            Range formulaLast = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                            mustRelease(formulaLast);

                            Range formulaRegion = sheet.Range[formulaFirst, formulaLast];
                            mustRelease(formulaRegion);

                            SetFormulaArrayLocal(formulaRegion, ff.ToString());
                        }

                        if (sel.phaseEquilbriumHeader)
                        {
                            // With InHeader, each header cell gets its unit appended before it is
                            // written. Empty units add nothing.
                            if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                            {
                                for (int i = 0; i < numCols; i++)
                                {
                                    o.SetXY(dataColumn + i, 0);

                                    if (!String.IsNullOrEmpty(units[i]))
                                    {
                                        headers[i].add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, units[i]));
                                    }

                                    Range cell = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(cell);
                                    cell.FormulaLocal = headers[i].ToString();
                                }
                            }
                            else
                            {
                                for (int i = 0; i < numCols; i++)
                                {
                                    o.SetXY(dataColumn + i, 0);
                                    Range cell = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    cell.FormulaLocal = headers[i].ToString();
                                    mustRelease(cell);
                                }

                                // When headers are on and the matrix has composition columns,
                                // their header cells are overwritten by a single CapeOpenCompounds
                                // array formula. It starts after the T, P and fraction columns
                                // that are present.
                                if (isMatrix && includeComposition)
                                {
                                    int matrixStart = dataColumn;
                                    if (includeTemperature)
                                    {
                                        matrixStart++;
                                    }
                                    if (includePressure)
                                    {
                                        matrixStart++;
                                    }
                                    if (includePhaseFraction)
                                    {
                                        matrixStart++;
                                    }

                                    ff = new FormulaFormatter("CapeOpenCompounds", true);
                                    ff.addStringArg(sel.selectedPackage);
                                    // Transposing turns the header row into a column, so the
                                    // compound list runs vertically in that case. The phase list
                                    // below uses the opposite direction.
                                    ff.addStringArg(transpose ? "vertical" : "horizontal");
                                    o.SetXY(matrixStart, 0);
                                    Range first = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(first);

                                    o.SetXY(matrixStart + numCompounds - 1, 0);
                                    Range last = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(last);

                                    Range compoundNames = sheet.Range[first, last];
                                    mustRelease(compoundNames);

                                    SetFormulaArrayLocal(compoundNames, ff.ToString());
                                }
                            }

                            // Matrix rows are labelled in column 0. Overall is written as a plain
                            // value and takes the first data row, then the phase names follow via
                            // an array formula.
                            if (isMatrix)
                            {
                                int matrixStart = dataRow;
                                if (includeOverall)
                                {
                                    o.SetXY(0, dataRow);
                                    Range phaseLabel = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(phaseLabel);

                                    phaseLabel.set_Value(Type.Missing, "Overall");
                                    matrixStart++;
                                }
                                if (includePhases)
                                {
                                    ff = new FormulaFormatter("CapeOpenPhases", true);
                                    ff.addStringArg(sel.selectedPackage);
                                    ff.addStringArg(transpose ? "horizontal" : "vertical");

                                    o.SetXY(0, matrixStart);
                                    Range topLeft = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(topLeft);

                                    // The label range covers Length - 1 phases. For example, 2
                                    // phases starting at row 2 fill rows 2 and 3.
                                    o.SetXY(0, matrixStart + sel.phaseListItems.Length - 2);
                                    Range bottomRight = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(bottomRight);

                                    Range labelRegion = sheet.Range[topLeft, bottomRight];
                                    mustRelease(labelRegion);

                                    SetFormulaArrayLocal(labelRegion, ff.ToString());
                                }
                            }
                        }

                        // A row value of 0 means no unit row. Only non-empty units are written.
                        if (unitsWriteRow != 0)
                        {
                            for (int i = 0; i < numCols; i++)
                            {
                                if (!String.IsNullOrEmpty(units[i]))
                                {
                                    o.SetXY(dataColumn + i, unitsWriteRow);
                                    Range unitCell = sheet.Cells[topRow + o.Row, leftColumn + o.Col];
                                    mustRelease(unitCell);
                                    unitCell.FormulaLocal = units[i];
                                }
                            }
                        }
                    }
                    else
                    {
                        // The preview builds the whole output in a logical array indexed [column,
                        // row], sized to include header and unit space. The Orienter then reads it
                        // out in sheet order.
                        object[,] results = new object[headerWidth, headerHeight];

                        string formulaformat;
                        // Horizontal and vertical both request the flat result. The vertical
                        // layout comes from the Orienter, not from the service.
                        switch (sel.propOrientation)
                        {
                            default:
                            case PropertyOrientation.Orientation_Horizontal:
                            case PropertyOrientation.Orientation_Vertical:
                                formulaformat = "horizontal";
                                break;

                            case PropertyOrientation.Orientation_Matrix:
                                formulaformat = "matrix";
                                break;
                        }

                        string properties;
                        // The transpose flag is always the last option, because it is the last
                        // checklist item. It is dropped here so the direct call gets only result
                        // options.
                        if (transpose)
                        {
                            List<String> items = new List<string>();

                            for (int i = 0; i < sel.phaseEquilibriumOptions.Count - 1; i++)
                            {
                                items.Add(sel.phaseEquilibriumOptions[i]);
                            }
                            properties = String.Join(",", items.ToArray());
                        }
                        else
                        {
                            properties = String.Join(",", sel.phaseEquilibriumOptions.ToArray());
                        }

                        // Calls the equilibrium service with the evaluated numbers rather than
                        // formula text. An empty argument fills the slot that the sheet formula
                        // also leaves empty.
                        object r = services.CapeOpenPhaseEquilibrium(
                                        sel.selectedPackage,
                                        compositionCoefIn,
                                        sel.selectedEquilibriumCond1, cond1value,
                                        sel.selectedEquilibriumCond2, cond2value,
                                        sel.compositionMassBasis ? "mass" : "mole",
                                        properties,
                                        "", formulaformat);

                        // A string result carries an error message. Throwing it sends the message
                        // to the preview grid.
                        if (r is string)
                        {
                            throw new Exception((string)r);
                        }

                        // The matrix result is indexed from 1 and [row, column]. For example,
                        // io[1, 1] lands at results[dataColumn, dataRow].
                        if (isMatrix)
                        {
                            object[,] io = (object[,])r;

                            for (int i = 0; i < numCols; i++)
                            {
                                for (int j = 0; j < numRows; j++)
                                {
                                    results[dataColumn + i, dataRow + j] = io[j + 1, i + 1];
                                }
                            }
                        }
                        else
                        {
                            // The flat result is a zero-based vector read left to right into the
                            // data row.
                            object[] io = (object[])r;

                            int n = 0;

                            for (int i = 0; i < numCols; i++)
                            {
                                results[dataColumn + i, dataRow] = io[n++];
                            }
                        }

                        if (sel.phaseEquilbriumHeader)
                        {
                            if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                            {
                                for (int i = 0; i < numCols; i++)
                                {
                                    if (!String.IsNullOrEmpty(units[i]))
                                    {
                                        headers[i].add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, units[i]));
                                    }
                                    results[dataColumn + i, 0] = headers[i].ToString();
                                }
                            }
                            else
                            {
                                for (int i = 0; i < numCols; i++)
                                {
                                    results[dataColumn + i, 0] = headers[i].ToString();
                                }
                            }

                            if (isMatrix)
                            {
                                // Phase labels start one above the first data row. With Overall,
                                // "Overall" takes dataRow and the phases follow; for example, with
                                // dataRow 1 the phases land in rows 2 and 3, and without Overall
                                // in rows 1 and 2.
                                int columnLabelsIndex = dataRow - 1;

                                if (includeOverall)
                                {
                                    results[0, dataRow] = "Overall";
                                    columnLabelsIndex++;
                                }
                                if (includePhases)
                                {
                                    // column labels
                                    for (int i = 1; i < sel.phaseListItems.Length; i++)
                                    {
                                        results[0, columnLabelsIndex + i] = sel.phaseListItems[i];
                                    }
                                }
                            }
                        }

                        if (unitsWriteRow != 0)
                        {
                            for (int i = 0; i < numCols; i++)
                            {
                                if (!String.IsNullOrEmpty(units[i]))
                                {
                                    results[dataColumn + i, unitsWriteRow] = units[i];
                                }
                            }
                        }

                        // Write array

                        exampleGrid.SuspendLayout();
                        // The grid drops its columns here and binds anew below, so that it takes up the
                        // columns rebuilt in between.
                        exampleGrid.Columns.Clear();

                        // The table is rebuilt with one read-only column per sheet column of the
                        // oriented output.
                        exampleData.Rows.Clear();
                        exampleData.Columns.Clear();

                        for (int i = 0; i < o.ColCount; i++)
                        {
                            DataColumn exampleDataCol = exampleData.Columns.Add();
                            exampleDataCol.ReadOnly = true;
                        }

                        // Make example more sensible
                        for (int row = 0; row < o.RowCount; row++)
                        {
                            object[] exampleDataVals = new object[o.ColCount];
                            for (int col = 0; col < o.ColCount; col++)
                            {
                                o.SetRowCol(row, col);
                                object v = results[o.X, o.Y];
                                // Doubles are shown to six significant digits, so 0.123456789
                                // appears as 0.123457. Other values, such as header strings, pass
                                // through as they are.
                                exampleDataVals[col] = v is double ? ((double)v).ToString("G6") : v;
                            }
                            exampleData.Rows.Add(exampleDataVals);
                        }

                        exampleGrid.BindingContext = new BindingContext();
                        exampleGrid.ResumeLayout();

                        // Selects the sheet range the output would cover, anchored at the top-left
                        // of the current selection and sized by the Orienter's row and column
                        // counts.
                        Range selRange = WBSelection.ActiveSelection(wb);
                        if (selRange != null)
                        {
                            Worksheet ws = (Worksheet)selRange.Parent;
                            mustRelease(ws);
                            Range tli = selRange.Cells[1, 1];
                            mustRelease(tli);

                            Range bri = ws.Cells[tli.Row + o.RowCount - 1, tli.Column + o.ColCount - 1];
                            mustRelease(bri);
                            Range tr = ws.Range[tli, bri];
                            mustRelease(tr);
                            tr.Select();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // When applying, the error goes to the OK handler. In preview it becomes the
                    // grid's only cell.
                    if (apply)
                    {
                        throw;
                    }
                    exampleGrid.SuspendLayout();
                    // The grid drops its columns here and binds anew below, so that it takes up the
                    // columns rebuilt in between.
                    exampleGrid.Columns.Clear();

                    exampleData.Rows.Clear();
                    exampleData.Columns.Clear();

                    DataColumn exampleDataCol = exampleData.Columns.Add();
                    exampleDataCol.ReadOnly = true;

                    exampleData.Rows.Add(new object[] { ex.Message });

                    exampleGrid.BindingContext = new BindingContext();
                    exampleGrid.ResumeLayout();
                }
                finally
                {
                    // Runs on every path, so later events can update again and the COM references
                    // gathered in this pass are released.
                    mute = false;
                    ReleaseCOMObjects();
                }
            }
        }

        /// <summary>
        /// Each input change simply recomputes the preview.
        /// </summary>
        private void orientationList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void basisList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void headerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void unitPlacementList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void cond1Formula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void cond2Formula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void compositionFormula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        /// <summary>
        /// Lets the user pick a sheet range for the condition value. The picked address replaces
        /// the text, and the preview is refreshed.
        /// </summary>
        private void pickCond1RangeBtn_Click(object sender, EventArgs e)
        {
            cond1Formula.Text = ExcelFormatting.PickRange(this, sel.selectedEquilibriumCond1, cond1Formula.Text);
            UpdateStatus();
        }

        private void pickCond2RangeBtn_Click(object sender, EventArgs e)
        {
            cond2Formula.Text = ExcelFormatting.PickRange(this, sel.selectedEquilibriumCond2, cond2Formula.Text);
            UpdateStatus();
        }

        private void pickCompositionRangeBtn_Click(object sender, EventArgs e)
        {
            compositionFormula.Text = ExcelFormatting.PickRange(this, "composition", compositionFormula.Text);
            UpdateStatus();
        }

        /// <summary>
        /// Stores the new name and marks the first condition as changed, so UpdateStatus refreshes
        /// its label, unit and history list.
        /// </summary>
        private void condition1List_SelectedIndexChanged(object sender, EventArgs e)
        {
            sel.selectedEquilibriumCond1 = condition1List.Text;
            flashCond1Changed = true;
            UpdateStatus();
        }

        private void condition2List_SelectedIndexChanged(object sender, EventArgs e)
        {
            sel.selectedEquilibriumCond2 = condition2List.Text;
            flashCond2Changed = true;
            UpdateStatus();
        }

        private void solutionTypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        /// <summary>
        /// The no-argument wrapper that the deferred call in the ItemCheck handler needs.
        /// </summary>
        private void invokUpdateStatus()
        {
            UpdateStatus();
        }

        private void includedItems_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            /// Treat as if check state changed
            if (!mute)
            {
                // ItemCheck fires before the checked state changes. Deferring the update with
                // BeginInvoke lets UpdateStatus read the new state.
                BeginInvoke((MethodInvoker)invokUpdateStatus, null);
            }
        }

        /// <summary>
        /// Runs the update in write mode. On success it records the inputs in the histories and
        /// closes. Any failure, including one from the write, shows a message box and leaves the
        /// dialog open.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateStatus(true);
                // Histories are only recorded after the formula was written, and only temperature
                // and pressure conditions have a history to record into.
                sel.insertCompositionFormula(compositionFormula.Text);
                if (String.Compare(sel.selectedEquilibriumCond1, "temperature", true) == 0)
                {
                    sel.insertTemperatureFormula(cond1Formula.Text);
                }
                else if (String.Compare(sel.selectedEquilibriumCond1, "pressure", true) == 0)
                {
                    sel.insertPressureFormula(cond1Formula.Text);
                }
                if (String.Compare(sel.selectedEquilibriumCond2, "temperature", true) == 0)
                {
                    sel.insertTemperatureFormula(cond2Formula.Text);
                }
                else if (String.Compare(sel.selectedEquilibriumCond2, "pressure", true) == 0)
                {
                    sel.insertPressureFormula(cond2Formula.Text);
                }
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Closes without writing. Any options already stored in sel by earlier updates stay there.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

    }
}
