using System;

namespace CAPE_OPEN_Thermo.Formatting
{
    /// <summary>
    /// Writes the elements present in the order of HeaderFormatterElementType, joined by ", ",
    /// with the unit last as "[unit]", such as "Composition, [mol/mol]".
    /// </summary>
    class DefaultHeaderFormatter : HeaderFormatter
    {
        public DefaultHeaderFormatter(bool asFormula) : base(asFormula)
        {
        }

        protected override void format(FormulaWriter writer)
        {
            bool first = true;
            foreach (HeaderFormatterElementType type in Enum.GetValues(typeof(HeaderFormatterElementType)))
            {
                if (!hasElement(type))
                {
                    continue;
                }
                if (!first)
                {
                    writer.add(", ");
                }
                first = false;
                bool unit = type == HeaderFormatterElementType.UnitOfMeasure;
                if (unit)
                {
                    writer.add('[');
                }
                addElement(writer, type);
                if (unit)
                {
                    writer.add(']');
                }
            }
        }
    }
}
