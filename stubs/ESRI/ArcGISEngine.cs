// Stand-in for the ArcGIS Engine runtime (ESRI.ArcGIS), which can't be had here.
// It holds only the names the control point calls. No Engine licence is ever bound:
// BindLicense always throws, so the program keeps EsriLicenseInstalled false and uses
// its picture map.
using System;

namespace ESRI.ArcGIS
{
    public enum ProductCode
    {
        Engine
    }

    public static class RuntimeManager
    {
        public static bool BindLicense(ProductCode code)
        {
            throw new InvalidOperationException("No ArcGIS runtime is installed; the " + code + " licence is refused.");
        }
    }
}

namespace ESRI.ArcGIS.ADF.COMSupport
{
    public static class AOUninitialize
    {
        /// <summary>
        /// Releases the runtime; with no runtime there is nothing to release.
        /// </summary>
        public static void Shutdown()
        {
        }
    }
}
