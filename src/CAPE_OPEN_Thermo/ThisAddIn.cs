using System;
using System.Globalization;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace CAPE_OPEN_Thermo
{
    /// <summary>
    /// The add-in as Excel loads it; Application is the Excel instance it runs in.
    /// </summary>
    public partial class ThisAddIn
    {
        public Application Application { get; private set; }

        /// <summary>
        /// Excel 2013 and later show each workbook in its own window, so choices are kept per
        /// window there and per workbook before.
        /// </summary>
        internal WindowSelectionProvider selectionProvider;

        public ThisAddIn(Application application)
        {
            Application = application;
        }

        /// <summary>
        /// What Excel's add-in load calls.
        /// </summary>
        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Globals.ThisAddIn = this;
            if (double.Parse(Application.Version, CultureInfo.InvariantCulture) >= 15)
            {
                selectionProvider = new Office2013WindowSelectionProvider();
            }
            else
            {
                selectionProvider = new Office2010WindowSelectionProvider();
            }
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
