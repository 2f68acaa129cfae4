using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using CAPE_OPEN_Thermo;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PropertyPackages;
using Xunit;
using Application = Microsoft.Office.Interop.Excel.Application;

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

        /// <summary>
        /// Loads the add-in into a new stand-in Excel as Excel does, after the stand-in package
        /// is registered as its installer would.
        /// </summary>
        internal static Ribbon LoadAddIn(out Workbook wb, string version = "16.0")
        {
            RegularSolutionPackage.Register();
            wb = NewExcel(version: version);
            var addIn = new ThisAddIn(wb.Application);
            var ribbon = (Ribbon)addIn.CreateRibbonExtensibilityObject();
            addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
            return ribbon;
        }

        /// <summary>Chooses the stand-in package in the ribbon of the active window.</summary>
        internal static IRibbonControl ChoosePackage(Ribbon ribbon, Workbook wb)
        {
            var control = new RibbonControl("package", wb.Application.ActiveWindow);
            ribbon.OnPackageSelected(control, "item0", Enumerable.Range(0, ribbon.GetPackageCount(control))
                .First(i => ribbon.GetPackageLabel(control, i) == RegularSolutionPackage.Name));
            return control;
        }

        static Exception failure;

        /// <summary>Once a form that fits is shown, acts on it as the user would.</summary>
        internal static void WhenShown(Func<Form, bool> which, Action<Form> user)
        {
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && which(f));
                if (form == null) return;
                timer.Dispose();
                try
                {
                    user(form);
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>Presses a ribbon button and acts on its dialog; the dialog is closed after.</summary>
        internal static void WithDialog(Action press, Action<Form> user)
        {
            failure = null;
            WhenShown(f => f is CAPE_OPEN_Thermo.ExcelApplication.COMReleaserForm, f =>
            {
                user(f);
                if (f.Visible) Find<Button>(f, "cancelBtn").PerformClick();
            });
            press();
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Types into a field and lets the form handle what that posts.</summary>
        internal static void Type(Form form, string field, string text)
        {
            Find<Control>(form, field).Text = text;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>The preview grid as text, row by row.</summary>
        internal static string[][] Preview(Form form)
        {
            System.Windows.Forms.Application.DoEvents();
            var grid = Find<DataGridView>(form, "exampleGrid");
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value as string).ToArray()).ToArray();
        }

        internal static Range Cell(Workbook wb, string a1)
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
                Cell(wb, parts[0]).FormulaLocal = parts[1];
            }
        }
    }
}
