using System;
using System.IO;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// This class defines directories and filenames that are used by
	/// various classes in this assembly.
	/// </summary>
	public static class JingDefines
	{
		#region Fields

		private static string _settingsDirectory;
		private static string _dataStoreDirectory;
		private static string _tempDirectory;
		private static Uri _purchasePageUri;
		private static Uri _accountStatusCheckUri;

		#endregion

		#region Ctor

		static JingDefines()
		{
			_settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObsaDex", ProductName);
			_dataStoreDirectory = Path.Combine(_settingsDirectory, "DataStore");
			_tempDirectory = Path.Combine(_settingsDirectory, "Temp");
		}

		/// <summary>
		/// Creates the folder when it is missing, so a path read from here can be written to.
		/// </summary>
		private static string Existing(string directory)
		{
			Directory.CreateDirectory(directory);
			return directory;
		}

		#endregion Ctor

		#region Properties

		public static string ProductName
		{
		  get 
			{
				return "Jing";
			}
		}

		public static string SettingsDirectory
		{
		  get
			{
				return Existing(_settingsDirectory);
			}
		}

		public static string DataStoreDirectory
		{
		  get 
			{
				return Existing(_dataStoreDirectory);
			}
		}

		public static string TempDirectory
		{
		  get 
			{
				return Existing(_tempDirectory);
			}
		}

		/// <summary>
		/// The page that we send the Jing user to when they
		/// click buy or are redirected from the activation
		/// server.
		/// </summary>
		/// <summary>
		/// Set at start from the program's settings.
		/// </summary>
		public static Uri PurchasePageUri
		{
		  get 
			{
				return _purchasePageUri;
			}
			set
			{
				_purchasePageUri = value;
			}
		}

		/// <summary>
		/// The purchase-record store; set at start from the program's settings.
		/// </summary>
		public static Uri AccountStatusCheckUri
		{
		  get 
			{
				return _accountStatusCheckUri;
			}
			set
			{
				_accountStatusCheckUri = value;
			}
		}

		#endregion Properties
	}
}
