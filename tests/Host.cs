using System.Reflection;
using CAPE_OPEN_Thermo;
using Microsoft.Office.Interop.Excel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Host
    {
        /// <summary>
        /// A new stand-in Excel with one workbook, as the add-in's Application. Excel's separators
        /// are the English ones unless local ones are asked for (decimal ",", list and array
        /// column ";"); ExcelFormatting reads them anew.
        /// </summary>
        internal static Workbook NewExcel(bool localSeparators = false, string version = "16.0")
        {
            var app = new Application { Version = version, UseSystemSeparators = false };
            app.International[5] = localSeparators ? ";" : ",";
            app.International[14] = localSeparators ? ";" : ",";
            app.DecimalSeparator = localSeparators ? "," : ".";
            Globals.ThisAddIn = new ThisAddIn(app);
            typeof(ExcelFormatting).GetField("fmt", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return new Workbook(app);
        }

        internal static Range Cell(Workbook wb, string a1)
        {
            return wb.ActiveSheet.Range[A1(wb, a1), A1(wb, a1)];
        }

        static Range A1(Workbook wb, string a1)
        {
            int col = a1[0] - 'A' + 1;
            return wb.ActiveSheet.Cells[int.Parse(a1.Substring(1)), col];
        }

        /// <summary>Sets cells as "A1=350" does on the example's command line.</summary>
        internal static void Set(Workbook wb, params string[] assignments)
        {
            foreach (string a in assignments)
            {
                string[] parts = a.Split(new[] { '=' }, 2);
                A1(wb, parts[0]).FormulaLocal = parts[1];
            }
        }
    }
}
