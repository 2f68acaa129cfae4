/*
 * Drives a dialog that builds a two-phase property call for the active Excel selection. It
 * previews the call's result in a grid and, on OK, writes the formula and any header and unit
 * cells into the sheet. The constructor copies choices from the shared WBSelection into the
 * controls while mute is set, then calls UpdateStatus once. Nearly every control event leads into
 * UpdateStatus. It works out which options are allowed and sizes the layout in an abstract X/Y
 * space. It then fills the preview, or with apply true writes cells through an Orienter that maps
 * X/Y to sheet rows and columns. The user's choices are written back into the WBSelection, and
 * formula history is added only after a successful insert.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using CAPEOPENThermoAddin;
using System.Data;

namespace CAPE_OPEN_Thermo.Dialogs
{
    partial class InsertTwoPhasePropDlg : CAPE_OPEN_Thermo.ExcelApplication.COMReleaserForm
    {
        /// <summary>
        /// Shared selection state passed in by the caller. It supplies the property, phase,
        /// compound and history lists. This dialog writes the user's choices back into it:
        /// orientation, header type, unit placement, composition basis, derivative phases and the
        /// phase-in-header flag.
        /// </summary>
        WBSelection sel;
        /// <summary>
        /// Workbook whose active selection anchors both the preview highlight and the insert. Its
        /// selection is fetched again through WBSelection.ActiveSelection on each pass that needs
        /// it.
        /// </summary>
        Workbook wb;
        /// <summary>
        /// Obtained from the add-in's Excel application in the constructor. It answers the property
        /// metadata query and computes the preview values. The metadata query is skipped when it is
        /// null.
        /// </summary>
        IExcelCAPEOPENImportVSTOServices services;
        /// <summary>
        /// Re-entry guard. While it is true, UpdateStatus returns at once and the handlers that
        /// store choices into sel skip the store. Controls can then be filled or reselected in code
        /// without starting a recomputation or being taken as user input.
        /// </summary>
        bool mute;

        /// <summary>
        /// Fills the controls from sel and the static WBSelection tables with mute set. The
        /// SelectedIndex and Checked assignments below therefore raise their events without effect.
        /// It ends by clearing mute and running UpdateStatus once for the first preview.
        /// </summary>
        public InsertTwoPhasePropDlg(Workbook wb, WBSelection sel)
        {
            mute = true;
            InitializeComponent();
            // Overrides the designer's AutoGenerateColumns = false, so the grid creates a column
            // for each column that UpdateStatus adds to exampleData.
            exampleGrid.AutoGenerateColumns = true;
            services = Services.GetServices(Globals.ThisAddIn.Application);
            this.sel = sel;
             this.wb = wb;
            foreach (string item in sel.twoPhasePropListItems)
            propertyList.Items.Add(item);
            propertyList.SelectedItem = sel.selected2PhaseProp;
            // Entry 0 of phaseListItems is skipped, so combo index k holds phase index k + 1. That
            // is why the stored phase indices are shifted down by one when they are applied below.
            for (int i = 1; i < sel.phaseListItems.Length; ++i)
            {
                phase1List.Items.Add(sel.phaseListItems[i]);
                phase2List.Items.Add(sel.phaseListItems[i]);
            }
            // Defaults: with no phase chosen, phase 1 gets index 1 and phase 2 gets 3 - 1 = 2. If
            // only phase 1 was chosen, as 2, phase 2 becomes 3 - 2 = 1, so the two start on
            // different phases.
            if (sel.selectedPhase1Index <= 0) // No explicit phase selected
                sel.selectedPhase1Index = 1;
            if (sel.selectedPhase2Index <= 0) // No explicit phase selected
                sel.selectedPhase2Index = 3 - sel.selectedPhase1Index;
            phase1List.SelectedIndex = sel.selectedPhase1Index - 1;
            phase2List.SelectedIndex = sel.selectedPhase2Index - 1;
            compBasisList.Items.Add("mole fraction");
            compBasisList.Items.Add("mass fraction");
            // Combo index 0 is mole fraction and index 1 is mass fraction. UpdateStatus reads the
            // same mapping back into sel.compositionMassBasis.
            compBasisList.SelectedIndex = sel.compositionMassBasis ? 1 : 0;

            // sel.propOrientation is read for the combo only after SetOrientationFromSelection(wb)
            // and CheckOrientation(true) have run on sel.
            sel.SetOrientationFromSelection(wb);

            orientationList.Items.Add("Horizontal");
            orientationList.Items.Add("Vertical");
            orientationList.Items.Add("Matrix");
            sel.CheckOrientation(true);
            // The combo index is the enum value minus one, with Horizontal at index 0;
            // UpdateStatus adds the one back when it stores the choice. All three entries are
            // present here, and UpdateStatus removes Matrix when omittedDropdowns is not 2.
            orientationList.SelectedIndex = (int)sel.propOrientation - 1;

            foreach (WBSelection.HeaderTypeItem item in WBSelection.headerTypeItems)
                headerList.Items.Add(item);
            // Valid here because the list holds every header type item in table order.
            // UpdateStatus later rebuilds the list as a subset and reselects by type rather than
            // by index.
            headerList.SelectedIndex = (int)sel.headerType;

            insertPhaseInHeader.Checked = sel.includePhaseInHeader;

            foreach (string item in WBSelection.unitPlacementTypeNames)
                unitPlacementList.Items.Add(item);
            // The list index is used directly as the UnitPlacementType value, both here and when
            // UpdateStatus reads it back.
            unitPlacementList.SelectedIndex = (int)sel.unitPlacementType;

            // Earlier formulas are offered as drop-down entries. Both composition boxes share one
            // composition history, which okBtn_Click extends with both entries after a successful
            // insert.
            foreach (string item in sel.temperatureHistory)
                temperatureFormula.Items.Add(item);
            foreach (string item in sel.pressureHistory)
                pressureFormula.Items.Add(item);
            foreach (string item in sel.compositionHistory)
            {
                composition1Formula.Items.Add(item);
                composition2Formula.Items.Add(item);
            }

            // Cleared before the first UpdateStatus, which would otherwise return without doing
            // anything.
            mute = false;
            UpdateStatus();
        }

        /// <summary>
        /// Recomputes every dependent control and the layout. It then previews the result in
        /// exampleGrid or, with apply true, writes it into the sheet. The steps run in a fixed
        /// order: property info, derivative and orientation options, header options, value counts,
        /// header and unit slots, input evaluation, then output. Layout uses an abstract space
        /// where X runs along the values and Y across them. previewData is indexed [x, y], so
        /// rowsInData is the X extent and colsInData the Y extent.
        /// </summary>
        void UpdateStatus(bool apply = false)
        {
            if (!mute)
            {
                // Set before any control is touched, because the Items.Clear and SelectedIndex
                // changes below raise events whose handlers call back into this method. The
                // finally block clears it again.
                mute = true;
                string uom = null;
                string baseUOM = null;
                string propName = null;
                EnumPropertyType propertyType = EnumPropertyType.PropType_TwoPhase;
                EnumDerivativeType derivativeType = EnumDerivativeType.Derivative_None;
                int dimensionality = 0;
                // omittedDropdowns counts the compound dimensions of the result, as the sizing
                // below uses it: 0 is a scalar, 1 is one value per compound, 2 is one value per
                // compound pair. These defaults stand when services is null or GetPropInfo throws.
                // With -1 the header list stays empty and a single value is sized.
                int omittedDropdowns = -1;
                bool propertyIsMoleComps;
                bool propertyHasDerivatives;
                string phase1Name;
                string phase2Name;
                if (services != null)
                {
                    try
                    {
                        // Failures are swallowed here so the dialog still opens and previews with
                        // the defaults above.
                        services.GetPropInfo((string)propertyList.SelectedItem, out uom, out baseUOM, out propertyType, out derivativeType, out dimensionality, out omittedDropdowns, out propertyIsMoleComps, out propertyHasDerivatives);
                    }
                    catch (Exception)
                    { }
                } //services

                // Recomputed from derivativeType rather than taken from the out value, so it is
                // defined even when GetPropInfo was skipped or threw. Only mole-number and
                // mole-fraction derivatives count.
                propertyHasDerivatives = derivativeType == EnumDerivativeType.Derivative_MoleNumber || derivativeType == EnumDerivativeType.Derivative_MolFraction;
                // Rebuilt on every pass. The three entries map to sel.derivativePhases by index: 0
                // both phases, 1 phase 1 only, 2 phase 2 only. Without derivatives a single
                // disabled N/A entry is shown; it is never stored, because the handler stores only
                // when the list has three items.
                derivativePhase.Items.Clear();
                if (propertyHasDerivatives)
                {
                    derivativePhase.Enabled = true;
                    derivativePhase.Items.Add("Both phases");
                    derivativePhase.Items.Add("Phase 1 only");
                    derivativePhase.Items.Add("Phase 2 only");
                    derivativePhase.SelectedIndex = (int)sel.derivativePhases;
                }
                else
                {
                    derivativePhase.Enabled = false;
                    derivativePhase.Items.Add("N/A");
                    derivativePhase.SelectedIndex = 0;
                }

                phase1Name = (string)phase1List.SelectedItem;
                phase2Name = (string)phase2List.SelectedItem;
                // The composition unit follows the basis: mass gives kg/kg and mole gives mol/mol.
                // The same string labels both composition rows and is appended to the composition
                // tooltips.
                sel.compositionMassBasis = (compBasisList.SelectedIndex == 1);
                string basisUOM = sel.compositionMassBasis ? "kg" : "mol";
                basisUOM += "/" + basisUOM;
                comp1Label.Text = "Phase 1 Composition, [" + basisUOM + "]";
                comp2Label.Text = "Phase 2 Composition, [" + basisUOM + "]";

                // Read before the Matrix entry may be removed below. If Matrix was stored and the
                // property is not two-dimensional, the orientation is reset to Horizontal both in
                // sel and in the combo.
                sel.propOrientation = (PropertyOrientation)(orientationList.SelectedIndex + 1);
                // Matrix and transposition are offered only when omittedDropdowns is 2. For any
                // other value, transposition is cleared as well as disabled, so it cannot reach
                // the formula.
                if (omittedDropdowns == 2) // both dimensions matter
                {
                    if (orientationList.Items.Count == 2)
                        orientationList.Items.Add("Matrix");
                    transposed.Enabled = true;
                }
                else
                {
                    if (orientationList.Items.Count == 3)
                    {
                        orientationList.Items.RemoveAt(2);
                        if (sel.propOrientation == PropertyOrientation.Orientation_Matrix)
                        {
                            sel.propOrientation = PropertyOrientation.Orientation_Horizontal;
                            orientationList.SelectedIndex = 0;
                        }
                    }
                    transposed.Enabled = false;
                    transposed.Checked = false;
                }

                // seltype is a local copy that may be remapped to a type the rebuilt list offers,
                // while sel.headerType keeps the stored choice. For example, Both is shown as
                // Combined in matrix layout and comes back when the orientation returns to
                // horizontal.
                bool matrixOrientation = sel.propOrientation == PropertyOrientation.Orientation_Matrix;
                WBSelection.HeaderType seltype = sel.headerType;
                headerList.Items.Clear();
                switch (omittedDropdowns)
                {
                    // Scalar result: with no compounds to label, only no header or a property
                    // header is offered. CompoundHeader falls back to NoHeader, and Both or
                    // Combined fall back to PropHeader.
                    case 0:
                        switch (seltype)
                        {
                            case WBSelection.HeaderType.CompoundHeader:
                                seltype = WBSelection.HeaderType.NoHeader;
                                break;
                            case WBSelection.HeaderType.Both:
                            case WBSelection.HeaderType.Combined:
                                seltype = WBSelection.HeaderType.PropHeader;
                                break;
                        }
                        headerList.Items.Add(WBSelection.headerTypeItems[(int)WBSelection.HeaderType.NoHeader]);
                        headerList.Items.Add(WBSelection.headerTypeItems[(int)WBSelection.HeaderType.PropHeader]);
                        break;
                    case 1:
                        foreach (WBSelection.HeaderTypeItem item in WBSelection.headerTypeItems)
                            headerList.Items.Add(item);
                        break;
                    // In matrix layout Both is not offered and maps to Combined. Outside a matrix
                    // every header type stays available.
                    case 2:
                        if (matrixOrientation)
                        {
                            if (seltype == WBSelection.HeaderType.Both)
                                seltype = WBSelection.HeaderType.Combined;
                            foreach (WBSelection.HeaderTypeItem item in WBSelection.headerTypeItems)
                            {
                                if (item.type != WBSelection.HeaderType.Both)
                                    headerList.Items.Add(item);
                            }
                        }
                        else
                        {
                            foreach (WBSelection.HeaderTypeItem item in WBSelection.headerTypeItems)
                                headerList.Items.Add(item);
                        }
                        break;
                }
                // Selects by type, not index, since the rebuilt list may be a subset. Setting
                // SelectedItem fires headerList's handler, which stores nothing while mute is set.
                foreach(WBSelection.HeaderTypeItem hitem in headerList.Items)
                {
                    if (hitem.type == seltype)
                    {
                        headerList.SelectedItem = hitem;
                        break;
                    }
                }

                // Entry 0 of compoundListItems is skipped, here and wherever compound labels are
                // read with index + 1.
                int nCompounds = sel.compoundListItems.Length - 1;
                bool crossProduct = false;
                int variationsInX;
                int variationsInY;
                // Number of values along X and Y. With 3 compounds: omittedDropdowns 1 gives 3 by
                // 1, and 2 in matrix layout gives 3 by 3. Otherwise 2 gives the 9 pairs in one
                // line with crossProduct set. Scalars and unknown properties give 1 by 1.
                switch (omittedDropdowns)
                {
                    default:
                        variationsInX = variationsInY = 1;
                        break;
                    case 1:
                        variationsInX = nCompounds;
                        variationsInY = 1;
                        break;
                    case 2:
                        if (matrixOrientation)
                        {
                            variationsInY = variationsInX = nCompounds;
                        }
                        else
                        {
                            variationsInX = nCompounds * nCompounds;
                            crossProduct = true;
                            variationsInY = 1;
                        }
                        break;
                }
                // With derivatives for both phases, the phases are stacked along X, phase 1 first.
                // The 9-pair line becomes 18 and a 3 by 3 matrix becomes 6 by 3.
                if (propertyHasDerivatives && derivativePhase.SelectedIndex == 0) // combine both phases into one matrix
                    variationsInX *= 2;
                int rowsInData = variationsInX;
                int colsInData = variationsInY;
                int unitPlacementOptions = WBSelection.unitPlacementTypeNames.Length;
                // The offsets give where the values start in X and Y once header slots are
                // reserved in front of them. rowsInData and colsInData grow by the same slots, so
                // the extents cover the headers too.
                int xOffset = 0; int yOffset = 0;
                bool headerInXDir = false; bool headerInYDir = false;
                // In matrix layout any header reserves one slot in both directions: compound
                // labels at y 0 over the X values, and at x 0 beside the Y values. For example, 3
                // by 3 with a header puts the values at x 1..3, y 1..3 in a 4 by 4 block.
                if (matrixOrientation)
                {
                    switch (seltype)
                    {
                        // Without a header, only the first two unit placement names are offered.
                        case WBSelection.HeaderType.NoHeader:
                            unitPlacementOptions = 2;
                            break;
                        case WBSelection.HeaderType.CompoundHeader:
                            ++yOffset; ++xOffset;
                            ++colsInData; ++rowsInData;
                            headerInYDir = true;
                            break;
                        case WBSelection.HeaderType.PropHeader:
                            ++yOffset; ++xOffset;
                            ++colsInData; ++rowsInData;
                            headerInXDir = true; headerInYDir = true;
                            break;
                        case WBSelection.HeaderType.Both:
                            ++yOffset; ++xOffset;
                            ++colsInData; ++rowsInData;
                            headerInXDir = true; headerInYDir = true;
                            break;
                        case WBSelection.HeaderType.Combined:
                            ++yOffset; ++xOffset;
                            ++colsInData; ++rowsInData;
                            headerInXDir = true; headerInYDir = true;
                            break;
                    }
                }
                else
                {
                    // Outside a matrix the compound header takes a Y slot, with labels at y 0
                    // along X, and the property header takes an X slot, with its label at x 0.
                    // Both takes one of each, and Combined takes only the Y slot, its labels
                    // carrying the property too. With 3 compounds and Both, the X extent is 4, the
                    // Y extent 2, and the values sit at x 1..3, y 1.
                    switch (seltype)
                    {
                        case WBSelection.HeaderType.NoHeader:
                            unitPlacementOptions = 2;
                            break;
                        case WBSelection.HeaderType.CompoundHeader:
                            ++yOffset;
                            ++colsInData;
                            headerInYDir = true;
                            break;
                        case WBSelection.HeaderType.PropHeader:
                            ++rowsInData; ++xOffset;
                            headerInXDir = true;
                            break;
                        case WBSelection.HeaderType.Both:
                            ++xOffset;
                            ++yOffset;
                            ++colsInData;
                            ++rowsInData;
                            headerInXDir = true;
                            headerInYDir = true;
                            break;
                        case WBSelection.HeaderType.Combined:
                            ++yOffset;
                            ++colsInData;
                            headerInXDir = true;
                            headerInYDir = true;
                            break;
                    }
                }
                // The check box is enabled only when a header runs along X. When it is disabled
                // the box is unchecked, but sel.includePhaseInHeader is left as it is, so the
                // stored choice returns when the box is enabled again.
                if (headerInXDir)
                {
                    insertPhaseInHeader.Enabled = true;
                    insertPhaseInHeader.Checked = sel.includePhaseInHeader;
                }
                else
                {
                    insertPhaseInHeader.Enabled = false;
                    insertPhaseInHeader.Checked = false;
                }

                int[] indices1 = null;
                int[] indices2 = null;
                // Compound index pairs for the cross-product labels, built only when a Y header
                // exists. Position pos = i1 * nCompounds + i2 stores i2 in indices1 and i1 in
                // indices2, so indices1 varies fastest. With 2 compounds the pairs are (0,0),
                // (1,0), (0,1), (1,1). Transposition swaps the two arrays, making indices2 vary
                // fastest.
                if (headerInYDir)
                {
                    if (crossProduct)
                    {
                        indices1 = new int[nCompounds * nCompounds];
                        indices2 = new int[nCompounds * nCompounds];
                        int pos = 0;
                        for (int i1 = 0; i1 < nCompounds; ++i1)
                        {
                            for (int i2 = 0; i2 < nCompounds; ++i2)
                            {
                                indices1[pos] = i2; indices2[pos] = i1;
                                ++pos;
                            }
                        }
                        if (transposed.Checked)
                        {
                            int[] t = indices1;
                            indices1 = indices2;
                            indices2 = t;
                        }
                    }
                }

                // A missing or empty unit leaves only the first placement option.
                if (string.IsNullOrEmpty(uom))
                    unitPlacementOptions = 1;
                // The current choice is stored first. If the option count changed, a stored value
                // beyond the new range becomes NoUnit, and the list is rebuilt and reselected.
                // When the count matches, the list is not touched.
                sel.unitPlacementType = (WBSelection.UnitPlacementType)unitPlacementList.SelectedIndex;
                if (unitPlacementList.Items.Count != unitPlacementOptions)
                {
                    if ((int)sel.unitPlacementType >= unitPlacementOptions)
                        sel.unitPlacementType = WBSelection.UnitPlacementType.NoUnit;
                    unitPlacementList.Items.Clear();
                    for (int i = 0; i < unitPlacementOptions; ++i)
                        unitPlacementList.Items.Add(WBSelection.unitPlacementTypeNames[i]);
                    unitPlacementList.SelectedIndex = (int)sel.unitPlacementType;
                }

                // 0 means the unit has no header slot. 1 means it goes with the property header,
                // in an extra X slot just before the values. 2 means it goes with the compound
                // header, in an extra Y slot at y 1.
                int unitAxisAfterHeader = 0;
                // AfterValue reserves one X slot after the last value. For AfterHeader, axis 1
                // takes an X slot in front of the values, and axis 2 takes a Y slot after the
                // compound labels. InHeader reserves nothing, since the unit is appended to the
                // label text instead. Example, non-matrix with 3 compounds, CompoundHeader and
                // AfterHeader: yOffset becomes 2, with names at y 0, units at y 1 and values at y
                // 2.
                switch (sel.unitPlacementType)
                {
                    case WBSelection.UnitPlacementType.AfterValue:
                        ++rowsInData;
                        break;
                    case WBSelection.UnitPlacementType.AfterHeader:
                    case WBSelection.UnitPlacementType.InHeader:
                        switch (seltype)
                        {
                            case WBSelection.HeaderType.CompoundHeader:
                            case WBSelection.HeaderType.Combined:
                                unitAxisAfterHeader = omittedDropdowns == 2 ? 1 : 2;
                                break;
                            case WBSelection.HeaderType.PropHeader:
                            case WBSelection.HeaderType.Both:
                                unitAxisAfterHeader = 1;
                                break;
                        }
                        if (sel.unitPlacementType == WBSelection.UnitPlacementType.AfterHeader)
                        {
                            if (unitAxisAfterHeader == 1)
                            {
                                ++rowsInData;
                                ++xOffset;
                            }
                            else if (unitAxisAfterHeader == 2)
                            {
                                ++colsInData;
                                ++yOffset;
                            }
                        }
                        break;
                }

                uomText.Text = uom;

                // Sized on the full extents, headers and unit slots included. The same orienter
                // maps X/Y positions to sheet offsets on apply, and grid cells back to X/Y in the
                // preview. Its RowCount and ColCount give the block that is selected in Excel.
                Orienter orienter = sel.getOrienter(colsInData, rowsInData, transposed.Checked);
                propName = (string)propertyList.SelectedItem;
                bool applyUnitInProperty = false;
                bool applyUnitInGeneralHeader = false;
                bool applyUnitInPropHeader = false;
                // Decides which label groups are written. applyUnitInGeneralHeader covers compound
                // labels, applyUnitInPropHeader covers property labels, and applyUnitInProperty
                // puts the property name into each compound label, which happens for Combined
                // outside a matrix.
                switch (seltype)
                {
                    case WBSelection.HeaderType.NoHeader:
                        unitPlacementOptions = 2;
                        break;
                    case WBSelection.HeaderType.CompoundHeader:
                        applyUnitInGeneralHeader = true;
                        break;
                    case WBSelection.HeaderType.PropHeader:
                        applyUnitInPropHeader = true;
                        break;
                    case WBSelection.HeaderType.Both:
                        applyUnitInPropHeader = true;
                        applyUnitInGeneralHeader = true;
                        break;
                    case WBSelection.HeaderType.Combined:
                        applyUnitInGeneralHeader = true;
                        applyUnitInProperty = !matrixOrientation;
                        break;
                }
                // Combined in matrix layout instead puts the property label alone in the corner
                // cell (0, 0).
                bool insideMatrixUnits = matrixOrientation && seltype == WBSelection.HeaderType.Combined;

                try
                {
                    double tval;
                    double pval;
                    double[] comp1;
                    double[] comp2;

                    // Each input is evaluated separately, so its tooltip shows either the value
                    // with its unit or the error. The error is rethrown with the input named. The
                    // outer catch then shows it in the preview or passes it on to okBtn_Click.
                    try
                    {
                        tval = ExcelFormatting.EvaluateDouble(temperatureFormula.Text);
                        toolTip.SetToolTip(temperatureFormula, ExcelFormatting.FormatDouble(tval) + " K");
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(temperatureFormula, ex.Message);
                        throw new Exception("Failed to evaluate temperature: " + ex.Message);
                    }
                    try
                    {
                        pval = ExcelFormatting.EvaluateDouble(pressureFormula.Text);
                        toolTip.SetToolTip(pressureFormula, ExcelFormatting.FormatDouble(pval) + " Pa");
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(pressureFormula, ex.Message);
                        throw new Exception("Failed to evaluate pressure: " + ex.Message);
                    }
                    try
                    {
                        // Composition arrays are evaluated with nCompounds as the expected element
                        // count.
                        comp1 = ExcelFormatting.EvaluateDoubleArray(composition1Formula.Text, nCompounds);
                        toolTip.SetToolTip(composition1Formula, ExcelFormatting.FormatDoubleArray(comp1) + " " + basisUOM);
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(composition1Formula, ex.Message);
                        throw new Exception("Failed to evaluate phase 1 composition: " + ex.Message);
                    }
                    try
                    {
                        comp2 = ExcelFormatting.EvaluateDoubleArray(composition2Formula.Text, nCompounds);
                        toolTip.SetToolTip(composition2Formula, ExcelFormatting.FormatDoubleArray(comp2) + " " + basisUOM);
                    }
                    catch (Exception ex)
                    {
                        toolTip.SetToolTip(composition2Formula, ex.Message);
                        throw new Exception("Failed to evaluate phase 2 composition: " + ex.Message);
                    }

                    if (apply)
                    {
                        // The top-left cell of the active selection anchors the whole block. Each
                        // Excel object obtained here is handed to mustRelease, and
                        // ReleaseCOMObjects runs in the finally block.
                        Range awr = WBSelection.ActiveSelection(wb);
                        if (awr == null) throw new Exception("Cannot determine active cell");
                        mustRelease(awr);
                        Worksheet ws = awr.Parent;
                        mustRelease(ws);
                        Range corner0 = awr.Cells[1, 1];
                        mustRelease(corner0);
                        int cornerRow0 = corner0.Row;
                        int cornerCol0 = corner0.Column;

                        // Argument order: package, property, both phase names, the four input
                        // boxes, then the basis keyword. The input boxes go in through addArg as
                        // typed, while names and keywords go through addStringArg.
                        FormulaFormatter ff = new FormulaFormatter("CapeOpenTwoPhaseProperty", true);
                        ff.addStringArg(sel.selectedPackage);
                        ff.addStringArg(propName);
                        ff.addStringArg(phase1Name);
                        ff.addStringArg(phase2Name);
                        ff.addArg(temperatureFormula.Text);
                        ff.addArg(pressureFormula.Text);
                        ff.addArg(composition1Formula.Text);
                        ff.addArg(composition2Formula.Text);
                        ff.addStringArg(sel.compositionMassBasis ? "mass" : "mole");
                        // The orientation keyword follows the basis. An orientation outside the
                        // three listed values leaves the argument empty.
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
                        // The derivative phase is passed only as 1 or 2; both phases and N/A leave
                        // the argument empty. The transposed flag is appended, as the last
                        // argument, only when checked.
                        if (propertyHasDerivatives && derivativePhase.SelectedIndex > 0)
                            ff.addArg(derivativePhase.SelectedIndex);
                        else
                            ff.addArg();
                        if (transposed.Checked)
                            ff.addArg("true");

                        // The value block starts at (xOffset, yOffset). One value is written as a
                        // plain formula; more are written as an array formula over the rectangle
                        // ending at (xOffset + variationsInX - 1, yOffset + variationsInY - 1).
                        // For example, a 3 by 3 matrix with a header spans (1,1) to (3,3).
                        orienter.SetXY(xOffset, yOffset);

                        if (variationsInX == 1 && variationsInY == 1)
                        {
                            awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                            mustRelease(awr);
                            awr.FormulaLocal = ff.ToString();
                        }
                        else
                        {
                            var firstCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                            mustRelease(firstCorner);
                            orienter.SetXY(xOffset + variationsInX - 1, yOffset + variationsInY - 1); // find the other corner
                            var otherCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                            mustRelease(otherCorner);
                            awr = ws.Range[firstCorner, otherCorner];
                            mustRelease(awr);
                            SetFormulaArrayLocal(awr, ff.ToString());
                        }

                        if (applyUnitInGeneralHeader)
                        {
                            bool uomInHeader = (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                                && unitAxisAfterHeader == 2;
                            // One CapeOpenCompounds array formula supplies the labels only when
                            // each label is a bare compound name: no unit, no property, no pair
                            // and no derivative phase. Otherwise every X position gets its own
                            // header formula. The array runs vertical when the orientation is
                            // vertical or the matrix is transposed.
                            if (!uomInHeader && !applyUnitInProperty && !crossProduct && !propertyHasDerivatives)
                            {
                                ff = new FormulaFormatter("CapeOpenCompounds", true);
                                ff.addStringArg(sel.selectedPackage);
                                ff.addStringArg(sel.propOrientation == PropertyOrientation.Orientation_Vertical
                                    || (matrixOrientation && transposed.Checked)
                                    ? "vertical" : "horizontal");
                                // Spans nCompounds positions along X at y 0, starting after any X
                                // slots.
                                orienter.SetXY(xOffset, 0);
                                var firstCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                mustRelease(firstCorner);
                                orienter.SetXY(xOffset + nCompounds - 1, 0); // find the other corner
                                var otherCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                mustRelease(otherCorner);
                                awr = ws.Range[firstCorner, otherCorner];
                                mustRelease(awr);
                                SetFormulaArrayLocal(awr, ff.ToString());
                            }
                            else
                            {
                                // ncomp is the pair count. Positions at or past it, or past
                                // nCompounds without pairs, belong to the stacked phase 2 block
                                // and reuse the phase 1 indices. Indices passed to
                                // CapeOpenCompounds are 1-based. Example with 2 compounds, pairs
                                // and both phases: position 5 reduces to 1, giving compound 2,
                                // derivative compound 1, and phase 2.
                                int ncomp = nCompounds * nCompounds;
                                for (int idata = 0; idata < variationsInX; ++idata)
                                {
                                    orienter.SetXY(xOffset + idata, 0);
                                    HeaderFormatter hdf = sel.GetHeaderFormatter(true);
                                    if (applyUnitInProperty)
                                    {
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                                        if(sel.includePhaseInHeader)
                                        {
                                            hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                            hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                        }
                                    }
                                    if(crossProduct)
                                    {
                                        int idata_reduced = (idata >= ncomp ? idata - ncomp : idata);
                                        HeaderFormatterElementFormula fmla = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                        fmla.addStringArg(sel.selectedPackage);
                                        fmla.addArg();
                                        fmla.addArg(indices1[idata_reduced] + 1);
                                        hdf.add(fmla);
                                        fmla = new HeaderFormatterElementFormula(HeaderFormatterElementType.DerivCompound, "CapeOpenCompounds");
                                        fmla.addStringArg(sel.selectedPackage);
                                        fmla.addArg();
                                        fmla.addArg(indices2[idata_reduced] + 1);
                                        if (propertyHasDerivatives)
                                            hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 || idata >= ncomp ? phase2Name : phase1Name));
                                        hdf.add(fmla);
                                    }
                                    else
                                    {
                                        HeaderFormatterElementFormula fmla = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                        fmla.addStringArg(sel.selectedPackage);
                                        fmla.addArg();
                                        fmla.addArg(1 + (idata >= nCompounds ? idata - nCompounds : idata));
                                        hdf.add(fmla);
                                        if (propertyHasDerivatives)
                                            hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 || idata >= nCompounds ? phase2Name : phase1Name));
                                    }
                                    if (uomInHeader)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                    awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(awr);
                                    awr.FormulaLocal = hdf.ToString();
                                }
                            }

                            // In a matrix the compounds also run down Y at x 0. With the unit
                            // inside these labels, each gets its own header formula. Otherwise one
                            // CapeOpenCompounds array formula fills them from yOffset, vertical
                            // unless transposed.
                            if (matrixOrientation)
                            {
                                uomInHeader = (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                                    && unitAxisAfterHeader == 1;
                                if (uomInHeader)
                                {
                                    for (int idata = 0; idata < nCompounds; ++idata)
                                    {
                                        orienter.SetXY(0, yOffset + idata);
                                        HeaderFormatter hdf = sel.GetHeaderFormatter(true);
                                        HeaderFormatterElementFormula fmla = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
                                        fmla.addStringArg(sel.selectedPackage);
                                        fmla.addArg();
                                        fmla.addArg(idata + 1);
                                        hdf.add(fmla);
                                        if (uomInHeader)
                                            hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                        awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                        mustRelease(awr);
                                        awr.FormulaLocal = hdf.ToString();
                                    }
                                }
                                else
                                {
                                    ff = new FormulaFormatter("CapeOpenCompounds", true);
                                    ff.addStringArg(sel.selectedPackage);
                                    ff.addStringArg(transposed.Checked ? "horizontal" : "vertical");
                                    orienter.SetXY(0, yOffset);
                                    var firstCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(firstCorner);
                                    orienter.SetXY(0, yOffset + nCompounds - 1);
                                    var otherCorner = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(otherCorner);
                                    awr = ws.Range[firstCorner, otherCorner];
                                    mustRelease(awr);
                                    SetFormulaArrayLocal(awr, ff.ToString());
                                }
                            }
                        }

                        if (applyUnitInPropHeader)
                        {
                            if (matrixOrientation)
                            {
                                // In matrix layout the property name must hold two parts split at
                                // '.'. The first part labels the Y side at x 0, and the second,
                                // with the derivative phase, labels the X side at y 0. A name with
                                // no '.' makes properties[1] throw, and the message reaches
                                // okBtn_Click.
                                string[] properties = propName.Split('.');
                                string property1 = properties[0];
                                string property2 = properties[1];
                                for (int iHeader = 0; iHeader < nCompounds; ++iHeader)
                                {
                                    HeaderFormatter hdf = sel.GetHeaderFormatter();
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property1));
                                    if(sel.includePhaseInHeader)
                                    {
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                    }
                                    if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader && unitAxisAfterHeader == 1)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[iHeader + 1]));
                                    orienter.SetXY(0, yOffset + iHeader);
                                    awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(awr);
                                    // These labels are plain text written as values, while the
                                    // compound-label branches above write formulas.
                                    awr.Value2 = hdf.ToString();
                                    hdf = sel.GetHeaderFormatter();
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property2));
                                    if (propertyHasDerivatives)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 ? phase2Name : phase1Name));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[iHeader + 1]));
                                    orienter.SetXY(xOffset + iHeader, 0);
                                    awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(awr);
                                    awr.Value2 = hdf.ToString();
                                    // With both phases stacked, the phase 2 copy of each X label
                                    // sits nCompounds further along X, over the second value
                                    // block.
                                    if (propertyHasDerivatives && derivativePhase.SelectedIndex == 0)
                                    {
                                        hdf = sel.GetHeaderFormatter();
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property2));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, phase2Name));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[iHeader + 1]));
                                        orienter.SetXY(xOffset + iHeader + nCompounds, 0);
                                        awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                        mustRelease(awr);
                                        awr.Value2 = hdf.ToString();
                                    }
                                }
                            }
                            else
                            {
                                // Outside a matrix there is a single property label, at x 0 on the
                                // value row yOffset.
                                HeaderFormatter hdf = sel.GetHeaderFormatter();
                                hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                                if (sel.includePhaseInHeader)
                                {
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                }
                                if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader && unitAxisAfterHeader == 1)
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                orienter.SetXY(0, yOffset);
                                awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                mustRelease(awr);
                                awr.Value2 = hdf.ToString();
                            }
                        }
                        // Unit cells go into the slots reserved while sizing: after the values for
                        // AfterValue, or just before the values in X or at y 1 for AfterHeader.
                        switch (sel.unitPlacementType)
                        {
                            case WBSelection.UnitPlacementType.AfterValue:
                                for (int j = 0; j < variationsInY; ++j)
                                {
                                    orienter.SetXY(xOffset + variationsInX, yOffset + j);
                                    awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                    mustRelease(awr);
                                    awr.Value2 = uom;
                                }
                                break;
                            case WBSelection.UnitPlacementType.AfterHeader:
                                switch (unitAxisAfterHeader)
                                {
                                    case 1:
                                        for (int j = 0; j < variationsInY; ++j)
                                        {
                                            orienter.SetXY(xOffset - 1, yOffset + j);
                                            awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                            mustRelease(awr);
                                            awr.Value2 = uom;
                                        }
                                        break;
                                    case 2:
                                        for (int i = 0; i < variationsInX; ++i)
                                        {
                                            orienter.SetXY(xOffset + i, 1);
                                            awr = ws.Cells[cornerRow0 + orienter.Row, cornerCol0 + orienter.Col];
                                            mustRelease(awr);
                                            awr.Value2 = uom;
                                        }
                                        break;
                                }
                                break;
                            case WBSelection.UnitPlacementType.NoUnit:
                                break;
                        }

                        // The corner cell is the anchor itself, the slot left free where both
                        // header lines meet.
                        if (insideMatrixUnits)
                        {
                            HeaderFormatter hdf2 = sel.GetHeaderFormatter();
                            hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                            if (sel.includePhaseInHeader)
                            {
                                hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                            }
                            awr = ws.Cells[cornerRow0, cornerCol0];
                            mustRelease(awr);
                            awr.Value2 = hdf2.ToString();
                        }

                        // Selects the whole block, headers and unit cells included, from the
                        // anchor to the orienter's last row and column.
                        Range byr = ws.Cells[cornerRow0 + orienter.RowCount - 1, cornerCol0 + orienter.ColCount - 1];
                        mustRelease(byr);
                        Range awrR = ws.Range[corner0, byr];
                        mustRelease(awrR);
                        awrR.Select();
                    }
                    else
                    {
                        // Indexed [x, y] over the full extents. Cells not filled below stay null
                        // and show as empty in the grid.
                        object[,] previewData = new object[rowsInData, colsInData];
                        // Expected result count: nCompounds raised to omittedDropdowns, doubled
                        // for both-phase derivatives. For example, 3 compounds with
                        // omittedDropdowns 2 give 9, or 18 with both phases; a scalar gives 1.
                        int nelements = 1;
                        for (int i = 0; i < omittedDropdowns; ++i)
                            nelements *= nCompounds;
                        if (propertyHasDerivatives && derivativePhase.SelectedIndex == 0)
                            nelements *= 2;

                        // Requested horizontally to get one flat list, since the layout is done
                        // here through previewData and the orienter. Transposition is passed only
                        // outside a matrix; for a matrix the orienter alone transposes the
                        // preview.
                        object tempRes = services.CapeOpenTwoPhaseProperty(sel.selectedPackage, propName, phase1Name, phase2Name, tval, pval, comp1, comp2,
                            sel.compositionMassBasis ? "mass" : "mole", PropertyOrientation.Orientation_Horizontal,
                            derivativePhase.SelectedIndex, transposed.Checked && !matrixOrientation, true);
                        // The service returns an error as a string and a single value as a bare
                        // double, which is wrapped into a one-element array. Anything else is cast
                        // to a double array, and its length must match nelements.
                        if (tempRes is string)
                            throw new Exception((string)tempRes);
                        double[] res = (double[])((tempRes is double) ? new double[1] { (double)tempRes } : tempRes);
                        if (res.Length != nelements)
                            throw new Exception("invalid data count");
                        // Values fill previewData[x, y], the same X, Y space the offsets refer to.
                        switch (omittedDropdowns)
                        {
                            // Vector results and the cross-product line go along X on the value
                            // row yOffset, in result order.
                            case 0:
                            case 1: // vector valued - need to distribute in one direction
                                for (int i = 0; i < variationsInX; ++i)
                                    previewData[xOffset + i, yOffset] = res[i];
                                break;
                            case 2:
                                if (crossProduct)
                                { // Nseries matOnly
                                    for (int i = 0; i < variationsInX; ++i)
                                        previewData[xOffset + i, yOffset] = res[i];
                                }
                                else
                                { // 1 series matOnly
                                    // result is in (x-blocks), but that's what we want
                                    int pos = 0;
                                    // Matrix results arrive row by row, with x outer and y inner.
                                    // With 2 compounds, res[0..3] land at relative (0,0), (0,1),
                                    // (1,0), (1,1). Both-phase derivatives follow as a second
                                    // block shifted nCompounds along X.
                                    for (int row = 0; row < nCompounds; ++row)
                                    {
                                        for (int col = 0; col < nCompounds; ++col)
                                            previewData[xOffset + row, yOffset + col] = res[pos++];
                                    }
                                    if (propertyHasDerivatives && derivativePhase.SelectedIndex == 0)
                                    {
                                        for (int row = 0; row < nCompounds; ++row)
                                        {
                                            for (int col = 0; col < nCompounds; ++col)
                                                previewData[xOffset + row + nCompounds, yOffset + col] = res[pos++];
                                        }
                                    }
                                }
                                break;
                        }

                        // Mirrors the apply branch, but writes label text from compoundListItems
                        // instead of formulas, one position at a time. indices1 and indices2 exist
                        // whenever crossProduct reaches here, because each header type that sets
                        // applyUnitInGeneralHeader also sets headerInYDir.
                        if (applyUnitInGeneralHeader)
                        {
                            bool uomInHeader = (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                                && unitAxisAfterHeader == 2;
                            int ncomp = nCompounds * nCompounds;
                            for (int i = 0; i < variationsInX; ++i)
                            {
                                HeaderFormatter hdf = sel.GetHeaderFormatter();
                                if (applyUnitInProperty)
                                {
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                                    if (sel.includePhaseInHeader)
                                    {
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                    }
                                }
                                if (crossProduct)
                                {
                                    int ii = (i >= ncomp ? i - ncomp : i); // in case de-dimensionalized
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[indices1[ii] + 1]));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivCompound, sel.compoundListItems[indices2[ii] + 1]));
                                    if (propertyHasDerivatives)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 || i >= ncomp ? phase2Name : phase1Name));
                                }
                                else
                                {
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[1 + (i >= nCompounds ? i - nCompounds : i)]));
                                    if (propertyHasDerivatives)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 || i >= nCompounds ? phase2Name : phase1Name));
                                }
                                if (uomInHeader)
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                previewData[xOffset + i, 0] = hdf.ToString();
                            }
                            // Y-side compound labels at x 0 for the matrix. The unit is appended
                            // only for InHeader on axis 1.
                            if (matrixOrientation)
                            {
                                uomInHeader = (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader)
                                    && unitAxisAfterHeader == 1;
                                for (int i = 0; i < nCompounds; ++i)
                                {
                                    HeaderFormatter hdf = sel.GetHeaderFormatter();
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[i + 1]));
                                    if (uomInHeader)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                    previewData[0, yOffset + i] = hdf.ToString();
                                }
                            }
                        }
                        if (applyUnitInPropHeader)
                        {
                            if (matrixOrientation)
                            {
                                string[] properties = propName.Split('.');
                                string property1 = properties[0];
                                string property2 = properties[1];
                                // The transposed preview swaps which property part labels which
                                // side.
                                if (transposed.Checked)
                                {
                                    string t = property1; property1 = property2; property2 = t;
                                    if (unitAxisAfterHeader != 0)
                                        unitAxisAfterHeader = 2 - unitAxisAfterHeader;
                                }
                                for (int i = 0; i < nCompounds; ++i)
                                {
                                    HeaderFormatter hdf = sel.GetHeaderFormatter();
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property1));
                                    if (sel.includePhaseInHeader)
                                    {
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                    }
                                    if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader && unitAxisAfterHeader == 1)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[i + 1]));
                                    previewData[0, yOffset + i] = hdf.ToString();
                                    hdf = sel.GetHeaderFormatter();
                                    // For axis 2 the unit goes in front of the second property
                                    // part in the X-side label.
                                    if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader && unitAxisAfterHeader == 2)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property2));
                                    if (propertyHasDerivatives)
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, derivativePhase.SelectedIndex == 2 ? phase2Name : phase1Name));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[i + 1]));
                                    previewData[xOffset + i, 0] = hdf.ToString();
                                    if (propertyHasDerivatives && derivativePhase.SelectedIndex == 0)
                                    {
                                        hdf = sel.GetHeaderFormatter();
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, property2));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.DerivPhase, phase2Name));
                                        hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, sel.compoundListItems[i + 1]));
                                        previewData[xOffset + i + nCompounds, 0] = hdf.ToString();
                                    }
                                }
                            }
                            else
                            {
                                // not matrix
                                HeaderFormatter hdf = sel.GetHeaderFormatter();
                                hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                                if (sel.includePhaseInHeader)
                                {
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                                }
                                if (sel.unitPlacementType == WBSelection.UnitPlacementType.InHeader && unitAxisAfterHeader == 1)
                                    hdf.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, uom));
                                // The single property label for the non-matrix layout, at x 0 on
                                // the value row.
                                previewData[0, yOffset] = hdf.ToString();
                            }
                        }

                        // Unit text fills the same slots that were reserved while sizing, matching
                        // what an insert writes.
                        switch (sel.unitPlacementType)
                        {
                            case WBSelection.UnitPlacementType.AfterValue:
                                for (int i = 0; i < variationsInY; ++i)
                                    previewData[xOffset + variationsInX, yOffset + i] = uom;
                                break;
                            case WBSelection.UnitPlacementType.AfterHeader:
                                switch (unitAxisAfterHeader)
                                {
                                    case 1:
                                        for (int i = 0; i < variationsInY; ++i)
                                            previewData[xOffset - 1, yOffset + i] = uom;
                                        break;
                                    case 2:
                                        for (int i = 0; i < variationsInX; ++i)
                                            previewData[xOffset + i, 1] = uom;
                                        break;
                                }
                                break;
                            case WBSelection.UnitPlacementType.NoUnit:
                                break;
                        }
                        if (insideMatrixUnits)
                        {
                            HeaderFormatter hdf2 = sel.GetHeaderFormatter();
                            hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, propName));
                            if (sel.includePhaseInHeader)
                            {
                                hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, phase1Name));
                                hdf2.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase2, phase2Name));
                            }
                            previewData[0, 0] = hdf2.ToString();
                        }

                        exampleGrid.SuspendLayout();
                        // The grid drops its columns here and binds anew below, so that it takes up the
                        // columns rebuilt in between.
                        exampleGrid.Columns.Clear();
                        exampleData.Rows.Clear();
                        exampleData.Columns.Clear();
                        // The grid takes the sheet shape, with one column per orienter column. For
                        // each cell, SetRowCol gives back the X/Y position to read from
                        // previewData. Doubles are shown with six significant digits; text and
                        // nulls pass through as they are.
                        for (int col = 0; col < orienter.ColCount; ++col)
                            exampleData.Columns.Add().ReadOnly = true;
                        for (int i = 0; i < orienter.RowCount; ++i)
                        {
                            object[] row = new object[orienter.ColCount];
                            for (int j = 0; j < orienter.ColCount; ++j)
                            {
                                orienter.SetRowCol(i, j);
                                object d = previewData[orienter.X,orienter.Y];
                                row[j] = (d is double) ? ((double)d).ToString("G6") : d;
                            }
                            exampleData.Rows.Add(row);
                        }
                        exampleGrid.BindingContext = new BindingContext();
                        exampleGrid.ResumeLayout();

                        //Reselect in excel
                        Range awr = WBSelection.ActiveSelection(wb);
                        // The preview also selects in Excel the block an insert would fill. The
                        // new selection keeps the same top-left cell, so later passes anchor at
                        // the same place. Without an active selection nothing is selected.
                        if (awr != null)
                        {
                            mustRelease(awr);
                            Worksheet ws = awr.Parent;
                            mustRelease(ws);
                            Range corner0 = awr.Cells[1, 1];
                            mustRelease(corner0);
                            int cornerRow0 = corner0.Row;
                            int cornerCol0 = corner0.Column;

                            Range byr = ws.Cells[cornerRow0 + orienter.RowCount - 1, cornerCol0 + orienter.ColCount - 1];
                            mustRelease(byr);
                            Range awrR = ws.Range[corner0, byr];
                            mustRelease(awrR);
                            awrR.Select();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On apply the error goes up to okBtn_Click, which reports it and keeps the
                    // dialog open. On preview, a single grid cell holding the message replaces the
                    // grid contents.
                    if (apply)
                        throw;
                    else
                    {
                        exampleGrid.SuspendLayout();
                        // The grid drops its columns here and binds anew below, so that it takes up the
                        // columns rebuilt in between.
                        exampleGrid.Columns.Clear();
                        exampleData.Rows.Clear();
                        exampleData.Columns.Clear();
                        exampleData.Columns.Add().ReadOnly = true;
                        exampleData.Rows.Add(new object[] { ex.Message });
                        exampleGrid.BindingContext = new BindingContext();
                        exampleGrid.ResumeLayout();
                    }
                }
                finally
                {
                    // Clearing mute here means an exception cannot leave the dialog muted.
                    // ReleaseCOMObjects runs on every exit from this pass, whether it succeeded or
                    // failed.
                    mute = false; // if accidentally left on
                    ReleaseCOMObjects();
                }
            }
        }

        private void propList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void orientationList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void basisList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        /// <summary>
        /// Stores the choice only when the user made it. During UpdateStatus the list is rebuilt
        /// and reselected with mute set, so a remapped type, such as Combined shown for Both, is
        /// not stored.
        /// </summary>
        private void headerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!mute)
                sel.headerType = ((WBSelection.HeaderTypeItem)headerList.SelectedItem).type;
            UpdateStatus();
        }

        private void unitPlacementList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void temperatureFormula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void pressureFormula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void composition1Formula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void composition2Formula_TextChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }
        private void phase1List_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void phase2List_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        /// <summary>
        /// PickRange starts from the current text, and its result replaces it. The explicit
        /// UpdateStatus call also covers an unchanged text, which raises no TextChanged.
        /// </summary>
        private void pickTemperatureRangeBtn_Click(object sender, EventArgs e)
        {
            temperatureFormula.Text = ExcelFormatting.PickRange(this, "temperature", temperatureFormula.Text);
            UpdateStatus();
        }

        private void pickPressureRangeBtn_Click(object sender, EventArgs e)
        {
            pressureFormula.Text = ExcelFormatting.PickRange(this, "pressure", pressureFormula.Text);
            UpdateStatus();
        }

        private void pickComposition1RangeBtn_Click(object sender, EventArgs e)
        {
            composition1Formula.Text = ExcelFormatting.PickRange(this, "phase 1 composition", composition1Formula.Text);
            UpdateStatus();
        }

        private void pickComposition2RangeBtn_Click(object sender, EventArgs e)
        {
            composition2Formula.Text = ExcelFormatting.PickRange(this, "phase 2 composition", composition2Formula.Text);
            UpdateStatus();
        }

        private void compBasisList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void transposed_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        private void derivativePhase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores only when the list has its three real entries, so the single N/A entry shown
            // for properties without derivatives never overwrites the stored phase choice.
            if(!mute && derivativePhase.Items.Count == 3)
                sel.derivativePhases = (TwoPhaseDerivatives)derivativePhase.SelectedIndex;
            UpdateStatus();
        }

        private void insertPhaseInHeader_CheckedChanged(object sender, EventArgs e)
        {
            // Stores only user changes. When UpdateStatus unchecks the disabled box with mute set,
            // the stored flag is left as it is.
            if(!mute)
                sel.includePhaseInHeader = insertPhaseInHeader.Checked;
            UpdateStatus();
        }

        /// <summary>
        /// Writes to the sheet first. Only if that succeeds do the four formulas join their
        /// histories and the property get stored; then the dialog closes. Any failure shows in a
        /// message box and leaves the dialog open with the histories unchanged.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateStatus(true);

                sel.insertTemperatureFormula(temperatureFormula.Text);
                sel.insertPressureFormula(pressureFormula.Text);
                sel.insertCompositionFormula(composition1Formula.Text);
                sel.insertCompositionFormula(composition2Formula.Text);
                sel.selected2PhaseProp = (string)propertyList.SelectedItem;

                Close();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// The designer sets this button's DialogResult to Cancel and makes it the form's
        /// CancelButton, so Escape acts the same. The histories and stored property are not
        /// updated, while choices already written to sel during previews stay.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
