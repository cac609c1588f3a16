namespace Galtebex.DopKML
{
    /// <summary>
    /// Writes a file holding one NetworkLink whose Link points to another file.
    /// </summary>
    public class KmlNetworkLinkGenerator : KmlFileGenerator
    {
        /// <summary>
        /// How the Link is refreshed. The default is onChange. (Google Earth implementation defaults to
        /// onInterval).
        /// </summary>
        public enum RefreshMode { onChange, onInterval, onExpire };
        /// <summary>
        /// How the view refresh mode was created. The default is never. (Google Earth implementation defaults
        /// to onStop).
        /// </summary>
        public enum ViewRefreshMode { never, onStop, onRequest, onRegion };

        /// <summary>
        /// Refresh fields stay at their defaults (onChange, never, 0) with the three-argument
        /// constructor.
        /// </summary>
        private string linkFileName;
        private RefreshMode refreshMode;
        private ViewRefreshMode viewRefreshMode;
        private int refreshInterval;
        private int viewRefreshTime;
        private string name;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name to be used for this network link. This name will appear in Google Earth.</param>
        /// <param name="linkFileName">The name of the kml file (include extension ".kml") to be referenced as the destination file.</param>
        /// <param name="fileName">Name (including extension ".kml") of the file to be generated (the NetworkLink file).</param>
        public KmlNetworkLinkGenerator(string name, string linkFileName, string fileName)
            : base(fileName)
        {
            this.linkFileName = linkFileName;
            this.name = name;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name to be used for this network link. This name will appear in Google Earth.</param>
        /// <param name="linkFileName">The name of the kml file (include extension ".kml") to be referenced as the destination file.</param>
        /// <param name="fileName">Name (including extension ".kml") of the file to be generated (the NetworkLink file).</param>
        /// <param name="refreshMode">The refresh mode of this network link.</param>
        /// <param name="refreshInterval">If the refresh mode is onInterval, this specifies how many seconds between each refresh.</param>
        /// <param name="viewRefreshMode">The view refresh mode of this network link.</param>
        /// <param name="viewRefreshTime">If the view refresh mode is onRegion, this specifies how many seconds after the user has followed the link to the region will the view refresh.</param>
        public KmlNetworkLinkGenerator(string name, string linkFileName, string fileName, RefreshMode refreshMode, int refreshInterval,
                                       ViewRefreshMode viewRefreshMode, int viewRefreshTime) : base(fileName)
        {
            this.linkFileName = linkFileName;
            this.name = name;
            this.refreshInterval = refreshInterval;
            this.refreshMode = refreshMode;
            this.viewRefreshMode = viewRefreshMode;
            this.viewRefreshTime = viewRefreshTime;
        }

        public override void GenerateKmlFile()
        {
            // The return value is ignored; if the open fails, the writes below act on a null or
            // closed writer.
            WriteKmlStartDocument();

            writer.WriteStartElement("NetworkLink");
            writer.WriteElementString("name", name);
            writer.WriteStartElement("Link");
            // The link target is written just as given, with no path resolution.
            writer.WriteElementString("href", linkFileName);
            // Refresh and view refresh settings are written whenever either differs from its
            // default (onChange, never). Otherwise none of the four elements is written, so the
            // viewer uses its own defaults.
            if (refreshMode != RefreshMode.onChange || viewRefreshMode != ViewRefreshMode.never)
            {
                writer.WriteElementString("refreshMode", refreshMode.ToString());
                writer.WriteElementString("refreshInterval", refreshInterval.ToString());
                writer.WriteElementString("viewRefreshMode", viewRefreshMode.ToString());
                writer.WriteElementString("viewRefreshTime", viewRefreshTime.ToString());
            }
            writer.WriteEndElement();	// Link
            writer.WriteEndElement();	// NetworkLink

            WriteKmlEndDocument();
        }
    }
}
