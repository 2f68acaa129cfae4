/*
 * Drives the add-in end to end through its ribbon and dialogs in an Excel created by Host: choose
 * a package, open an insert dialog, type inputs, read the preview grid, press OK, then check what
 * was written to the sheet. Host.LoadAddIn registers the package and starts the add-in, and
 * Host.ChoosePackage fills the active window's WBSelection, which the dialogs read.
 * Host.WithDialog runs the dialog code from a timer while the ribbon call is running, and rethrows
 * the first exception raised there. Sheet inputs are placed with Host.Set before the dialog opens,
 * because the preview shows their values.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CAPE_OPEN_Thermo;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PropertyPackages;
using Xunit;

namespace Tests
{
    public class JobTests
    {
        /// <summary>
        /// The package's name, matched against the ribbon labels and embedded in every expected
        /// formula.
        /// </summary>
        const string Package = RegularSolutionPackage.Name;

        [Fact]
        public void ChoosingAPackageInTheRibbonFillsTheWindowsSelection()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            // Callbacks are looked up by the names given in the ribbon XML, so this fails if the
            // XML and the Ribbon methods drift apart.
            XNamespace ns = "http://schemas.microsoft.com/office/2009/07/customui";
            XElement dropDown = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Descendants(ns + "dropDown").Single();
            var control = new RibbonControl((string)dropDown.Attribute("id"), wb.Application.ActiveWindow);
            // Invokes the named callback by reflection with the control as first argument,
            // followed by the remaining arguments.
            object Call(string callback, params object[] rest) =>
                typeof(Ribbon).GetMethod((string)dropDown.Attribute(callback)).Invoke(ribbon, new object[] { control }.Concat(rest).ToArray());

            int count = (int)Call("getItemCount");
            var labels = Enumerable.Range(0, count).Select(i => (string)Call("getItemLabel", i)).ToList();
            Assert.Contains(Package, labels);
            // -1 means no package has been chosen yet for this window.
            Assert.Equal(-1, (int)Call("getSelectedItemIndex"));

            // Choosing a package fills the window's selection with that package's compounds,
            // phases, conditions and properties.
            Call("onAction", "item", labels.IndexOf(Package));
            Assert.Equal(labels.IndexOf(Package), (int)Call("getSelectedItemIndex"));
            WBSelection sel = Globals.ThisAddIn.selectionProvider.CurrentSelection(wb, wb.Application.ActiveWindow);
            Assert.Equal(Package, sel.selectedPackage);
            Assert.Equal(labels, sel.ppListItems);
            // The compound and phase lists are compared from their second entry on.
            Assert.Equal(new[] { "n-Hexane", "Benzene", "Toluene" }, sel.compoundListItems.Skip(1));
            Assert.Equal(new[] { "Vapor", "Liquid" }, sel.phaseListItems.Skip(1));
            Assert.Equal(new[] { "temperature", "pressure", "vaporFraction" }, sel.equilibriumConditionListItems);
            Assert.Contains("kvalue.Dmolfraction", sel.twoPhasePropListItems);
        }

        [Fact]
        public void InsertPhaseEquilibriumPreviewsAndWritesTheBlockWithHeadersAndUnits()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            // Temperature 360 K in A1, pressure 101325 Pa in A2, and a composition in A3:A5 that
            // adds to 1.
            Host.Set(wb, "A1=360", "A2=101325", "A3=0.3", "A4=0.3", "A5=0.4");
            // The active cell, C1, becomes the top-left corner of the written block.
            Host.Cell(wb, "C1").Select();
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            string[][] preview = null;
            Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(control), dialog =>
            {
                TypeFlashInputs(dialog);
                // Unit placement 1 gives units a row of their own, hence the third preview row and
                // the units in C3 and N3.
                Find<ComboBox>(dialog, "unitPlacementList").SelectedIndex = 1;
                // Item 6 adds the volume output; it appears as the 12th column and as "volume" in
                // the formula.
                Find<CheckedListBox>(dialog, "includedItems").SetItemChecked(6, true);
                preview = Host.Preview(dialog);
                // The three condition choices are the package's temperature, pressure and
                // vaporFraction.
                Assert.Equal(3, Find<ComboBox>(dialog, "condition1List").Items.Count);
                Find<Button>(dialog, "okBtn").PerformClick();
            });

            // Rows are headers, values and units; 12 columns run from C to N.
            Assert.Equal(3, preview.Length);
            Assert.Equal(12, preview[0].Length);
            Assert.Equal(new[] { "Temperature", "Pressure", "Phase fraction, Vapor", "Vapor, n-Hexane" }, preview[0].Take(4));
            Assert.Equal("Volume, Liquid", preview[0][11]);
            Assert.Equal(new[] { "360", "101325" }, preview[1].Take(2));
            // Column 2 holds the vapor phase fraction, and with column 7 it must add to 1 within 5
            // decimals.
            Assert.Equal(1, double.Parse(preview[1][2]) + double.Parse(preview[1][7]), 5);
            Assert.Equal(new[] { "K", "Pa", "mol/mol" }, preview[2].Take(3));
            Assert.Equal("m3/mol", preview[2][11]);

            // A header without a formula part is plain text; E1 instead calls CapeOpenPhases so
            // its phase name follows the package.
            Assert.Equal("Temperature", Host.Cell(wb, "C1").Formula);
            Assert.Equal("=\"Phase fraction, \"&CapeOpenPhases(\"" + Package + "\",,1)", Host.Cell(wb, "E1").Formula);
            // One array formula spans the whole value row: C2 and N2 both hold it, while O2, just
            // past the block, holds none.
            string formula = "=CapeOpenPhaseEquilibrium(\"" + Package + "\",A3:A5,\"temperature\",A1,\"pressure\",A2,\"mole\",\"volume\",,\"horizontal\")";
            Assert.Equal(formula, Host.Cell(wb, "C2").FormulaArray);
            Assert.Equal(formula, Host.Cell(wb, "N2").FormulaArray);
            Assert.Null(Host.Cell(wb, "O2").FormulaArray);
            Assert.Equal("K", Host.Cell(wb, "C3").Formula);
            Assert.Equal("m3/mol", Host.Cell(wb, "N3").Formula);
        }

        [Fact]
        public void InsertTwoPhasePropertyPreviewsAndWritesTheBlockWithCompoundHeaders()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            // Phase 1 composition in A3:A5 and phase 2 composition in B3:B5.
            Host.Set(wb, "A1=350", "A2=101325", "A3=0.5", "A4=0.3", "A5=0.2", "B3=0.2", "B4=0.3", "B5=0.5");
            Host.Cell(wb, "C1").Select();
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            string[][] preview = null;
            Host.WithDialog(() => ribbon.OnInsertTwoPhaseProperty(control), dialog =>
            {
                Find<ComboBox>(dialog, "propertyList").SelectedItem = "kvalue";
                TypeTwoPhaseInputs(dialog);
                Host.Type(dialog, "composition2Formula", "B3:B5");
                Find<ComboBox>(dialog, "headerList").SelectedIndex = (int)WBSelection.HeaderType.Combined;
                preview = Host.Preview(dialog);
                Find<Button>(dialog, "okBtn").PerformClick();
            });

            // One column per compound, each header naming the property, both phases and the
            // compound.
            Assert.Equal(new[] { "kvalue, Vapor, Liquid, n-Hexane", "kvalue, Vapor, Liquid, Benzene", "kvalue, Vapor, Liquid, Toluene" }, preview[0]);
            // n-Hexane's K value must exceed Toluene's.
            Assert.True(double.Parse(preview[1][0]) > double.Parse(preview[1][2]));

            // D1 names the second compound through CapeOpenCompounds with index 2, so the header
            // follows the package's compound order.
            Assert.Equal("=\"kvalue, Vapor, Liquid, \"&CapeOpenCompounds(\"" + Package + "\",,2)", Host.Cell(wb, "D1").Formula);
            string formula = "=CapeOpenTwoPhaseProperty(\"" + Package + "\",\"kvalue\",\"Vapor\",\"Liquid\",A1,A2,A3:A5,B3:B5,\"mole\",\"horizontal\",)";
            Assert.Equal(formula, Host.Cell(wb, "C2").FormulaArray);
            // The array formula covers C2:E2, one cell per compound.
            Assert.Equal(formula, Host.Cell(wb, "E2").FormulaArray);
        }

        [Fact]
        public void PairPropertyHeadersNameBothCompoundsByTheirIndex()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            Host.Set(wb, "A1=350", "A2=101325", "A3=0.5", "A4=0.3", "A5=0.2");
            Host.Cell(wb, "C1").Select();
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            Host.WithDialog(() => ribbon.OnInsertTwoPhaseProperty(control), dialog =>
            {
                // A derivative by mole fraction gives one value per compound pair: 3 compounds
                // give 9 columns.
                Find<ComboBox>(dialog, "propertyList").SelectedItem = "kvalue.Dmolfraction";
                Find<ComboBox>(dialog, "derivativePhase").SelectedIndex = 2;
                TypeTwoPhaseInputs(dialog);
                Host.Type(dialog, "composition2Formula", "A3:A5");
                Find<ComboBox>(dialog, "headerList").SelectedIndex = (int)WBSelection.HeaderType.CompoundHeader;
                Assert.Equal(9, Host.Preview(dialog)[1].Length);
                Find<Button>(dialog, "okBtn").PerformClick();
            });

            string compound = "CapeOpenCompounds(\"" + Package + "\",,";
            // The second column's header names compound 2, then compound 1, then the derivative
            // phase.
            Assert.Equal("=" + compound + "2)&\", \"&" + compound + "1)&\", Liquid\"", Host.Cell(wb, "D1").Formula);
            // The formula's last argument is 2, the same as the derivative phase index chosen.
            Assert.EndsWith(",2)", Host.Cell(wb, "C2").FormulaArray);
        }

        [Fact]
        public void PickingARangeEntersTheInputBoxAnswerAsA1()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            string picked = null;
            Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(control), dialog =>
            {
                // The handler is registered before the button is pressed, so its timer is already
                // waiting when the input box opens.
                Host.WhenShown(f => f.Text == "Pick composition", box =>
                {
                    // The answer comes back in R1C1 form, and the dialog turns it into the
                    // absolute A1 range $A$3:$A$5.
                    Find<TextBox>(box, "answer").Text = "=R3C1:R5C1";
                    box.AcceptButton.PerformClick();
                });
                Find<Button>(dialog, "pickCompositionRangeBtn").PerformClick();
                picked = Find<ComboBox>(dialog, "compositionFormula").Text;
            });
            Assert.Equal("$A$3:$A$5", picked);
        }

        [Theory]
        [InlineData("14.0", true)]
        [InlineData("15.0", false)]
        public void ChoicesAndHistoriesAreKeptPerWorkbookBefore2013AndPerWindowFrom2013(string version, bool shared)
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb, version);
            Host.Set(wb, "A1=360", "A2=101325", "A3=0.3", "A4=0.3", "A5=0.4");
            Window first = wb.Application.ActiveWindow;
            Host.Cell(wb, "C1").Select();
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(control), dialog =>
            {
                TypeFlashInputs(dialog);
                // Basis index 1 selects the mass basis, checked below as compositionMassBasis.
                Find<ComboBox>(dialog, "basisList").SelectedIndex = 1;
                Find<Button>(dialog, "okBtn").PerformClick();
            });

            Window second = wb.NewWindow();
            var secondControl = new RibbonControl("package", second);
            // 0 is the index the package got in the first window; -1 means nothing is chosen.
            Assert.Equal(shared ? 0 : -1, ribbon.GetSelectedPackageIndex(secondControl));
            Assert.Equal(0, ribbon.GetSelectedPackageIndex(new RibbonControl("package", first)));
            WBSelection sel = Globals.ThisAddIn.selectionProvider.CurrentSelection(wb, second);
            Assert.Equal(shared, sel.compositionHistory.Contains("A3:A5"));
            Assert.Equal(shared, sel.compositionMassBasis);

            if (shared)
            {
                object[] history = null;
                // The second window's dialog offers exactly the one composition range entered in
                // the first.
                Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(secondControl), dialog =>
                {
                    history = Find<ComboBox>(dialog, "compositionFormula").Items.Cast<object>().ToArray();
                });
                Assert.Equal(new object[] { "A3:A5" }, history);
            }
        }

        [Fact]
        public void BadInputShowsItsMessageInThePreviewAndWritesNothing()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            Host.Set(wb, "A1=360", "A2=101325", "A3=0.3", "A4=0.3", "A5=0.4");
            Host.Cell(wb, "C1").Select();
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            var messages = new System.Collections.Generic.List<string>();
            Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(control), dialog =>
            {
                Host.Type(dialog, "cond1Formula", "A1");
                Host.Type(dialog, "cond2Formula", "A2");
                // Empty text, an undefined name and a 2-value array for 3 compounds each fail with
                // their own message, shown as the preview's only cell.
                foreach (string composition in new[] { "", "nosuchname", "{0.5,0.5}" })
                {
                    Host.Type(dialog, "compositionFormula", composition);
                    messages.Add(Host.Preview(dialog).Single().Single());
                }
                Host.Type(dialog, "compositionFormula", "A3:A5");
                // A valid composition is restored so that the negative temperature's message is
                // the one shown.
                Host.Type(dialog, "cond1Formula", "-5");
                messages.Add(Host.Preview(dialog).Single().Single());
            });

            Assert.Equal(new[]
            {
                "Failed to evaluate composition: No value specified",
                "Failed to evaluate composition: #NAME?",
                "Failed to evaluate composition: Unexpected number of values",
                "Invalid condition temperature = -5",
            }, messages);
            // OK is never pressed, so WithDialog cancels the dialog and C1 and C2 stay empty.
            Assert.Equal("", Host.Cell(wb, "C1").Formula);
            Assert.Equal("", Host.Cell(wb, "C2").Formula);
        }

        [Fact]
        public void SwitchingHeadersOffDropsAUnitPlacementThatNeedsThem()
        {
            Ribbon ribbon = Host.LoadAddIn(out Workbook wb);
            Host.Set(wb, "A1=360", "A2=101325", "A3=0.3", "A4=0.3", "A5=0.4");
            IRibbonControl control = Host.ChoosePackage(ribbon, wb);
            Host.WithDialog(() => ribbon.OnInsertPhaseEquilibrium(control), dialog =>
            {
                TypeFlashInputs(dialog);
                var units = Find<ComboBox>(dialog, "unitPlacementList");
                // Placing units in the header only works while headers are shown.
                units.SelectedIndex = (int)WBSelection.UnitPlacementType.InHeader;
                // Turning headers off removes that unit option and resets the choice to index 0,
                // "No unit".
                Find<ComboBox>(dialog, "headerList").SelectedIndex = 0;
                Assert.Equal(new object[] { "No unit", "After value" }, units.Items.Cast<object>());
                Assert.Equal(0, units.SelectedIndex);
                // Without headers or unit rows, the preview's first cell is the temperature value
                // itself.
                Assert.Equal("360", Host.Preview(dialog)[0][0]);
            });
        }

        /// <summary>Composition in A3:A5, temperature in A1, pressure in A2.</summary>
        static void TypeFlashInputs(Form dialog)
        {
            // Each Type call runs pending events so that the preview updates.
            Host.Type(dialog, "compositionFormula", "A3:A5");
            Host.Type(dialog, "cond1Formula", "A1");
            Host.Type(dialog, "cond2Formula", "A2");
        }

        /// <summary>Temperature in A1, pressure in A2, phase 1 composition in A3:A5.</summary>
        static void TypeTwoPhaseInputs(Form dialog)
        {
            Host.Type(dialog, "temperatureFormula", "A1");
            Host.Type(dialog, "pressureFormula", "A2");
            Host.Type(dialog, "composition1Formula", "A3:A5");
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Host.Find searches child controls too and throws unless exactly one control has the
            // name.
            return Host.Find<T>(form, name);
        }
    }
}
