/*
 * Checks the builders that turn add-in calls and headers into Excel cell contents:
 * FormulaFormatter for one function call, FormulaWriter for literal text mixed with formula
 * pieces, and the header formatter handed out by WBSelection. Each case that depends on Excel
 * first creates a fresh Excel through Host.NewExcel, so the separators the formatters read come
 * from that instance. The expected strings pin down the quoting, argument separator and decimal
 * mark that result.
 */
using CAPE_OPEN_Thermo;
using Xunit;

namespace Tests
{
    public class FormattingTests
    {
        [Fact]
        public void FormulaFormatterQuotesStringsAndUsesExcelSeparators()
        {
            // English separators: ',' between arguments and '.' as the decimal mark, which the
            // first expected string relies on.
            Host.NewExcel();
            var f = new FormulaFormatter("CapeOpenCompounds");
            // An embedded quote is doubled as Excel string literals need, so Pkg "A" becomes "Pkg
            // ""A""".
            f.addStringArg("Pkg \"A\"");
            // addArg with no value leaves an empty argument, seen as the double comma before 2.
            f.addArg();
            f.addArg(2);
            f.addArg(1.5);
            Assert.Equal("=CapeOpenCompounds(\"Pkg \"\"A\"\"\",,2,1.5)", f.ToString());
            // ToString must not change the builder, so calling it twice gives the same text.
            Assert.Equal(f.ToString(), f.ToString());

            // Local separators: ';' between arguments and ',' as the decimal mark, so 1.5 is
            // written 1,5.
            Host.NewExcel(localSeparators: true);
            // With false there is no leading '='; a string given to addArg rather than
            // addStringArg goes in unquoted, as a reference.
            f = new FormulaFormatter("F", false);
            f.addArg("A1");
            f.addArg(1.5);
            Assert.Equal("F(A1;1,5)", f.ToString());
        }

        [Fact]
        public void FormulaWriterTurnsTextWithoutFormulaBackIntoText()
        {
            // With true, the writer yields plain text while no formula part was added, and a
            // formula otherwise.
            var w = new FormulaWriter(true);
            Assert.True(w.empty);
            w.add("Say \"hi\"");
            Assert.False(w.empty);
            Assert.Equal("Say \"hi\"", w.ToString());

            // An empty writer still yields a formula, an empty string literal.
            Assert.Equal("=\"\"", new FormulaWriter(true).ToString());
            // Text starting with -, + or = would be taken by Excel as a formula, so it is written
            // as a string formula instead: -5 becomes ="-5".
            foreach (string s in new[] { "-5", "+5", "=A1" })
            {
                w = new FormulaWriter(true);
                w.add(s);
                Assert.Equal("=\"" + s + "\"", w.ToString());
            }

            // With false the parts are appended raw, with no quoting, whatever their type.
            w = new FormulaWriter(false);
            w.add("a\"b");
            w.add(',');
            w.add(3);
            Assert.Equal("a\"b,3", w.ToString());
        }

        [Fact]
        public void FormulaWriterJoinsFormulaPartsWithAmpersand()
        {
            // Literal runs become quoted strings and each startFormula/endFormula pair an unquoted
            // piece, all joined with & behind one '='.
            var w = new FormulaWriter(true);
            w.add("T ");
            w.startFormula();
            w.add("A1");
            w.endFormula();
            w.startFormula();
            w.add("B1");
            w.endFormula();
            w.add(" K");
            Assert.Equal("=\"T \"&A1&B1&\" K\"", w.ToString());

            // A lone formula part needs no string pieces around it, giving just =A1.
            w = new FormulaWriter(true);
            w.startFormula();
            w.add("A1");
            w.endFormula();
            Assert.Equal("=A1", w.ToString());
        }

        [Fact]
        public void DefaultHeaderFormatterWritesElementsInTypeOrderWithUnitLast()
        {
            Host.NewExcel();
            var wbs = new WBSelection();
            HeaderFormatter h = wbs.GetHeaderFormatter();
            // Elements are added out of order; the default formatter sorts them as property,
            // phase, compound, puts the unit last in brackets and joins with ", ".
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, "mol/mol"));
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Compound, "Benzene"));
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Composition"));
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, "Liquid"));
            Assert.Equal("Composition, Liquid, Benzene, [mol/mol]", h.ToString());

            h = wbs.GetHeaderFormatter(true);
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Fugacity"));
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Phase, "Vapor"));
            Assert.Equal("Fugacity, Vapor", h.ToString());

            h = wbs.GetHeaderFormatter(true);
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.Property, "Fugacity"));
            // A formula element turns the whole header into a formula: the text before and after
            // is quoted and joined to the call with &.
            var compound = new HeaderFormatterElementFormula(HeaderFormatterElementType.Compound, "CapeOpenCompounds");
            compound.addStringArg("Pkg");
            compound.addArg();
            compound.addArg(1);
            h.add(compound);
            h.add(new HeaderFormatterElementString(HeaderFormatterElementType.UnitOfMeasure, "Pa"));
            Assert.Equal("=\"Fugacity, \"&CapeOpenCompounds(\"Pkg\",,1)&\", [Pa]\"", h.ToString());
        }
    }
}
