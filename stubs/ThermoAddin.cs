// Stand-in for the type library of the native add-in that serves the thermo calculations
// (CAPEOPENThermoAddin): the services interface the add-in calls, its enumerations, and the class
// that implements the services.
using System;

namespace CAPEOPENThermoAddin
{
    public enum CAPEOPENPackageManagerType { PropertyPackageManager11, StandAlonePackage11 }

    public enum PropertyOrientation { Orientation_Horizontal = 1, Orientation_Vertical = 2, Orientation_Matrix = 3 }

    public enum TwoPhaseDerivatives { Derivatives_BothPhases = 0, Derivatives_Phase1 = 1, Derivatives_Phase2 = 2 }

    public enum EnumPropertyType { PropType_SinglePhase, PropType_TwoPhase, PropType_Temperature, PropType_Pressure }

    public enum EnumDerivativeType { Derivative_None, Derivative_MoleNumber, Derivative_MolFraction }

    public interface IExcelCAPEOPENImportVSTOServices
    {
        /// <summary>
        /// Units per mol and per kg, the property type, the derivative type, the number of array
        /// dimensions, the compound rank (0 one value, 1 one per compound, 2 one per compound pair),
        /// whether an overall value exists, and whether the property is a derivative.
        /// </summary>
        void GetPropInfo(string propName, out string molarUnit, out string massUnit, out EnumPropertyType propType,
            out EnumDerivativeType derivativeType, out int dimensionality, out int compoundRank,
            out bool appliesToOverallPhase, out bool hasDerivatives);

        object CapeOpenPhaseEquilibrium(string packageName, double[] composition, string condition1, double value1,
            string condition2, double value2, string basis, string options, string reserved, string layout);

        object CapeOpenTwoPhaseProperty(string packageName, string property, string phase1, string phase2,
            double temperature, double pressure, double[] composition1, double[] composition2, string basis,
            PropertyOrientation orientation, int derivativePhase, bool transposed, bool asDoubles);

        object ValueFromRange(object range);
    }

    public class ExcelCAPEOPENImportVSTOServices : IExcelCAPEOPENImportVSTOServices
    {
        public void GetPropInfo(string propName, out string molarUnit, out string massUnit, out EnumPropertyType propType,
            out EnumDerivativeType derivativeType, out int dimensionality, out int compoundRank,
            out bool appliesToOverallPhase, out bool hasDerivatives)
        {
            throw new NotImplementedException();
        }

        public object CapeOpenPhaseEquilibrium(string packageName, double[] composition, string condition1, double value1,
            string condition2, double value2, string basis, string options, string reserved, string layout)
        {
            throw new NotImplementedException();
        }

        public object CapeOpenTwoPhaseProperty(string packageName, string property, string phase1, string phase2,
            double temperature, double pressure, double[] composition1, double[] composition2, string basis,
            PropertyOrientation orientation, int derivativePhase, bool transposed, bool asDoubles)
        {
            throw new NotImplementedException();
        }

        public object ValueFromRange(object range)
        {
            return ((Microsoft.Office.Interop.Excel.Range)range).Value2;
        }
    }
}
