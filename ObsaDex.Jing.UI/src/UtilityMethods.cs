/*
 * Opens web pages in the user's default handler: OpenPurchasePageFor builds the purchase redirect
 * address and passes it to LaunchUri, which starts it through the shell and reports any failure in
 * a warning dialog instead of throwing.
 */
using System;
using System.Diagnostics;

namespace ObsaDex.Jing.UI
{
    public static class UtilityMethods
    {
        #region Member methods
        /// <summary>
        /// Launches our purchase page, and adds masterSC so that the users will be able to purchase the product
        /// on a non-SCC master account.
        /// </summary>
        /// <param name="masterSCEmail">The master SCC id.</param>
        public static void OpenPurchasePageFor(string masterSCEmail)
        {
            string jingVer = Program.Instance.Version.ToString(3);
            Uri purchasePage = Engine.JingDefines.PurchasePageUri;
            Uri jingParams = new Uri(String.Format(@"/redirect.asp?target=buynow&product=jing&lang=enu&ver={0}&os=windows&email={1}",
                jingVer, Uri.EscapeDataString(masterSCEmail ?? string.Empty)), UriKind.Relative);
            // The leading slash in the relative part replaces the whole base path, so any path on
            // PurchasePageUri is dropped and only its scheme and host remain before redirect.asp.
            Uri purchasePageEmail = new Uri(purchasePage, jingParams);
            LaunchUri(purchasePageEmail);
        }
        /// <summary>
        /// Helper to open a URI in a browser.
        /// </summary>
        /// <param name="uriToLaunch"></param>
        public static void LaunchUri(Uri uriToLaunch)
        {
            LaunchUri(uriToLaunch.AbsoluteUri);
        }
        /// <summary>
        /// Launches a Web page based on the Uri.
        /// </summary>
        /// <param name="uriToLaunch"></param>
        public static void LaunchUri(string uriToLaunch)
        {
            try
            {
                // Going through the shell opens the default browser for a URL.
                Process.Start(new ProcessStartInfo(uriToLaunch) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                string errorMsg = App.GetResourceString("UrlLaunchError");
                WarningWithDetails w = new WarningWithDetails(errorMsg, e);
                w.ShowDialog();
            }
        }
        #endregion
    }
}
