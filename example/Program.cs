// Example host: does Excel's part for the add-in and no more. It makes a stand-in Excel with one
// workbook, sets the cells given, selects a cell, registers the stand-in property package as its
// installer would, loads the add-in, and calls the ribbon callbacks that the ribbon XML names:
// it picks the package and presses the button. When the dialog closes it prints the cells the
// add-in wrote.
//
//   Example.exe <button id> [version=16.0] [select=C1] [package=name] [A1=value ...]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using CAPE_OPEN_Thermo;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using PropertyPackages;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Example.exe <button id> [version=16.0] [select=C1] [package=name] [A1=value ...]");
            return 2;
        }
        var options = new Dictionary<string, string> { { "version", "16.0" }, { "select", "C1" }, { "package", RegularSolutionPackage.Name } };
        var app = new Application();
        var wb = new Workbook(app);
        Worksheet sheet = wb.ActiveSheet;
        foreach (string arg in args.Skip(1))
        {
            string[] kv = arg.Split(new[] { '=' }, 2);
            if (Regex.IsMatch(kv[0], @"^[A-Z]+[0-9]+$")) Cell(sheet, kv[0]).FormulaLocal = kv[1];
            else options[kv[0]] = kv[1];
        }
        app.Version = options["version"];
        Cell(sheet, options["select"]).Select();
        var before = Snapshot(sheet);

        RegularSolutionPackage.Register();
        var addIn = new ThisAddIn(app);
        IRibbonExtensibility ribbon = addIn.CreateRibbonExtensibilityObject();
        addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
        XNamespace ns = "http://schemas.microsoft.com/office/2009/07/customui";
        XDocument ui = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook"));
        Func<XElement, string, object[], object> call = (element, callback, rest) =>
            ribbon.GetType().GetMethod((string)element.Attribute(callback)).Invoke(ribbon,
                new object[] { new RibbonControl((string)element.Attribute("id"), app.ActiveWindow) }.Concat(rest).ToArray());

        XElement dropDown = ui.Descendants(ns + "dropDown").First();
        int count = (int)call(dropDown, "getItemCount", new object[0]);
        var labels = Enumerable.Range(0, count).Select(i => (string)call(dropDown, "getItemLabel", new object[] { i })).ToList();
        Console.WriteLine("Packages: " + string.Join(", ", labels));
        int index = labels.IndexOf(options["package"]);
        if (index < 0)
        {
            Console.Error.WriteLine("No package named " + options["package"]);
            return 1;
        }
        call(dropDown, "onAction", new object[] { "item" + index, index });
        Console.WriteLine("Package: " + labels[(int)call(dropDown, "getSelectedItemIndex", new object[0])]);

        XElement button = ui.Descendants(ns + "button").FirstOrDefault(b => (string)b.Attribute("id") == args[0]);
        if (button == null)
        {
            Console.Error.WriteLine("No button " + args[0] + "; the ribbon has " + string.Join(", ", ui.Descendants(ns + "button").Select(b => (string)b.Attribute("id"))));
            return 2;
        }
        Console.WriteLine("Pressing " + (string)button.Attribute("label"));
        call(button, "onAction", new object[0]);

        // An array formula is printed once, over the block it spans.
        var written = Snapshot(sheet).Where(c => !before.Any(b => b.Item2 == c.Item2 && b.Item3 == c.Item3));
        foreach (var block in written.GroupBy(c => c.Item3.StartsWith("{") ? c.Item3 : c.Item2 + "\t" + c.Item3))
        {
            Range cells = sheet.Range[block.First().Item1, block.Last().Item1];
            Console.WriteLine(cells.Address.Replace("$", "") + "\t" + block.First().Item3);
        }
        return 0;
    }

    static Range Cell(Worksheet sheet, string a1)
    {
        var m = Regex.Match(a1, @"^([A-Z]+)([0-9]+)$");
        int col = m.Groups[1].Value.Aggregate(0, (c, ch) => c * 26 + ch - 'A' + 1);
        return sheet.Cells[int.Parse(m.Groups[2].Value), col];
    }

    /// <summary>Every cell that holds something: the cell, its address, and its formula or value.</summary>
    static List<Tuple<Range, string, string>> Snapshot(Worksheet sheet)
    {
        var cells = new List<Tuple<Range, string, string>>();
        Range used = sheet.UsedRange;
        for (int r = 1; used != null && r <= used.Rows.Count; r++)
        {
            for (int c = 1; c <= used.Columns.Count; c++)
            {
                Range cell = used.Cells[r, c];
                string text = cell.FormulaArray != null ? "{" + cell.FormulaArray + "}" : cell.Formula;
                if (text != "") cells.Add(Tuple.Create(cell, cell.Address, text));
            }
        }
        return cells;
    }
}
