namespace Galtebex.ControlPoint
{
   using System;
   using Galtebex.ControlPointLibrary;

   /// <summary>
   /// UDP link for one mobile site, which also sends on heading or location changes.
   /// </summary>
   public class SlaveDirectConnectUDPMobile : SlaveDirectConnectUDP
   {

      public SlaveDirectConnectUDPMobile(LocalActiveMobileSite site) :
         base(site)
      {
			if(Galtebex.Utilities.OptionsDialog.SlaveName != string.Empty) //guarantees that we always use the base station name even after the user restarts the slave program
				site.Name = Galtebex.Utilities.OptionsDialog.SlaveName;
         site.HeadingChanged += new EventHandler(site_DataChanged);
         site.LocationChanged += new EventHandler(site_DataChanged);
      }

      public SlaveDirectConnectUDPMobile(MPTMobileSite site) :
         base(site)
      {
			if(Galtebex.Utilities.OptionsDialog.SlaveName != string.Empty) //guarantees that we always use the base station name even after the user restarts the slave program
				site.Name = Galtebex.Utilities.OptionsDialog.SlaveName;
         site.HeadingChanged += new EventHandler(site_DataChanged);
         site.LocationChanged += new EventHandler(site_DataChanged);
      }

      void site_DataChanged(object sender, EventArgs e)
      {
         SendSiteDataToNCS(sender as LocalSite);
      }
      
      /// <summary>
      /// Assumes the list holds the site passed to the constructor; an empty list throws here.
      /// </summary>
      public override void Dispose()
      {
         LocalSite s = slaveSiteList[0];
         if(s is LocalActiveMobileSite)
         {
            (s as LocalActiveMobileSite).HeadingChanged -= new EventHandler(site_DataChanged);
            (s as LocalActiveMobileSite).LocationChanged -= new EventHandler(site_DataChanged);
         }

         if(s is MPTMobileSite)
         {
            (s as MPTMobileSite).HeadingChanged -= new EventHandler(site_DataChanged);
            (s as MPTMobileSite).LocationChanged -= new EventHandler(site_DataChanged);
         }
         base.Dispose();
      }
   }
}
