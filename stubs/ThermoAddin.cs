// Stand-in for the type library of the native add-in that serves the thermo calculations
// (CAPEOPENThermoAddin): the services interface the add-in calls, its enumerations, and the class
// that implements the services on top of the stand-in property package in PropertyPackage.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyPackages;
using Package = PropertyPackages.RegularSolutionPackage;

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

        string[] GetCompoundList(string packageName);
        string[] GetPhaseList(string packageName);
        string[] GetEquilibriumConditionList(string packageName);
        string[] GetTwoPhasePropertyList(string packageName);
    }


    public class ExcelCAPEOPENImportVSTOServices : IExcelCAPEOPENImportVSTOServices
    {
        class PropInfo
        {
            internal string Molar, Mass;
            internal EnumPropertyType Type;
            internal EnumDerivativeType Derivative;
            internal int Rank;
        }

        static PropInfo Info(string molar, string mass, EnumPropertyType type, int rank, bool derivative = false)
        {
            return new PropInfo { Molar = molar, Mass = mass, Type = type, Rank = rank, Derivative = derivative ? EnumDerivativeType.Derivative_MolFraction : EnumDerivativeType.Derivative_None };
        }

        const EnumPropertyType SinglePhase = EnumPropertyType.PropType_SinglePhase, TwoPhase = EnumPropertyType.PropType_TwoPhase;

        static readonly Dictionary<string, PropInfo> properties = new Dictionary<string, PropInfo>(StringComparer.OrdinalIgnoreCase)
        {
            { "temperature", Info("K", "K", EnumPropertyType.PropType_Temperature, 0) },
            { "pressure", Info("Pa", "Pa", EnumPropertyType.PropType_Pressure, 0) },
            { "vaporFraction", Info("mol/mol", "kg/kg", SinglePhase, 0) },
            { "volume", Info("m3/mol", "m3/kg", SinglePhase, 0) },
            { "enthalpy", Info("J/mol", "J/kg", SinglePhase, 0) },
            { "entropy", Info("J/mol/K", "J/kg/K", SinglePhase, 0) },
            { "fugacity", Info("Pa", "Pa", SinglePhase, 1) },
            { "surfaceTension", Info("N/m", "N/m", TwoPhase, 0) },
            { "kvalue", Info("", "", TwoPhase, 1) },
            { "logKvalue", Info("", "", TwoPhase, 1) },
            { "surfaceTension.Dmolfraction", Info("N/m", "N/m", TwoPhase, 1, true) },
            { "kvalue.Dmolfraction", Info("", "", TwoPhase, 2, true) },
            { "logKvalue.Dmolfraction", Info("", "", TwoPhase, 2, true) },
        };

        static readonly string[] flashOptions = { "overallResults", "noPhaseResults", "noTemperature", "noPressure",
            "noPhaseFraction", "noComposition", "volume", "enthalpy", "entropy", "fugacity", "Normal", "Retrograde" };

        static PropInfo Property(string name)
        {
            PropInfo info;
            if (name == null || !properties.TryGetValue(name, out info)) throw new ArgumentException("Unknown property: " + name);
            return info;
        }

        public void GetPropInfo(string propName, out string molarUnit, out string massUnit, out EnumPropertyType propType,
            out EnumDerivativeType derivativeType, out int dimensionality, out int compoundRank,
            out bool appliesToOverallPhase, out bool hasDerivatives)
        {
            PropInfo info = Property(propName);
            molarUnit = info.Molar;
            massUnit = info.Mass;
            propType = info.Type;
            derivativeType = info.Derivative;
            dimensionality = compoundRank = info.Rank;
            appliesToOverallPhase = info.Type != TwoPhase;
            hasDerivatives = info.Derivative != EnumDerivativeType.Derivative_None;
        }

        static void CheckPackage(string packageName)
        {
            if (packageName != Package.Name) throw new ArgumentException("Unknown package: " + packageName);
        }

        public string[] GetCompoundList(string packageName)
        {
            CheckPackage(packageName);
            return Package.Compounds.Select(c => c.Name).ToArray();
        }

        public string[] GetPhaseList(string packageName)
        {
            CheckPackage(packageName);
            return (string[])Package.Phases.Clone();
        }

        public string[] GetEquilibriumConditionList(string packageName)
        {
            CheckPackage(packageName);
            return new[] { "temperature", "pressure", "vaporFraction" };
        }

        public string[] GetTwoPhasePropertyList(string packageName)
        {
            CheckPackage(packageName);
            return properties.Where(p => p.Value.Type == TwoPhase).Select(p => p.Key).ToArray();
        }

        static bool MassBasis(string basis)
        {
            if (string.Equals(basis, "mass", StringComparison.OrdinalIgnoreCase)) return true;
            if (string.Equals(basis, "mole", StringComparison.OrdinalIgnoreCase)) return false;
            throw new ArgumentException("Unknown basis: " + basis);
        }

        /// <summary>Normalized mole fractions from mole or mass fractions.</summary>
        static double[] MoleFractions(double[] composition, bool mass)
        {
            int n = Package.Compounds.Length;
            if (composition == null || composition.Length != n) throw new ArgumentException("Composition must have " + n + " values");
            double[] moles = composition.Select((c, i) => mass ? c / Package.Compounds[i].M : c).ToArray();
            double sum = moles.Sum();
            if (!(sum > 0)) throw new ArgumentException("Composition must sum to a positive number");
            return moles.Select(m => m / sum).ToArray();
        }

        static double MolarMass(double[] x)
        {
            return x.Select((xi, i) => xi * Package.Compounds[i].M).Sum();
        }

        static double[] InBasis(double[] x, bool mass)
        {
            double m = MolarMass(x);
            return mass ? x.Select((xi, i) => xi * Package.Compounds[i].M / m).ToArray() : x;
        }

        static double[] PhaseProperty(string property, string phase, double[] x, double T, double P, bool mass)
        {
            double perKg = mass ? 1 / MolarMass(x) : 1;
            switch (property)
            {
                case "volume": return new[] { Package.Volume(phase, x, T, P) * perKg };
                case "enthalpy": return new[] { Package.Enthalpy(phase, x, T, P) * perKg };
                case "entropy": return new[] { Package.Entropy(phase, x, T, P) * perKg };
                default: return Package.Fugacity(phase, x, T, P);
            }
        }

        /// <summary>
        /// A flash at two of temperature, pressure and vaporFraction. "horizontal" gives a 0-based
        /// object[]: T, P, the overall properties, then per phase its fraction, composition and
        /// properties. "matrix" gives a 1-based object[rows, cols]: the overall row when asked,
        /// then one row per phase; columns T, P, fraction, composition, properties. Bad input
        /// gives a string that says what is wrong.
        /// </summary>
        public object CapeOpenPhaseEquilibrium(string packageName, double[] composition, string condition1, double value1,
            string condition2, double value2, string basis, string options, string reserved, string layout)
        {
            try
            {
                CheckPackage(packageName);
                bool mass = MassBasis(basis);
                double[] z = MoleFractions(composition, mass);
                var flags = new List<string>();
                foreach (string o in (options ?? "").Split(',').Select(o => o.Trim()).Where(o => o.Length > 0))
                {
                    string flag = flashOptions.FirstOrDefault(f => string.Equals(f, o, StringComparison.OrdinalIgnoreCase));
                    if (flag == null) throw new ArgumentException("Unknown option: " + o);
                    flags.Add(flag);
                }
                if (flags.Contains("Retrograde")) throw new ArgumentException("This package has no retrograde solutions");
                var props = flags.Where(f => f == "volume" || f == "enthalpy" || f == "entropy" || f == "fugacity").ToList();

                double T = double.NaN, P = double.NaN, fraction = double.NaN;
                foreach (var condition in new[] { Tuple.Create(condition1, value1), Tuple.Create(condition2, value2) })
                {
                    string name = (condition.Item1 ?? "").ToLowerInvariant();
                    double v = condition.Item2;
                    if (name == "temperature" && double.IsNaN(T) && v > 0) T = v;
                    else if (name == "pressure" && double.IsNaN(P) && v > 0) P = v;
                    else if (name == "vaporfraction" && double.IsNaN(fraction) && v >= 0 && v <= 1) fraction = v;
                    else throw new ArgumentException("Invalid condition " + condition.Item1 + " = " + v);
                }

                FlashResult r = Package.Flash(z, T, P, fraction);
                // A vapour fraction in kg/kg: the molar one that gives it, by successive substitution.
                for (int i = 0; mass && r != null && !double.IsNaN(fraction) && fraction > 0 && fraction < 1 && i < 100; i++)
                {
                    double molar = Math.Min(1, fraction * MolarMass(z) / MolarMass(r.Y));
                    if (Math.Abs(molar - r.VaporFraction) < 1e-12) break;
                    r = Package.Flash(z, T, P, molar);
                }
                if (r == null) throw new ArgumentException("No solution");

                string[] phases = Package.Phases;
                double[][] compositions = { r.Y, r.X };
                double[] molarFractions = { r.VaporFraction, 1 - r.VaporFraction };
                double[] fractions = molarFractions.Select((b, p) => mass ? b * MolarMass(compositions[p]) / MolarMass(z) : b).ToArray();
                Func<string, int, double[]> value = (prop, p) => PhaseProperty(prop, phases[p], compositions[p], r.T, r.P, mass);
                Func<string, double[]> overall = prop => Enumerable.Range(0, phases.Length)
                    .Select(p => value(prop, p).Select(v => v * fractions[p]).ToArray())
                    .Aggregate((a, b) => a.Select((v, i) => v + b[i]).ToArray());

                bool withT = !flags.Contains("noTemperature"), withP = !flags.Contains("noPressure");
                bool withFraction = !flags.Contains("noPhaseFraction"), withComposition = !flags.Contains("noComposition");
                bool withOverall = flags.Contains("overallResults"), withPhases = !flags.Contains("noPhaseResults");
                Func<double, double[], Func<string, double[]>, IEnumerable<double>> phaseValues = (f, x, prop) =>
                    (withFraction ? new[] { f } : new double[0])
                    .Concat(withComposition ? InBasis(x, mass) : new double[0])
                    .Concat(props.SelectMany(prop));
                var conditions = (withT ? new[] { r.T } : new double[0]).Concat(withP ? new[] { r.P } : new double[0]);

                if (string.Equals(layout, "horizontal", StringComparison.OrdinalIgnoreCase))
                {
                    var values = conditions.Concat(withOverall ? props.SelectMany(overall) : new double[0]);
                    for (int p = 0; withPhases && p < phases.Length; p++)
                    {
                        int phase = p;
                        values = values.Concat(phaseValues(fractions[p], compositions[p], prop => value(prop, phase)));
                    }
                    object[] flat = values.Cast<object>().ToArray();
                    if (flat.Length == 0) throw new ArgumentException("No output");
                    return flat;
                }
                if (!string.Equals(layout, "matrix", StringComparison.OrdinalIgnoreCase)) throw new ArgumentException("Unknown layout: " + layout);
                var rows = new List<double[]>();
                if (withOverall) rows.Add(conditions.Concat(phaseValues(1, z, overall)).ToArray());
                for (int p = 0; withPhases && p < phases.Length; p++)
                {
                    int phase = p;
                    rows.Add(conditions.Concat(phaseValues(fractions[p], compositions[p], prop => value(prop, phase))).ToArray());
                }
                if (rows.Count == 0 || rows[0].Length == 0) throw new ArgumentException("No output");
                var matrix = (object[,])Array.CreateInstance(typeof(object), new[] { rows.Count, rows[0].Length }, new[] { 1, 1 });
                for (int i = 0; i < rows.Count; i++)
                    for (int j = 0; j < rows[i].Length; j++)
                        matrix[i + 1, j + 1] = rows[i][j];
                return matrix;
            }
            catch (ArgumentException e)
            {
                return e.Message;
            }
        }

        static string Phase(string name)
        {
            string phase = Package.Phases.FirstOrDefault(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
            if (phase == null) throw new ArgumentException("Unknown phase: " + name);
            return phase;
        }

        /// <summary>
        /// kvalue = phi(phase 2) / phi(phase 1), each at its own composition; logKvalue its natural
        /// log; surfaceTension from the liquid's composition.
        /// </summary>
        static double[] TwoPhaseValues(string property, string phase1, string phase2, double[] x1, double[] x2, double T, double P)
        {
            if (property == "surfaceTension")
            {
                if (phase1 == phase2) throw new ArgumentException("surfaceTension needs a Vapor and a Liquid phase");
                return new[] { Package.SurfaceTension(phase1 == Package.Liquid ? x1 : x2, T) };
            }
            double[] phi1 = Package.Phi(phase1, x1, T, P), phi2 = Package.Phi(phase2, x2, T, P);
            double[] k = phi2.Select((p, i) => p / phi1[i]).ToArray();
            return property == "kvalue" ? k : k.Select(v => Math.Log(v)).ToArray();
        }

        /// <summary>
        /// Two-phase property between two phases at T and P. Derivatives are taken with respect to
        /// the mole fractions of phase 1, phase 2, or both one block after the other (derivativePhase
        /// 1, 2, 0), by central differences: the derivative's compound slow and the property's
        /// compound fast, swapped when transposed outside a matrix. One value comes back as a
        /// double, more as double[]; bad input as a string. The flat double[] is the only form
        /// served, whatever asDoubles says.
        /// </summary>
        public object CapeOpenTwoPhaseProperty(string packageName, string property, string phase1, string phase2,
            double temperature, double pressure, double[] composition1, double[] composition2, string basis,
            PropertyOrientation orientation, int derivativePhase, bool transposed, bool asDoubles)
        {
            try
            {
                CheckPackage(packageName);
                PropInfo info = Property(property);
                if (info.Type != TwoPhase) throw new ArgumentException("Not a two-phase property: " + property);
                string p1 = Phase(phase1), p2 = Phase(phase2);
                if (!(temperature > 0) || !(pressure > 0)) throw new ArgumentException("Temperature and pressure must be positive");
                bool mass = MassBasis(basis);
                double[] x1 = MoleFractions(composition1, mass), x2 = MoleFractions(composition2, mass);
                string name = properties.Keys.First(k => string.Equals(k, property.Split('.')[0], StringComparison.OrdinalIgnoreCase));
                Func<double[], double[], double[]> f = (a, b) => TwoPhaseValues(name, p1, p2, a, b, temperature, pressure);

                double[] result;
                if (info.Derivative == EnumDerivativeType.Derivative_None)
                {
                    result = f(x1, x2);
                }
                else
                {
                    bool swap = transposed && orientation != PropertyOrientation.Orientation_Matrix;
                    var values = new List<double>();
                    for (int phase = 1; phase <= 2; phase++)
                    {
                        if (derivativePhase != 0 && derivativePhase != phase) continue;
                        int n = x1.Length, m = f(x1, x2).Length;
                        var block = new double[n * m];
                        const double h = 1e-6;
                        for (int d = 0; d < n; d++)
                        {
                            double[] a1 = (double[])x1.Clone(), a2 = (double[])x2.Clone(), b1 = (double[])x1.Clone(), b2 = (double[])x2.Clone();
                            (phase == 1 ? a1 : a2)[d] += h;
                            (phase == 1 ? b1 : b2)[d] -= h;
                            double[] up = f(a1, a2), down = f(b1, b2);
                            for (int i = 0; i < m; i++)
                                block[swap ? i * n + d : d * m + i] = (up[i] - down[i]) / (2 * h);
                        }
                        values.AddRange(block);
                    }
                    result = values.ToArray();
                }
                return result.Length == 1 ? (object)result[0] : result;
            }
            catch (ArgumentException e)
            {
                return e.Message;
            }
        }

        /// <summary>A stand-in Range's values, as Evaluate gives them.</summary>
        public object ValueFromRange(object range)
        {
            return ((Microsoft.Office.Interop.Excel.Range)range).Value2;
        }
    }
}
