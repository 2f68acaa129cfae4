/*
 * Each test starts from Host.NewExcel, with localSeparators switching to a comma as the decimal
 * separator and a semicolon between array elements, and Host.Set fills cells from "address=value"
 * strings; the assertions then check ExcelFormatting's text output and the numbers it reads back
 * from constants, cell references and ranges, and errors are checked by their exception message.
 */
using System;
using CAPE_OPEN_Thermo;
using Xunit;

namespace Tests
{
    public class ExcelFormattingTests
    {
        [Fact]
        public void DoublesAreWrittenWithExcelsSeparators()
        {
            Host.NewExcel();
            Assert.Equal("1234567.5", ExcelFormatting.FormatDouble(1234567.5));
            Assert.Equal("{0.3,-1.5}", ExcelFormatting.FormatDoubleArray(new[] { 0.3, -1.5 }));
            Assert.Equal("{}", ExcelFormatting.FormatDoubleArray(new double[0]));

            // With local separators, -1234567.5 is expected as "-1234567,5", and the array 0.3, 2
            // as "{0,3;2}".
            Host.NewExcel(localSeparators: true);
            Assert.Equal("-1234567,5", ExcelFormatting.FormatDouble(-1234567.5));
            Assert.Equal("{0,3;2}", ExcelFormatting.FormatDoubleArray(new[] { 0.3, 2 }));
        }

        [Fact]
        public void EvaluateDoubleReadsNumbersCellsAndOneElementArrays()
        {
            var wb = Host.NewExcel(localSeparators: true);
            Host.Set(wb, "A1=350,5", "A2=text");
            Assert.Equal(101325.5, ExcelFormatting.EvaluateDouble("101325,5"));
            Assert.Equal(350.5, ExcelFormatting.EvaluateDouble("$A$1"));
            // Under the comma decimal separator "{0,25}" is one element, 0.25, not two numbers.
            Assert.Equal(0.25, ExcelFormatting.EvaluateDouble("{0,25}"));
            Assert.Equal("Value must be real number", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDouble("A2")).Message);
            Assert.Equal("No value specified", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDouble("")).Message);
        }

        [Fact]
        public void ExcelErrorValuesBecomeTheirErrorText()
        {
            Host.NewExcel();
            Assert.Equal("#NAME?", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDouble("nosuchname")).Message);
            Assert.Equal("#NAME?", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("nosuchname", 2)).Message);
            Assert.Equal("#REF!", Assert.Throws<Exception>(() => ExcelFormatting.ThrowExceptionForInt(unchecked((int)0x800A07E7))).Message);
            Assert.Equal("#N/A", Assert.Throws<Exception>(() => ExcelFormatting.ThrowExceptionForInt(unchecked((int)0x800A07FA))).Message);
        }

        [Fact]
        public void EvaluateDoubleArrayReadsArrayConstantsRowsAndColumns()
        {
            var wb = Host.NewExcel();
            Host.Set(wb, "A3=0.3", "A4=0.3", "A5=0.4", "B3=1", "C3=2", "B4=x");
            Assert.Equal(new[] { 0.3, 0.7 }, ExcelFormatting.EvaluateDoubleArray("{0.3,0.7}", 2));
            Assert.Equal(new[] { 0.3, 0.3, 0.4 }, ExcelFormatting.EvaluateDoubleArray("A3:A5", 3));
            // A one-row range is read across the row into the same flat array a column gives.
            Assert.Equal(new[] { 0.3, 1, 2 }, ExcelFormatting.EvaluateDoubleArray("A3:C3", 3));
            Assert.Equal(new[] { 5.0 }, ExcelFormatting.EvaluateDoubleArray("5", 1));
        }

        [Fact]
        public void EvaluateDoubleArrayRejectsWrongShapesAndValues()
        {
            var wb = Host.NewExcel();
            Host.Set(wb, "A3=0.3", "A4=0.3", "A5=0.4", "B3=1", "B4=x");
            Assert.Equal("Unexpected number of values", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("A3:A5", 2)).Message);
            Assert.Equal("Unexpected number of values", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("{1,2,3}", 2)).Message);
            // A3:B4 spans two rows and two columns, with text in B4, and the expected message is
            // the shape one.
            Assert.Equal("Value must be real array", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("A3:B4", 2)).Message);
            // B3:B4 has the two values asked for, but B4 holds text, so the element check fails.
            Assert.Equal("Array contains non-real elements", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("B3:B4", 2)).Message);
            // The same constant "5" read as one value is accepted in the test above; asking for
            // two gives the shape message.
            Assert.Equal("Value must be real array", Assert.Throws<Exception>(() => ExcelFormatting.EvaluateDoubleArray("5", 2)).Message);
        }
    }
}
