using Microsoft.Office.Interop.Excel;

namespace CAPE_OPEN_Thermo
{
    /// <summary>
    /// The add-in as Excel loads it; Application is the Excel instance it runs in.
    /// </summary>
    public partial class ThisAddIn
    {
        public Application Application { get; private set; }

        public ThisAddIn(Application application)
        {
            Application = application;
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
