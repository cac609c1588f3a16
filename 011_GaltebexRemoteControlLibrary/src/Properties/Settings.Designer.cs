using System.Configuration;

namespace Galtebex.RemoteControlLibrary.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Major version of the remote software a registering mobile must run.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DopRemoteMajorVersion
        {
            get { return ((int)(this["DopRemoteMajorVersion"])); }
        }
        
        /// <summary>
        /// Minor version of the remote software a registering mobile must run.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DopRemoteMinorVersion
        {
            get { return ((int)(this["DopRemoteMinorVersion"])); }
        }
    }
}
