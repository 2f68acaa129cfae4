// Stand-in for a stand-alone CAPE-OPEN 1.1 property package: n-hexane, benzene and toluene with
// handbook constants, an ideal-gas vapour and a regular-solution (Scatchard-Hildebrand) liquid,
// its phase equilibrium and phase properties. Register() enters it in the registry as a
// package's installer does.
using System;
using System.Linq;
using Microsoft.Win32;

namespace PropertyPackages
{
    public class Compound
    {
        public string Name;
        /// <summary>Molar mass, kg/mol.</summary>
        public double M;
        /// <summary>Antoine constants: log10(P/mmHg) = A - B / (C + t/°C).</summary>
        public double A, B, C;
        /// <summary>Liquid molar volume at 25 °C, m3/mol; solubility parameter, Pa^0.5.</summary>
        public double VL, Delta;
        /// <summary>Ideal-gas heat capacity, J/mol/K: a + bT + cT² + dT³.</summary>
        public double Cpa, Cpb, Cpc, Cpd;
        /// <summary>Normal boiling point and critical temperature, K; heat of vaporization at Tb, J/mol.</summary>
        public double Tb, Tc, HvTb;
        /// <summary>Surface tension at 20 °C, N/m.</summary>
        public double Sigma20;

        public double Psat(double T)
        {
            return 133.322368 * Math.Pow(10, A - B / (C + T - 273.15));
        }

        /// <summary>Ideal-gas enthalpy from 298.15 K, J/mol.</summary>
        public double Hig(double T)
        {
            double T0 = RegularSolutionPackage.T0;
            return Cpa * (T - T0) + Cpb / 2 * (T * T - T0 * T0) + Cpc / 3 * (Math.Pow(T, 3) - Math.Pow(T0, 3)) + Cpd / 4 * (Math.Pow(T, 4) - Math.Pow(T0, 4));
        }

        /// <summary>Ideal-gas entropy from 298.15 K at the same pressure, J/mol/K.</summary>
        public double Sig(double T)
        {
            double T0 = RegularSolutionPackage.T0;
            return Cpa * Math.Log(T / T0) + Cpb * (T - T0) + Cpc / 2 * (T * T - T0 * T0) + Cpd / 3 * (Math.Pow(T, 3) - Math.Pow(T0, 3));
        }

        /// <summary>Heat of vaporization by Watson's rule, J/mol.</summary>
        public double Hvap(double T)
        {
            return T >= Tc ? 0 : HvTb * Math.Pow((Tc - T) / (Tc - Tb), 0.38);
        }

        /// <summary>Surface tension, N/m, scaled with (Tc - T)^(11/9).</summary>
        public double Sigma(double T)
        {
            return T >= Tc ? 0 : Sigma20 * Math.Pow((Tc - T) / (Tc - 293.15), 11.0 / 9.0);
        }
    }

    /// <summary>An equilibrium state: vapour fraction (mol/mol) and the phase compositions.</summary>
    public class FlashResult
    {
        public double T, P, VaporFraction;
        public double[] X, Y;
    }

    public static class RegularSolutionPackage
    {
        public const string Name = "Hydrocarbons (regular solution)";
        public static readonly Guid Clsid = new Guid("6f1c2a8e-5b3d-4c47-9e21-7a0d3b9c4e51");
        public const string Vapor = "Vapor", Liquid = "Liquid";
        public const double R = 8.314462618, T0 = 298.15, P0 = 101325;

        public static readonly Compound[] Compounds =
        {
            new Compound { Name = "n-Hexane", M = 0.08618, A = 6.87601, B = 1171.17, C = 224.41, VL = 131.6e-6, Delta = 14.9e3,
                Cpa = -4.413, Cpb = 0.5820, Cpc = -3.119e-4, Cpd = 6.494e-8, Tb = 341.9, Tc = 507.6, HvTb = 28850, Sigma20 = 0.01843 },
            new Compound { Name = "Benzene", M = 0.07811, A = 6.90565, B = 1211.033, C = 220.79, VL = 89.4e-6, Delta = 18.8e3,
                Cpa = -33.92, Cpb = 0.4739, Cpc = -3.017e-4, Cpd = 7.130e-8, Tb = 353.2, Tc = 562.2, HvTb = 30720, Sigma20 = 0.02888 },
            new Compound { Name = "Toluene", M = 0.09214, A = 6.95464, B = 1344.8, C = 219.482, VL = 106.8e-6, Delta = 18.2e3,
                Cpa = -24.35, Cpb = 0.5125, Cpc = -2.765e-4, Cpd = 4.911e-8, Tb = 383.8, Tc = 591.8, HvTb = 33180, Sigma20 = 0.02852 },
        };

        public static readonly string[] Phases = { Vapor, Liquid };

        /// <summary>HKCR\CLSID\{clsid}: the stand-alone package category and CapeDescription Name.</summary>
        public static void Register()
        {
            using (var key = Registry.ClassesRoot.CreateSubKey(@"CLSID\{" + Clsid.ToString().ToUpperInvariant() + "}"))
            {
                key.SetValue("", Name);
                key.CreateSubKey(@"Implemented Categories\{CF51E384-0110-4ed8-ACB7-B50CFDE6908E}").Close();
                using (var description = key.CreateSubKey("CapeDescription"))
                {
                    description.SetValue("Name", Name);
                }
            }
        }

        /// <summary>Scatchard-Hildebrand activity coefficients from volume fractions.</summary>
        public static double[] Gamma(double[] x, double T)
        {
            double v = x.Select((xi, i) => xi * Compounds[i].VL).Sum();
            double deltaMix = x.Select((xi, i) => xi * Compounds[i].VL * Compounds[i].Delta).Sum() / v;
            return Compounds.Select(c => Math.Exp(c.VL * Math.Pow(c.Delta - deltaMix, 2) / (R * T))).ToArray();
        }

        /// <summary>Fugacity coefficient: 1 in the ideal-gas vapour, gamma Psat / P in the liquid.</summary>
        public static double[] Phi(string phase, double[] x, double T, double P)
        {
            if (phase == Vapor) return x.Select(_ => 1.0).ToArray();
            double[] g = Gamma(x, T);
            return g.Select((gi, i) => gi * Compounds[i].Psat(T) / P).ToArray();
        }

        static double[] K(double[] x, double T, double P)
        {
            return Phi(Liquid, x, T, P);
        }

        static double[] Normalize(double[] v)
        {
            double s = v.Sum();
            return v.Select(e => e / s).ToArray();
        }

        /// <summary>Rachford-Rice sum for vapour fraction beta.</summary>
        static double RachfordRice(double[] z, double[] k, double beta)
        {
            return z.Select((zi, i) => zi * (k[i] - 1) / (1 + beta * (k[i] - 1))).Sum();
        }

        /// <summary>Root of a decreasing function between lo and hi by bisection.</summary>
        static double Bisect(Func<double, double> f, double lo, double hi)
        {
            for (int i = 0; i < 200; i++)
            {
                double mid = 0.5 * (lo + hi);
                if (f(mid) > 0) lo = mid; else hi = mid;
            }
            return 0.5 * (lo + hi);
        }

        /// <summary>
        /// Flash at two of T, P and vapour fraction, the unknown one NaN: successive substitution
        /// on the liquid composition that the activity coefficients depend on. A phase absent at
        /// equilibrium has fraction 0 and its incipient composition. Null when no solution exists
        /// between 150 and 700 K or the iteration does not converge.
        /// </summary>
        public static FlashResult Flash(double[] z, double T, double P, double beta)
        {
            bool findBeta = double.IsNaN(beta), findP = double.IsNaN(P), findT = double.IsNaN(T);
            double[] x = (double[])z.Clone();
            for (int iteration = 0; iteration < 500; iteration++)
            {
                double[] xFixed = x;
                if (findP)
                {
                    double[] gammaPsat = K(xFixed, T, 1);
                    P = Math.Exp(Bisect(lnP => RachfordRice(z, gammaPsat.Select(a => a / Math.Exp(lnP)).ToArray(), beta),
                        Math.Log(gammaPsat.Min()), Math.Log(gammaPsat.Max())));
                }
                else if (findT)
                {
                    Func<double, double> f = t => -RachfordRice(z, K(xFixed, t, P), beta);
                    if (f(150) < 0 || f(700) > 0) return null;
                    T = Bisect(f, 150, 700);
                }
                double[] k = K(xFixed, T, P);
                if (findBeta)
                {
                    beta = RachfordRice(z, k, 0) <= 0 ? 0 : RachfordRice(z, k, 1) >= 0 ? 1 : Bisect(b => RachfordRice(z, k, b), 0, 1);
                }
                double[] xNew = beta == 0 ? (double[])z.Clone()
                    : Normalize(z.Select((zi, i) => zi / (beta == 1 ? k[i] : 1 + beta * (k[i] - 1))).ToArray());
                if (xNew.Select((xi, i) => Math.Abs(xi - x[i])).Max() < 1e-12)
                {
                    return Result(z, xNew, K(xNew, T, P), T, P, beta);
                }
                x = xNew;
            }
            return null;
        }

        static FlashResult Result(double[] z, double[] x, double[] k, double T, double P, double beta)
        {
            double[] y = beta == 1 ? (double[])z.Clone() : Normalize(x.Select((xi, i) => k[i] * xi).ToArray());
            return new FlashResult { T = T, P = P, VaporFraction = beta, X = x, Y = y };
        }

        /// <summary>Molar volume, m3/mol: ideal gas, or the liquid volumes added.</summary>
        public static double Volume(string phase, double[] x, double T, double P)
        {
            return phase == Vapor ? R * T / P : x.Select((xi, i) => xi * Compounds[i].VL).Sum();
        }

        /// <summary>
        /// Molar enthalpy, J/mol, from the ideal gas at 298.15 K; the liquid lies below it by the
        /// heat of vaporization, plus the excess enthalpy (RT sum x ln gamma for a regular solution).
        /// </summary>
        public static double Enthalpy(string phase, double[] x, double T, double P)
        {
            double h = x.Select((xi, i) => xi * Compounds[i].Hig(T)).Sum();
            if (phase == Vapor) return h;
            double[] g = Gamma(x, T);
            return h - x.Select((xi, i) => xi * Compounds[i].Hvap(T)).Sum() + R * T * x.Select((xi, i) => xi * Math.Log(g[i])).Sum();
        }

        /// <summary>
        /// Molar entropy, J/mol/K, from the ideal gas at 298.15 K and 101325 Pa, with ideal mixing;
        /// the liquid is condensed at its vapour pressure, and a regular solution has no excess entropy.
        /// </summary>
        public static double Entropy(string phase, double[] x, double T, double P)
        {
            double s = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] <= 0) continue;
                Compound c = Compounds[i];
                double pure = phase == Vapor ? c.Sig(T) - R * Math.Log(P / P0) : c.Sig(T) - R * Math.Log(c.Psat(T) / P0) - c.Hvap(T) / T;
                s += x[i] * (pure - R * Math.Log(x[i]));
            }
            return s;
        }

        /// <summary>Fugacities, Pa: y P in the vapour, gamma x Psat in the liquid.</summary>
        public static double[] Fugacity(string phase, double[] x, double T, double P)
        {
            double[] phi = Phi(phase, x, T, P);
            return x.Select((xi, i) => phi[i] * xi * P).ToArray();
        }

        /// <summary>Liquid surface tension, N/m: the compounds' mole-fraction average.</summary>
        public static double SurfaceTension(double[] x, double T)
        {
            return x.Select((xi, i) => xi * Compounds[i].Sigma(T)).Sum();
        }
    }
}
