using System;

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
			_settingsDirectory = string.Empty;
			_dataStoreDirectory = string.Empty;
			_tempDirectory = string.Empty;
			_purchasePageUri = new Uri("");
			_accountStatusCheckUri = new Uri("");
		}

		#endregion Ctor

		#region Properties

		public static string ProductName
		{
		  get 
			{
				return "";
			}
		}

		public static string SettingsDirectory
		{
		  get
			{
				return "";
			}
		}

		public static string DataStoreDirectory
		{
		  get 
			{
				return "";
			}
		}

		public static string TempDirectory
		{
		  get 
			{
				return "";
			}
		}

		/// <summary>
		/// The page that we send the Jing user to when they
		/// click buy or are redirected from the activation
		/// server.
		/// </summary>
		public static Uri PurchasePageUri
		{
		  get 
			{
				return null;
			}
		}

		public static Uri AccountStatusCheckUri
		{
		  get 
			{
				return null;
			}
		}

		#endregion Properties
	}
}
