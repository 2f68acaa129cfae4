/*
 * Converts numbers between .NET and Excel text. It reads Excel's decimal, list, column-separator
 * and array-brace settings once, lazily, into static fields, and uses them to print doubles and
 * double arrays as text Excel can parse. In the other direction it turns formula strings into
 * doubles by calling Application.Evaluate. Evaluation results go through one sequence: int results
 * are taken as Excel error values and thrown, COM range objects are replaced by their cell values,
 * and the rest is unboxed or read from one- or two-dimensional arrays. PickRange lets the user
 * choose cells through Excel's input box and returns the reference in A1 form without a leading
 * equals sign.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.Office.Interop.Excel;
using CAPE_OPEN_Thermo.Formatting;
using System.Text;
using System.Runtime.InteropServices;
using CAPE_OPEN_Thermo;

namespace CAPE_OPEN_Thermo
{

    /// <summary>
    /// Class used to handle formatting of float values according
    /// to Excel locale);
    /// </summary>
    class ExcelFormatting
    {
        /// <summary>
        /// Native call that PickRange uses to raise Excel's active window by its handle before
        /// showing the input box.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// NumberFormatInfo instance which can format floats
        /// using Excel settings
        /// </summary>
        private static NumberFormatInfo fmt = null;

        /// <summary>
        /// Current decimal separator according to Excel settings
        /// </summary>
        private static string decimalSeparator;

        /// <summary>
        /// Delimiters of an Excel array constant; FormatDoubleArray wraps its output between
        /// leftBrace and rightBrace.
        /// </summary>
        private static string leftBrace;
        private static string rightBrace;

        /// <summary>
        /// elSeparator goes between elements in FormatDoubleArray; listSeparator is only handed out
        /// through ListSeparator().
        /// </summary>
        private static string elSeparator;
        private static string listSeparator;

        /// <summary>
        /// Indices into Application.International; init reads exactly these four entries.
        /// </summary>
        private const int xlLeftBrace = 12;
        private const int xlRightBrace = 13;
        private const int xlColumnSeparator = 14;
        private const int xlListSeparator = 5;

        /// <summary>
        /// Calls init first, so the separator is ready no matter which member is used first.
        /// </summary>
        internal static string ListSeparator()
        {
            init();
            return listSeparator;
        }

        /// <summary>
        /// Private method to lazily initialize the Excel settings.
        /// </summary>
        private static void init()
        {

            // fmt doubles as the "already initialized" flag, and every other cached field is set
            // inside this block, so the settings are read from Excel once per process and later
            // changes to Excel's separator options are not picked up.
            if (fmt == null)
            {
                // An empty group-size array turns digit grouping off.
                int[] digitGroups = new int[0];

                fmt = new NumberFormatInfo();

                /// Excel decimal separator is defined in a somewhat convoluted way:
                /// - If UseSystemSeparators is true, uses what is defined in cultures
                /// - Otherwise, use the DecimalSeparator setting
                /// 
                /// List separator similiarly: System value in culture unless the alternative "ListSeparator" setting is used.

                if (Globals.ThisAddIn.Application.UseSystemSeparators)
                {
                    // With system separators, both values come from the current .NET culture
                    // instead of from Excel.
                    decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                }
                else
                {
                    // Excel's own overrides; the list separator comes from the International table
                    // in this case.
                    decimalSeparator = Globals.ThisAddIn.Application.DecimalSeparator;
                    listSeparator = Globals.ThisAddIn.Application.International[xlListSeparator];
                }

                // Braces and the column separator are always read from Excel, whichever separator
                // mode is active.
                leftBrace = Globals.ThisAddIn.Application.International[xlLeftBrace];
                rightBrace = Globals.ThisAddIn.Application.International[xlRightBrace];
                elSeparator = Globals.ThisAddIn.Application.International[xlColumnSeparator];

                /// We don't exactly care if it's not the real separator; what we need to know is
                /// how to format floats so that they will be interpreted correcly when Excel
                /// evaluates the value

                fmt.NumberDecimalSeparator = decimalSeparator;
                // With no group separator and no group sizes, no thousands separator can appear,
                // so the only separator in a printed number is the decimal one Excel expects.
                fmt.NumberGroupSeparator = string.Empty;
                fmt.NumberDecimalDigits = 20;
                // Pattern 1 writes negative numbers with a leading minus sign, as in -n.
                fmt.NumberNegativePattern = 1;
                fmt.NumberGroupSizes = digitGroups;

            }
        }

        /// <summary>
        /// Gives callers the configured NumberFormatInfo and makes sure init has run.
        /// </summary>
        internal static NumberFormatInfo format
        {
            get
            {
                init();
                return fmt;
            }
        }

        /// <summary>
        /// Format a double based on current Excel Locale settings
        /// </summary>
        /// <param name="d">The float to format</param>
        /// <returns>A string representation of the float as Excel will interpret it</returns>
        internal static string FormatDouble(double d)
        {
            init();
            // ToString with only a format provider uses the general format; fmt supplies the
            // decimal separator.
            string s = d.ToString(fmt);

            // decimalPos and expoPos bracket the fraction digits; when there is no 'e', the
            // fraction runs to the end of the string.
            int decimalPos = s.IndexOf(decimalSeparator);
            int expoPos = s.IndexOf('e');
            if (expoPos == -1)
            {
                expoPos = s.Length;
            }

            if (decimalPos >= 0)
            {
                bool foundZero = false;
                // Moves expoPos back from the end of the fraction past '0' characters. It stops at
                // the first other character or at the separator, and foundZero records whether any
                // zero was passed.
                while(expoPos>decimalPos)
                {
                    if (s[expoPos - 1] != '0')
                    {
                        break;
                    }
                    expoPos--;
                    s.Remove(expoPos);
                    foundZero = true;
                }
                if (foundZero)
                {
                    // expoPos equal to decimalPos means every fraction digit was a zero.
                    if (expoPos == decimalPos)
                    {
                        s.Remove(decimalPos);
                    }
                }
            }
            return s;
        }


        /// <summary>
        /// Format and array of double values
        /// </summary>
        /// <param name="xVal"></param>
        /// <returns></returns>
        internal static string FormatDoubleArray(double[] xVal)
        {
            // For {1.5, 2}, with '{', '}' and ',' as Excel's settings, the result is "{1.5,2}". An
            // empty array gives only the two braces, and a null array throws in the foreach.
            init();

            StringBuilder builder = new StringBuilder();

            builder.Append(leftBrace);

            // The first flag places a separator between elements only, never before the first one.
            bool first = true;

            foreach (double value in xVal)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    builder.Append(elSeparator);
                }
                builder.Append(FormatDouble(value));
            }
            builder.Append(rightBrace);
            return builder.ToString();
        }

        /// <summary>
        /// Always throws. The seven known Excel error values become an Exception whose message is
        /// the worksheet error text; for example, a formula dividing by zero yields "#DIV/0!". Any
        /// other code goes to Marshal.ThrowExceptionForHR, which throws for a failure HRESULT. If
        /// scode is not a failure code, that call returns and the final throw raises an Exception
        /// with a null message.
        /// </summary>
        internal static void ThrowExceptionForInt(int scode)
        {
            // Error codes are compared as unsigned values
            string msg;
            // The case constants lie above int.MaxValue, so the switch runs on the same bits as a
            // uint; unchecked stops the cast from throwing in a checked build.
            switch (unchecked((uint)scode))
            {
                case 0x800a07d0:
                    msg = "#NULL!";
                    break;
                case 0x800a07d7:
                    msg = "#DIV/0!";
                    break;
                case 0x800a07df:
                    msg = "#VALUE!";
                    break;
                case 0x800a07e7:
                    msg = "#REF!";
                    break;
                case 0x800a07ed:
                    msg = "#NAME?";
                    break;
                case 0x800a07f4:
                    msg = "#NUM!";
                    break;
                case 0x800a07fa:
                    msg = "#N/A";
                    break;
                default:
                    msg = null;
                    Marshal.ThrowExceptionForHR(scode);
                    break;
            }
            throw new Exception(msg);
        }

        /// <summary>
        /// Evaluate a string as Excel would do by calling Evaluate
        /// </summary>
        /// <param name="formulaText">The formula to evaluate</param>
        /// <returns>The real value</returns>
        ///

        internal static double EvaluateDouble(string formulaText)
        {

            // Returns one double from a formula or throws. Null or empty text is refused before
            // Excel is called.
            if (string.IsNullOrEmpty(formulaText))
            {
                throw new Exception("No value specified");
            }
            object value = Globals.ThisAddIn.Application.Evaluate(formulaText);


            // Evaluate reports worksheet errors as a boxed int, and ThrowExceptionForInt always
            // throws, so no int result ever comes back as a number.
            if (value is int)
            {
                ThrowExceptionForInt((int)value);
            }

            // A COM result, such as a cell reference, is replaced by its values through
            // Services.ValueFromRange. If that call throws, the exception is swallowed and value
            // stays the COM object, which then fails the unbox below.
            if (Marshal.IsComObject(value))
            {
                try
                {
                    object obj = value;
                    value = Services.GetServices(Globals.ThisAddIn.Application).ValueFromRange(obj);
                    Marshal.ReleaseComObject(obj);
                }
                catch (Exception)
                {
                }
                // An error value held in the referenced cell also arrives as an int after
                // unwrapping.
                if (value is int)
                {
                    ThrowExceptionForInt((int)value);
                }
            }
            double result;
            try
            {

                // Unboxing succeeds only for a boxed double; null or any other type throws and
                // goes to the array fallback.
                result = (double)value;
            }
            catch (Exception)
            {
                // Try to see if we managed to return a double array instead!
                try
                {
                    // Evaluates the formula again as a one-element array, so a 1×1 array or
                    // single-item array constant still yields its number.
                    result = EvaluateDoubleArray(formulaText, 1)[0];
                }
                catch
                {
                    // Any failure in the fallback, including a wrong element count, is reported
                    // with this one message.
                    throw new Exception("Value must be real number");
                }
            }
            return result;
        }

        /// <summary>
        /// Evaluate an expression to a double[]
        /// </summary>
        /// <param name="formulaText">The expression</param>
        /// <param name="nExpected">Number of expected elements</param>
        /// <returns></returns>
        internal static double[] EvaluateDoubleArray(string formulaText, int nExpected)
        {
            // Returns exactly nExpected doubles or throws. Accepted shapes are one row or one
            // column of a 2-D array, a 1-D array, or, when nExpected is 1, a scalar. Bounds are
            // read from each array, so Excel's 1-based arrays work. Branch order matters:
            // Object[,], Object[] and double[] are tested before the general Array case, and the
            // scalar cases after it.
            if (string.IsNullOrEmpty(formulaText))
            {
                throw new Exception("No value specified");
            }
            object value = Globals.ThisAddIn.Application.Evaluate(formulaText);

            // Same error-value and range unwrapping as in EvaluateDouble.
            if (value is int)
            {
                ThrowExceptionForInt((int)value);
            }

            if (Marshal.IsComObject(value))
            {
                try
                {
                    object obj = value;
                    value = Services.GetServices(Globals.ThisAddIn.Application).ValueFromRange(obj);
                    Marshal.ReleaseComObject(obj);
                }
                catch (Exception)
                {
                }
                if (value is int)
                {
                    ThrowExceptionForInt((int)value);
                }
            }

            double[] result;


            // A 1×n row or n×1 column is read in order; a block with more than one row and more
            // than one column is rejected.
            if (value is Object[,])
            {
                Object[,] valueArray = (Object[,])value;
                int lower1 = valueArray.GetLowerBound(0);
                int lowerColumn = valueArray.GetLowerBound(1);

                // For a 3×1 column with bounds 1..3 and 1..1: lower1 = 1, dims1 = 3 and dimsColumn
                // = 1. The column branch then reads [1,1], [2,1] and [3,1].
                int dims1 = valueArray.GetUpperBound(0) - lower1 + 1;
                int dimsColumn = valueArray.GetUpperBound(1) - lowerColumn + 1;

                result = new double[nExpected];

                // A 1×1 array takes this branch first, so with nExpected 1 it gives its single
                // cell.
                if (dims1 == 1)
                {
                    if (dimsColumn != nExpected)
                    {
                        throw new Exception("Unexpected number of values");
                    }
                    for (int iColumn = 0; iColumn < nExpected; iColumn++)
                    {
                        try
                        {
                            // A cell holding anything other than a double (text, empty, an error
                            // int) fails the unbox and is reported as a non-real element.
                            result[iColumn] = (double)valueArray[lower1, iColumn + lowerColumn];
                        }
                        catch
                        {
                            throw new Exception("Array contains non-real elements");
                        }
                    }
                }
                else if (dimsColumn == 1)
                {
                    if (dims1 != nExpected)
                    {
                        throw new Exception("Unexpected number of values");
                    }
                    for (int i1 = 0; i1 < nExpected; i1++)
                    {
                        try
                        {
                            result[i1] = (double)valueArray[i1 + lower1, lowerColumn];
                        }
                        catch
                        {
                            throw new Exception("Array contains non-real elements");
                        }
                    }
                }
                else
                {
                    throw new Exception("Value must be real array");
                }

            }
            else if (value is Object[])
            {
                // One-dimensional object array; its length must equal nExpected exactly.
                Object[] valueArray = (Object[])value;

                int lowerBounds = valueArray.GetLowerBound(0);
                int dims1 = valueArray.GetUpperBound(0) - lowerBounds + 1;

                if (dims1 != nExpected)
                {
                    throw new Exception("Unexpected number of values");
                }

                result = new double[nExpected];
                for (int i1 = 0; i1 < nExpected; i1++)
                {
                    try
                    {
                        result[i1] = (double)valueArray[i1 + lowerBounds];
                    }
                    catch
                    {
                        throw new Exception("Array contains non-real elements");
                    }
                }
            }
            else if (value is double[])
            {
                // Elements are already doubles, so no unboxing and no per-element catch is needed.
                double[] valueArray = (double[])value;

                int lowerBounds = valueArray.GetLowerBound(0);
                int dims1 = valueArray.GetUpperBound(0) - lowerBounds + 1;
                if (dims1 != nExpected)
                {
                    throw new Exception("Unexpected number of values");
                }
                result = new double[nExpected];
                for (int i1 = 0; i1 < nExpected; i1++)
                {
                    result[i1] = valueArray[i1 + lowerBounds];
                }
            }
            else if (value is Array)
            {
                // Covers arrays not matched above, read through GetValue.
                Array valueArray = (Array)value;
                result = new double[nExpected];

                int lowerBounds = valueArray.GetLowerBound(0);
                int dims1 = valueArray.GetUpperBound(0) - lowerBounds + 1;


                // Rank 2 repeats the Object[,] row-or-column logic using an index array; other
                // ranks are read along dimension 0 only.
                if (valueArray.Rank == 2)
                {
                    // Possible 2D array that we can handle
                    int lowerColumn = valueArray.GetLowerBound(1);
                    int dimsColumn = valueArray.GetUpperBound(1) - lowerColumn + 1;
                    int[] loc = new int[2];
                    if (dims1 == 1)
                    {
                        if (dimsColumn != nExpected)
                        {
                            throw new Exception("Unexpected number of values");
                        }
                        loc[0] = lowerBounds;
                        for (int iColumn = 0; iColumn < nExpected; iColumn++)
                        {
                            try
                            {
                                loc[1] = iColumn + lowerColumn;
                                result[iColumn] = (double)valueArray.GetValue(loc);
                            }
                            catch
                            {
                                throw new Exception("Array contains non-real elements");
                            }
                        }
                    }
                    else if (dimsColumn == 1)
                    {
                        if (dims1 != nExpected)
                        {
                            throw new Exception("Unexpected number of values");
                        }
                        loc[1] = lowerColumn;
                        for (int i1 = 0; i1 < nExpected; i1++)
                        {
                            try
                            {
                                loc[0] = i1 + lowerBounds;
                                result[i1] = (double)valueArray.GetValue(loc);
                            }
                            catch
                            {
                                throw new Exception("Array contains non-real elements");
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Value must be real array");
                    }
                }
                else
                {
                    if (dims1 != nExpected)
                    {
                        throw new Exception("Unexpected number of values");
                    }
                    for (int i1 = 0; i1 < nExpected; i1++)
                    {
                        try
                        {
                            // GetValue returns boxed elements, so an int[] element, for instance,
                            // fails the double unbox and is reported as non-real.
                            result[i1] = (double)valueArray.GetValue(i1 + lowerBounds);
                        }
                        catch
                        {
                            throw new Exception("Array contains non-real elements");
                        }
                    }
                }
            }
            else if (nExpected == 1 && (value is double))
            {
                // A plain double result counts as a one-element array only when one value is
                // expected.
                result = new double[1];
                result[0] = (double)value;
            }
            else if (nExpected == 1 && (value != null))
            {
                // Other non-null scalars, when one value is expected, must unbox as double;
                // otherwise "Value is not a real value" is thrown.
                result = new double[1];
                try
                {
                    result[0] = (double)value;
                }
                catch
                {
                    throw new Exception("Value is not a real value");
                }
            }
            else if (value is Double[,])
            {
                double[,] valueArray = (double[,])value;
                int lower1 = valueArray.GetLowerBound(0);
                int lowerColumn = valueArray.GetLowerBound(1);
                int dims1 = valueArray.GetUpperBound(0) - lower1 + 1;
                int dimsColumn = valueArray.GetUpperBound(1) - lowerColumn + 1;

                result = new double[nExpected];
                if (dims1 == 1)
                {
                    if (dimsColumn != nExpected)
                    {
                        throw new Exception("Unexpected number of values");
                    }
                    for (int iColumn = 0; iColumn < nExpected; iColumn++)
                    {
                        result[iColumn] = valueArray[lower1, iColumn + lowerColumn];
                    }
                }
                else if (dimsColumn == 1)
                {
                    if (dims1 != nExpected)
                    {
                        throw new Exception("Unexpected number of values");
                    }
                    for (int i1 = 0; i1 < nExpected; i1++)
                    {
                        result[i1] = valueArray[i1 + lower1, lowerColumn];
                    }
                }
                else
                {
                    throw new Exception("Value must be real array");
                }
            }
            else
            {
                // Null, or a scalar when more than one value is expected, ends here.
                throw new Exception("Value must be real array");
            }
            return result;
        }

        /// <summary>
        /// Handle picking a range of cells using Excel's input box.
        /// 
        /// Will hide the source form, return a formula-string.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="description">Describe what we want</param>
        /// <param name="defaultText">Show this text to the user in the prompt</param>
        /// <returns></returns>
        internal static string PickRange(Form src, string description, string defaultText)
        {
            // Hides the calling form so the sheet can be reached while picking. Every exception
            // below is caught, so the form is always shown again at the end.
            src.Visible = false;
            string result = defaultText;

            Window wnd = null;
            
            // Raising Excel's window is best effort: failures are ignored and the window's COM
            // wrapper is released right away.
            try
            {
                wnd = Globals.ThisAddIn.Application.ActiveWindow;
                BringWindowToTop((IntPtr)wnd.Hwnd);
            }
            catch { }
            if (wnd != null && Marshal.IsComObject(wnd))
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(wnd);
            }

            try
            {
                string prompt = "Select a range that contains " + description;
                string title = "Pick " + description;


                // Type 0 asks InputBox for a formula; a non-empty default gets a leading '=' so
                // the earlier reference is shown as a formula.
                object text = Globals.ThisAddIn.Application.InputBox(
                    Prompt: prompt,
                    Title: title,
                    Default: string.IsNullOrEmpty(defaultText)?"":"="+defaultText,
                    Type: 0
                );
                // InputBox returns the boolean false on cancel, and in that case result keeps
                // defaultText.
                if (!(text is bool && (bool)text==false))
                {
                    result = (string)text;
                    // Now the reference is R1C1 style, so convert!
                    try
                    {
                        // For example, "=R1C1" becomes "=$A$1". If ConvertFormula fails, the R1C1
                        // text is kept.
                        result = Globals.ThisAddIn.Application.ConvertFormula(result, XlReferenceStyle.xlR1C1, XlReferenceStyle.xlA1);
                    }
                    catch (Exception)
                    {
                    }
                    // The leading '=' is removed so the result has the same bare form as
                    // defaultText.
                    if (result.StartsWith("="))
                    {
                        result = result.Substring(1);
                    }
                }
            }
            catch (Exception)
            {
            }
            src.Visible = true;
            // A null defaultText, or a null cast result, is returned as an empty string.
            return result != null ? result : "";
        }
    }
}
