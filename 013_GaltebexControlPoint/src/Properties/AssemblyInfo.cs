using System.Reflection;
using System.Runtime.InteropServices;

// Application.ProductName and CompanyName come from here; the ini file and the
// My Documents\Galtebex Systems\SignalTrack folders are named after them.
[assembly: AssemblyTitle("SignalTrack")]
[assembly: AssemblyDescription("Radio direction finding control point")]
[assembly: AssemblyCompany("Galtebex Systems")]
[assembly: AssemblyProduct("SignalTrack")]
[assembly: AssemblyCopyright("Galtebex Systems")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
