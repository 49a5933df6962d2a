/*
 * Reads the per-version registry entries of two companion products and turns each into a
 * ProductInfo holding version, executable path and media folder. GetSnagitInfos looks under the
 * current-user software\obsadex key and GetCamtasiaInfos under the local-machine one; each opens
 * the product key, keeps the subkeys whose names parse as numbers, sorts them numerically in a
 * SortedList and hands each to its per-version reader. A missing key anywhere along the path
 * yields an empty list rather than an error.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;

namespace ObsaDex.Jing.UI
{
   public static class ObsaDexProducts
   {
      #region Member fields

      /// <summary>
      /// Subkey names under the obsadex key; the second is also the folder name under Documents
      /// for that product's media.
      /// </summary>
      private const string snagitRegisterKeyName = "SnagIt";
      private const string camtasiaRegisterKeyName = "Camtasia Studio";

      #endregion

      #region Register key readers
      /// <summary>
      /// Gets Registry key for Obsadex products, values are stored under currentuser in registry.
      /// </summary>
      /// <returns></returns>
      private static RegistryKey GetObsadexCurrentUserRegisterKey()
      {
         // Returns null when either software or obsadex is absent; callers treat null as nothing
         // installed.
         RegistryKey softwareKey, obsadexKey = null;
         softwareKey = Registry.CurrentUser.OpenSubKey("software");
         if (softwareKey != null)
         {
            obsadexKey = softwareKey.OpenSubKey("obsadex");
            softwareKey.Close();
         }
         return obsadexKey;
      }
      /// <summary>
      /// Gets Registry key for Obsadex products, values are stored under LocalMachine in registry.
      /// </summary>
      /// <returns></returns>
      private static RegistryKey GetObsadexLocalMachineRegisterKey()
      {
         RegistryKey softwareKey, obsadexKey = null;
         softwareKey = Registry.LocalMachine.OpenSubKey("software");
         if (softwareKey != null)
         {
            obsadexKey = softwareKey.OpenSubKey("obsadex");
            softwareKey.Close();
         }
         return obsadexKey;
      }
      /// <summary>
      /// Gets the LocalMachine registry key for the passed in product
      /// </summary>
      /// <param name="product">Product name such as "SnagIt", "Camtasia Studio", etc.. </param>
      /// <returns></returns>
      private static RegistryKey GetProductLocalMachineRegisterKey(string product)
      {
         RegistryKey obsadexKey, productKey = null;
         obsadexKey = GetObsadexLocalMachineRegisterKey();
         if (obsadexKey != null)
         {
            productKey = obsadexKey.OpenSubKey(product);
            obsadexKey.Close();

         }
         return productKey;
      }
      /// <summary>
      /// Gets the CurrentUser registry key for the passed in product
      /// </summary>
      /// <param name="product">Product name such as "SnagIt", "Camtasia Studio", etc.. </param>
      /// <returns></returns>
      private static RegistryKey GetProductCurrentUserRegisterKey(string product)
      {
         RegistryKey obsadexKey, productKey = null;
         obsadexKey = GetObsadexCurrentUserRegisterKey();
         if (obsadexKey != null)
         {
            productKey = obsadexKey.OpenSubKey(product);
            obsadexKey.Close();
         }
         return productKey;
      }
      /// <summary>
      /// Returns the name of the sub key (version number) of the newest version that is installed.
      /// </summary>
      /// <param name="productKey"></param>
      /// <returns>String containing the version of the latest product key.</returns>
      private static string GetLatestVersionKeyName(RegistryKey productKey)
      {
         // Picks the subkey whose name has the greatest numeric value; for subkeys 8.1, 9.0 and
         // Defaults it returns 9.0.
         string latestVersionString = string.Empty;
         if (productKey != null)
         {
            //Get all subkeys, and determine which version is the latest.
            string[] keyNames = productKey.GetSubKeyNames();
            // Starting at zero means names parsing to zero or less are never chosen, and the
            // result stays empty when no name qualifies.
            double maxVal = 0;
            double keyVal;
            foreach (string keyname in keyNames)
            {
               if (double.TryParse(keyname, out keyVal))
               {
                  if (keyVal > maxVal)
                  {
                     maxVal = keyVal;
                     latestVersionString = keyname;
                  }

               }
            }
         }
         return latestVersionString;
      }
      /// <summary>
      /// This method returns the default save path used by media products.  In Jing, this is how we determine where to search
      /// for Snagit or Camtasia videos.
      /// </summary>
      /// <param name="version">The version that we are obtaining the default path for.</param>
      /// <returns></returns>
      private static string GetSnagitDefaultMediaPath(Version version)
      {
         string path;
         String basePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
         // Version 9.0 and later uses the shorter folder name under Documents; earlier versions
         // use the catalog folder, so InstallVer 8.2 gives the catalog folder. A null version
         // compares as lower than 9.0 and also takes the catalog branch.
         if (version >= new Version(9,0))
         {
            path = Path.Combine(basePath, "Snagit");
         }
         else
         {
            path = Path.Combine(basePath, "SnagIt Catalog");
         }
         return path;
      }
      /// <summary>
      /// Returns a ProductInfo struct with properties filled in from the VersionKey.
      /// </summary>
      /// <param name="versionKey"></param>
      /// <returns></returns>
      private static ProductInfo GetSnagitInfo(RegistryKey versionKey)
      {
         // Stays a default ProductInfo when versionKey is null or lacks InstallVer or InstallExe,
         // so the caller still receives an entry.
         ProductInfo info = new ProductInfo();
         if (versionKey != null)
         {
            object versionNumberObj = versionKey.GetValue("InstallVer");
            object exePathObj = versionKey.GetValue("InstallExe");
            object mediaPathObj = versionKey.GetValue("CatalogFolder");
            Version version = null;
            if (versionNumberObj != null)
            {
               // InstallVer must be a dotted version string such as 9.1.2; the Version constructor
               // throws on anything else.
               version = new Version(versionNumberObj.ToString());
            }
            // An empty or missing CatalogFolder falls back to the version's default folder under
            // Documents.
            if (string.IsNullOrEmpty((string)mediaPathObj))
            {
               mediaPathObj = GetSnagitDefaultMediaPath(version);
            }

            // Both InstallVer and InstallExe are required; without them the fallback media path
            // computed above is discarded.
            if (version != null && exePathObj != null)
            {
               info.version = version;
               info.exePath = exePathObj.ToString();
               info.mediaFolderPath = mediaPathObj.ToString();
            }
         }
         return info;
      }

      /// <summary>
      /// Returns a list of ProductInfo structs sorted by the Version numbers in ascending order.
      /// </summary>
      /// <returns></returns>
      public static List<ProductInfo> GetSnagitInfos()
      {
         Debug.WriteLine("JING:ObsaDexProducts:Begin GetSnagitInfo");
         List<ProductInfo> infoList = new List<ProductInfo>();

         // This product is read from the current user hive, unlike GetCamtasiaInfos which reads
         // the local machine hive.
         RegistryKey snagitKey = GetProductCurrentUserRegisterKey(snagitRegisterKeyName);
         if (snagitKey != null)
         {
            //Get list of version keys, sorted by the version value.
            string[] keyNames = snagitKey.GetSubKeyNames();
            // Keys are whole numbers, so a subkey named 9 is kept while 9.1 or a non-numeric name
            // is skipped; the SortedList orders them numerically, so 10, 8, 9 become 8, 9, 10.
            SortedList<int, RegistryKey> keyList = new SortedList<int, RegistryKey>();
            for (int i = 0; i < keyNames.Length; i++)
            {
               int version;
               if (Int32.TryParse(keyNames[i], out version))
               {
                  RegistryKey key = snagitKey.OpenSubKey(keyNames[i]);
                  keyList.Add(version, key);
               }
            }
            infoList.Capacity = keyList.Keys.Count;

            // Values are read by index in key order, so the returned list is ascending by version;
            // a version key missing required values still adds a default ProductInfo, giving one
            // entry per numeric subkey.
            for(int key = 0; key < keyList.Keys.Count; key++)
            {
               infoList.Add(GetSnagitInfo(keyList.Values[key]));
               if (keyList.Values[key] != null)
               {
                  keyList.Values[key].Close();
               }
            }
            snagitKey.Close();
         }
         Debug.WriteLine("JING:ObsaDexProducts:End GetSnagitInfo");
         return infoList;
      }
      /// <summary>
      /// Returns a ProductInfo struct with properties filled in from the VersionKey.
      /// </summary>
      /// <param name="versionKey"></param>
      /// <returns></returns>
      private static ProductInfo GetCamtasiaInfo(RegistryKey versionKey)
      {
         ProductInfo info = new ProductInfo();
         if (versionKey != null)
         {
            object versionNumberObj = versionKey.GetValue("InstallVer");
            object exePathObj = versionKey.GetValue("InstallExe");
            // The media folder is always Documents plus the product's key name, never read from
            // the registry.
            String mediaPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), camtasiaRegisterKeyName);

            // InstallVer and InstallExe are both needed; otherwise a default ProductInfo is
            // returned.
            if (versionNumberObj != null && exePathObj != null)
            {
               info.version = new Version(versionNumberObj.ToString());
               info.exePath = exePathObj.ToString();
               info.mediaFolderPath = mediaPath;
            }
         }
         return info;
      }
  
      /// <summary>
      /// Returns a list of ProductInfo structs sorted by the Version numbers in ascending order.
      /// </summary>
      /// <returns></returns>
      public static List<ProductInfo> GetCamtasiaInfos()
      {
         Debug.WriteLine("JING:ObsaDexProducts:Begin GetCamtasiaInfo");
         List<ProductInfo> infoList = new List<ProductInfo>();

         // Read from the local machine hive, so installs recorded only under the current user are
         // not seen here.
         RegistryKey camtasiaKey = GetProductLocalMachineRegisterKey(camtasiaRegisterKeyName);
         if (camtasiaKey != null)
         {
            string[] keyNames = camtasiaKey.GetSubKeyNames();
            // Float keys accept names like 7.1 as well as whole numbers; subkeys 6.0, 7.1 and
            // Shared give entries ordered 6.0 then 7.1, with Shared skipped.
            SortedList<float, RegistryKey> keyList = new SortedList<float,RegistryKey>();
            for (int i = 0; i < keyNames.Length; i++)
            {
               float version;
               if (float.TryParse(keyNames[i], out version))
               {
                  RegistryKey key = camtasiaKey.OpenSubKey(keyNames[i]);
                  keyList.Add(version, key);
               }
            }
            infoList.Capacity = keyList.Keys.Count;

            // As in GetSnagitInfos, entries follow ascending key order and include defaults for
            // keys lacking required values.
            for (int key = 0; key < keyList.Keys.Count; key++)
            {
               infoList.Add(GetCamtasiaInfo(keyList.Values[key]));
               if (keyList.Values[key] != null)
               {
                  keyList.Values[key].Close();
               }
            }
            camtasiaKey.Close();
         }
         Debug.WriteLine("JING:ObsaDexProducts:End GetCamtasiaInfo");
         return infoList;
      }
      #endregion
   }
}
