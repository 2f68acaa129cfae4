/*
 * Finds CAPE-OPEN thermodynamic servers registered on the machine and lists the property packages
 * each one offers. getPPList scans the class entries under HKEY_CLASSES_ROOT\CLSID once. It
 * records every class registered in one of two implemented categories as a PPInfo with its CLSID,
 * type and display name, and keeps the array for later calls. PPInfo.getPackageList creates a
 * package manager's COM object to ask it for its package names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace CAPE_OPEN_Thermo
{
    class PPInfo
    {
        public Guid g;
        public String name;
        public CAPEOPENThermoAddin.CAPEOPENPackageManagerType type;
        String[] packageList;
        public override string ToString()
        {
            return name;
        }
        public String[] getPackageList()
        {
            if (packageList == null)
            {
                // Types other than the two handled here leave packageList null. Null is then
                // returned, and the switch runs again on each call.
                switch (type)
                {
                    case CAPEOPENThermoAddin.CAPEOPENPackageManagerType.StandAlonePackage11:
                        packageList = new string[] { "<Stand-Alone>" };
                        break;
                    case CAPEOPENThermoAddin.CAPEOPENPackageManagerType.PropertyPackageManager11:
                        try
                        {
                            var m = (CAPEOPEN110.ICapeThermoPropertyPackageManager)Activator.CreateInstance(Type.GetTypeFromCLSID(g));
                            CAPEOPEN110.ICapeUtilities u = null;
                            // Initialize and Terminate are called only when the object supports
                            // ICapeUtilities. The finally block terminates and releases the object
                            // even when the list call throws.
                            if (m is CAPEOPEN110.ICapeUtilities)
                            {
                                u = (CAPEOPEN110.ICapeUtilities)m;
                                u.Initialize();
                            }
                            try
                            {
                                packageList = m.GetPropertyPackageList();
                            }
                            finally
                            {
                                if (u != null)
                                {
                                    u.Terminate();
                                }
                                if (Marshal.IsComObject(m))
                                {
                                    Marshal.ReleaseComObject(m);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure, including a class that cannot be created, yields an
                            // empty list, which is cached like a real one.
                            packageList = new String[0];
                        }
                        break;
                }
            }
            return packageList;
        }
    }

    class PPEnumerator
    {
        static PPInfo[] ppList;
        public static PPInfo[] getPPList()
        {
            if (ppList == null)
            {
                var tlist = new List<CAPEOPENThermoAddin.CAPEOPENPackageManagerType>() {
                    CAPEOPENThermoAddin.CAPEOPENPackageManagerType.PropertyPackageManager11,
                    CAPEOPENThermoAddin.CAPEOPENPackageManagerType.StandAlonePackage11,
                };
                // The category ids pair with tlist by index: idlist[i] marks type tlist[i].
                var idlist = new List<String>() { "{CF51E383-0110-4ed8-ACB7-B50CFDE6908E}", "{CF51E384-0110-4ed8-ACB7-B50CFDE6908E}" };
                var l = new List<PPInfo>();
                var clsid = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID");
                foreach (var s in clsid.GetSubKeyNames())
                {
                    Guid g;
                    if (Guid.TryParse(s, out g))
                    {
                        var k1 = clsid.OpenSubKey(s);
                        var k2 = k1.OpenSubKey("Implemented Categories");
                        if (k2 != null)
                        {
                            // A class registered in both categories yields two PPInfo entries, one
                            // per type.
                            for (int i = 0; i < tlist.Count; i++)
                            {
                                if (k2.OpenSubKey(idlist[i]) != null)
                                {
                                    var info = new PPInfo();
                                    info.g = g;
                                    info.type = tlist[i];
                                    var cd = k1.OpenSubKey("CapeDescription");
                                    if (cd != null) info.name = (String)cd.GetValue("Name");
                                    // OpenSubKey returns null for an absent key, so GetValue
                                    // throws and the catch moves on to the next fallback. Names
                                    // are tried in this order: CapeDescription Name,
                                    // version-independent ProgID, ProgID, the class key's default
                                    // value, then the CLSID string.
                                    try
                                    {
                                        if (String.IsNullOrEmpty(info.name))
                                            info.name = (String)k1.OpenSubKey("VersionIndependentProgID").GetValue("");
                                    }
                                    catch (Exception) { }
                                    try
                                    {
                                        if (String.IsNullOrEmpty(info.name))
                                            info.name = (String)k1.OpenSubKey("ProgID").GetValue("");
                                    }
                                    catch (Exception) { }
                                    if (String.IsNullOrEmpty(info.name))
                                        info.name = (String)k1.GetValue("");
                                    if (String.IsNullOrEmpty(info.name))
                                        info.name = info.g.ToString();
                                    l.Add(info);
                                }
                            }
                            k2.Close();
                        }
                        k1.Close();
                    }
                }
                // The list is held in a static field that nothing resets, so the registry is
                // scanned only once per process.
                ppList = l.ToArray();
            }
            return ppList;
        }
    }
}
