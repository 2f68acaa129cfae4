using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using CAPEOPENThermoAddin;
using CAPE_OPEN_Thermo.Dialogs;

namespace CAPE_OPEN_Thermo
{
    /// <summary>
    /// The add-in's ribbon: Ribbon.xml and the callbacks it names. The package chosen in the
    /// dropDown is kept in the window's WBSelection, which the two dialogs then work on.
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility
    {
        string[] packages;

        public string GetCustomUI(string ribbonID)
        {
            using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("CAPE_OPEN_Thermo.Ribbon.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The packages of every registered manager, and each stand-alone package by its name.
        /// </summary>
        string[] Packages
        {
            get
            {
                if (packages == null)
                {
                    packages = PPEnumerator.getPPList().SelectMany(pp =>
                        pp.type == CAPEOPENPackageManagerType.StandAlonePackage11 ? new[] { pp.name } : pp.getPackageList()).ToArray();
                }
                return packages;
            }
        }

        static WindowSelectionProvider Provider
        {
            get { return Globals.ThisAddIn.selectionProvider; }
        }

        public int GetPackageCount(IRibbonControl control)
        {
            return Packages.Length;
        }

        public string GetPackageLabel(IRibbonControl control, int index)
        {
            return Packages[index];
        }

        public int GetSelectedPackageIndex(IRibbonControl control)
        {
            WBSelection sel = Provider.TryCurrentSelection(Provider.GetActiveWorkbook(control), (Window)control.Context);
            return sel == null ? -1 : Array.IndexOf(Packages, sel.selectedPackage);
        }

        /// <summary>
        /// Stores the package in the window's selection and fills its lists from the services;
        /// the compound and phase lists start with an entry that is not a compound or phase.
        /// </summary>
        public void OnPackageSelected(IRibbonControl control, string selectedId, int selectedIndex)
        {
            WBSelection sel = Provider.CurrentSelection(Provider.GetActiveWorkbook(control), (Window)control.Context);
            IExcelCAPEOPENImportVSTOServices services = Services.GetServices(Globals.ThisAddIn.Application);
            string package = Packages[selectedIndex];
            sel.selectedPackage = package;
            sel.ppListItems = Packages;
            sel.compoundListItems = new[] { "<All compounds>" }.Concat(services.GetCompoundList(package)).ToArray();
            sel.phaseListItems = new[] { "<All phases>" }.Concat(services.GetPhaseList(package)).ToArray();
            sel.equilibriumConditionListItems = services.GetEquilibriumConditionList(package);
            sel.twoPhasePropListItems = services.GetTwoPhasePropertyList(package);
        }

        public void OnInsertPhaseEquilibrium(IRibbonControl control)
        {
            ShowDialog(control, (wb, sel) => new InsertFlashDlg(wb, sel));
        }

        public void OnInsertTwoPhaseProperty(IRibbonControl control)
        {
            ShowDialog(control, (wb, sel) => new InsertTwoPhasePropDlg(wb, sel));
        }

        static void ShowDialog(IRibbonControl control, Func<Workbook, WBSelection, Form> dialog)
        {
            Workbook wb = Provider.GetActiveWorkbook(control);
            WBSelection sel = Provider.CurrentSelection(wb, (Window)control.Context);
            if (sel.selectedPackage == null)
            {
                MessageBox.Show("Choose a property package first.", "CAPE-OPEN", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (Form f = dialog(wb, sel))
            {
                f.ShowDialog();
            }
        }
    }
}
