using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using CAPEOPENThermoAddin;

namespace CAPE_OPEN_Thermo
{
    /// <summary>
    /// The thermo services of each Excel instance, made on first use and kept.
    /// </summary>
    static class Services
    {
        static Dictionary<Application, IExcelCAPEOPENImportVSTOServices> services = new Dictionary<Application, IExcelCAPEOPENImportVSTOServices>();

        internal static IExcelCAPEOPENImportVSTOServices GetServices(Application application)
        {
            IExcelCAPEOPENImportVSTOServices s;
            if (!services.TryGetValue(application, out s))
            {
                s = new ExcelCAPEOPENImportVSTOServices();
                services[application] = s;
            }
            return s;
        }
    }
}
