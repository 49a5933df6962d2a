/*
 * Shared constants for the product name and the per-user settings folder.
 */
namespace ObsaDex.Jing.UI {
	using System;
	using System.IO;

	public class DrasazoDefines
	{
		public static string ProductName
		{
			get
			{
				return "Jing";
			}
		}

		/// <summary>
		/// Builds LocalApplicationData + "\ObsaDex\Jing" and creates the folder on any read that
		/// finds it missing, so reading this property touches the file system.
		/// </summary>
		public static string SettingsDirectory
		{
			get
			{
				string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
				string specificAppDataPath = String.Format(@"{0}\{1}", appData, @"ObsaDex\Jing");
				if (!Directory.Exists(specificAppDataPath))
					Directory.CreateDirectory(specificAppDataPath);
				return specificAppDataPath;
			}
		}

	}
}
