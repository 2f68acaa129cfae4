/*
 * Assembles a cell value from literal text and embedded formula pieces. In formula mode the
 * content starts with = and literal text goes inside quoted strings joined to formula pieces with
 * &. The mode field tracks whether the last output was an open string, a formula piece or nothing
 * yet. prepArg and startFormula use it to insert the closing quote and & that the next piece
 * needs.
 */
using System;
using System.Linq;
using System.Text;

namespace CAPE_OPEN_Thermo
{
    class FormulaWriter
    {
        enum FormulaMode
        {
            StringLiteral,
            Start,
            InString,
            InFormula,
            InFormulaPart,
        }
        bool asFormula;
        bool containsFormula;
        StringBuilder content = new StringBuilder();
        FormulaMode mode;
        public FormulaWriter(bool asFormula)
        {
            this.asFormula = asFormula;
            if (asFormula)
            {
                content.Append('=');
                mode = FormulaMode.Start;
            }
            else
            {
                mode = FormulaMode.StringLiteral;
            }
        }
        public void startFormula()
        {
            containsFormula = true;
            // Example: after add("x") the content is ="x, so this writes "& and gives ="x"&. After
            // endFormula it writes only &.
            switch (mode)
            {
                case FormulaMode.InString:
                    content.Append("\"&");
                    break;
                case FormulaMode.InFormula:
                    content.Append('&');
                    break;
                case FormulaMode.Start:
                    break;
            }
            mode = FormulaMode.InFormulaPart;
        }
        public void endFormula()
        {
            mode = FormulaMode.InFormula;
        }
        private void prepArg()
        {
            // Opens a string literal at the very start. After endFormula it writes &" so that
            // following text is joined to the formula piece. Inside a formula piece, text is
            // written unquoted.
            switch (mode)
            {
                case FormulaMode.Start:
                    content.Append('"');
                    mode = FormulaMode.InString;
                    break;
                case FormulaMode.InFormulaPart:
                case FormulaMode.StringLiteral:
                case FormulaMode.InString:
                    break;
                default:
                    content.Append("&\"");
                    mode = FormulaMode.InString;
                    break;
            }
        }
        public void add(char c)
        {
            prepArg();
            content.Append(c);
        }
        public void add(string s)
        {
            prepArg();
            // Quotes are doubled only inside a string literal. Inside a formula piece the text is
            // written as given.
            if (asFormula && mode == FormulaMode.InString)
            {
                content.Append(s.Replace("\"", "\"\""));
            }
            else
            {
                content.Append(s);
            }
        }
        public void add(int i)
        {
            prepArg();
            content.Append(i);
        }
        public override string ToString()
        {
            switch (mode)
            {
                case FormulaMode.Start:
                    content.Append("\"\"");
                    break;
                case FormulaMode.InString:
                    content.Append("\"");
                    break;
                default:
                    break;
            }
            // When no formula piece was added, the quoted form is turned back into plain text.
            // Example: add("ab") gives ="ab", which becomes ab. Empty text, and text starting with
            // a quote, +, - or =, keeps the ="..." form.
            if (asFormula && !containsFormula)
            {
                String s = content.ToString();
                if (!s.StartsWith("=\"\"") &&
                    !s.StartsWith("=\"+") &&
                    !s.StartsWith("=\"-") &&
                    !s.StartsWith("=\"="))
                {
                    s = s.Substring(2);
                    s = s.Substring(0, s.Length - 1);
                    s = s.Replace("\"\"", "\"");
                    return s;
                }

            }
            return content.ToString(); 
        }
        public bool empty
        {
            get
            {
                // In formula mode the leading = is always present, so emptiness is read from the
                // mode rather than the length.
                return asFormula ? (mode == FormulaMode.Start) : (content.Length == 0);
            }
        }
    }
}
