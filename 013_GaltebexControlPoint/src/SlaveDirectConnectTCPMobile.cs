namespace Galtebex.ControlPoint
{
   using System;
   using System.Windows.Forms;
   using Galtebex.SerialLibrary;
   using Galtebex.ControlPointLibrary;
   using Galtebex.Utilities;
   using SocketTools;

   /// <summary>
   /// TCP link for one mobile site. It also sends site data whenever the heading or location
   /// changes.
   /// </summary>
   public class SlaveDirectConnectTCPMobile : SlaveDirectConnectTCP
   {
      public SlaveDirectConnectTCPMobile(LocalActiveMobileSite site) :
         base (site)
      {
			// The configured slave name replaces the site name whenever it is set.
			if(OptionsDialog.SlaveName != string.Empty) //guarantees that we always use the base station name even after the user restarts the slave program
				site.Name = OptionsDialog.SlaveName;
			site.HeadingChanged += new EventHandler(site_DataChanged);
         site.LocationChanged += new EventHandler(site_DataChanged);
      }

      public SlaveDirectConnectTCPMobile(MPTMobileSite site) :
         base (site)
      {
			if(OptionsDialog.SlaveName != string.Empty) //guarantees that we always use the base station name even after the user restarts the slave program
				site.Name = OptionsDialog.SlaveName;
			site.HeadingChanged += new EventHandler(site_DataChanged);
         site.LocationChanged += new EventHandler(site_DataChanged);
      }
      
      void site_DataChanged(object sender, EventArgs e)
      {
         SendSiteDataToNCS(sender as LocalSite);
      }
   }
}
