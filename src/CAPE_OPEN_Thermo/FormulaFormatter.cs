/*
 * Builds the text of one spreadsheet function call by appending to a single StringBuilder. The
 * constructor writes an optional equals sign, the name and the opening parenthesis, and each add
 * method writes a list separator before every argument but the first. ToString then closes the
 * call.
 */
using System;
using System.Linq;
using System.Text;

namespace CAPE_OPEN_Thermo
{
    class FormulaFormatter
    {
        String res;
        StringBuilder sb = new StringBuilder();
        bool firstArg = true;
        public FormulaFormatter(String formulaName, bool startWithEqualSign = true)
        {
            if (startWithEqualSign) sb.Append('=');
            sb.Append(formulaName);
            sb.Append('(');
        }
        private void prepArg()
        {
            if (firstArg)
            {
                firstArg = false;
            }
            else
            {
                sb.Append(ExcelFormatting.ListSeparator());
            }
        }
        public void addStringArg(string s)
        {
            prepArg();
            sb.Append('\"');
            // Embedded quotes are doubled, so a"b is written as "a""b" inside the quoted argument.
            sb.Append(s.Replace("\"", "\"\""));
            sb.Append('\"');
        }
        public void addArg(string s)
        {
            prepArg();
            sb.Append(s);
        }
        /// <summary>
        /// Writes only the separator, which leaves an empty argument slot between its neighbours.
        /// </summary>
        public void addArg()
        {
            prepArg();
        }
        public void addArg(int i)
        {
            prepArg();
            sb.Append(i);
        }
        public void addArg(double d)
        {
            addArg(ExcelFormatting.FormatDouble(d));
        }
        public override string ToString()
        {
            // The closing parenthesis is appended only on the first call, and later calls return
            // the cached text.
            if (res == null)
            {
                sb.Append(')');
                res = sb.ToString();
            }
            return res;
        }
    }
}
