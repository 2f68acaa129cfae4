/*
 * Describes a header as parts of fixed text or function calls built with FormulaFormatter, held in
 * one slot per HeaderFormatterElementType. A subclass's format method places the parts in its own
 * order by passing each through addElement into one FormulaWriter. ToString runs format once and
 * caches the result.
 */
using System;
namespace CAPE_OPEN_Thermo
{
    abstract class HeaderFormatterElement
    {
        public HeaderFormatterElementType type;
        public bool asString;
        protected HeaderFormatterElement(HeaderFormatterElementType type, bool asString)
        {
            this.type = type;
            this.asString = asString;
        }
        public abstract String content { get; }
    }

    class HeaderFormatterElementString : HeaderFormatterElement
    {
        String value;
        public HeaderFormatterElementString(HeaderFormatterElementType type, String value) : base(type, true)
        {
            this.value = value;
        }
        public override string content
        {
            get
            {
                return value;
            }
        }
    }

    class HeaderFormatterElementFormula : HeaderFormatterElement
    {
        FormulaFormatter fmt;
        string res;

        public HeaderFormatterElementFormula(HeaderFormatterElementType type, String formulaName) : base(type, false)
        {
            // There is no leading equals sign, because the call is embedded in the formula that
            // FormulaWriter builds.
            fmt = new FormulaFormatter(formulaName, false);
        }

        public void addStringArg(string s)
        {
            fmt.addStringArg(s);
        }
        public void addArg(string s)
        {
            fmt.addArg(s);
        }
        public void addArg()
        {
            fmt.addArg();
        }
        public void addArg(int i)
        {
            fmt.addArg(i);
        }
        public override string content 
        {
            get
            {
                if (res == null)
                {
                    res = fmt.ToString();
                }
                return res;
            }
        }
    }

    abstract class HeaderFormatter
    {
        protected abstract void format(FormulaWriter writer);
        FormulaWriter writer;
        string res;
        /// <summary>
        /// One slot for each value of the enum, indexed by the value cast to int.
        /// </summary>
        protected HeaderFormatterElement[] elements = new HeaderFormatterElement[Enum.GetValues(typeof(HeaderFormatterElementType)).Length];
        public HeaderFormatter(bool asFormula)
        {
            this.writer = new FormulaWriter(asFormula);
        }
        public void add(HeaderFormatterElement element)
        {
            // A second element of the same type replaces the first.
            elements[(int)element.type] = element;
        }
        public override string ToString()
        {
            if (res == null)
            {
                format(writer);
                res = writer.ToString();
            }
            return res;
        }
        protected bool hasElement(HeaderFormatterElementType elementType)
        {
            return elements[(int)elementType] != null;
        }
        protected void addElement(FormulaWriter writer, HeaderFormatterElementType elementType)
        {
            HeaderFormatterElement el = elements[(int)elementType];
            // Fixed text goes in as literal text. A function call is wrapped in startFormula and
            // endFormula, so the writer joins it to the surrounding text with &. The slot must be
            // filled, as el is not checked for null.
            if (el.asString)
            {
                writer.add(el.content);
            }
            else
            {
                writer.startFormula();
                writer.add(el.content);
                writer.endFormula();
            }
        }
    }
}
