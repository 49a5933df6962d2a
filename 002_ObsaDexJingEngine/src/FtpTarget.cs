using Rebex.Net;
using System.Xml.XPath;
using System.Windows;

namespace ObsaDex.Jing.Engine
{
	public class FtpTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "FtpIcon";

		protected IFtpClient _client;
		private FtpCredentials _credentials = new FtpCredentials();

		public FtpTarget()
		{
		}

		protected FtpTarget(IFtpClient client)
		{
		}

		private void InitializeTarget(IFtpClient client)
		{
		}

		private void FileTransferStatusHandler(object sender, Rebex.Net.FtpTransferProgressEventArgs e)
		{
		}

		#region SoftValidateCredentials implementation

		public override IShareCredentials Credentials
		{
			get
			{
				return _credentials;
			}
			set
			{
				_credentials = (FtpCredentials)value;
			}
		}

		public override bool UploadIsCancelable()
		{
			return true;
		}
		#endregion SoftValidateCredentials implementation

		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		#region DeleteItem/UploadItem implementations

		public override void DeleteItem(string fileName)
		{
		}

		private long _bytesToUpload;

		public override void UploadItem(IHistoryItem historyItem)
		{
		}

		private string DetermineUniqueFileNameForServer(IHistoryItem item)
		{
			return "";
		}

		private void ChangeFolder()
		{
		}
		#endregion DeleteItem/UploadItem implementations

		private bool IsOnServer(IHistoryItem historyItem)
		{
			return true;
		}

		#region HardValidateCredentials implementation

		public override void HardValidateCredentials()
		{
		}
		#endregion HardValidateCredentials implementation

		#region FillIn*Toast implementations

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
		}

		#region FillInCaptureToast implementation

		public override void FillInCaptureToast(ICaptureToast toast)
		{
		}
		#endregion FillInCaptureToast implementation

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}
		#endregion FillIn*Toast implementations

		#region PutXReturnObjectOnClipboard implementations

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb,
													IContentDocument doc)
		{
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}
		#endregion PutXReturnObjectOnClipboard implementations

		public static string DefaultButtonName
		{
			get
			{
				return "FTP";
			}
		}

		#region virtual property implementations

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "FTP";
		}
		#endregion virtual property implementations

		#region Implementation

		private void Login()
		{
		}

		private void Connect()
		{
		}

		private void SoftValidateCredentials()
		{
		}

		private bool ReturnTextIsAvailable()
		{
			return true;
		}
		#endregion Implementation

		#region CreateInstance implementation

		/// <summary>
		/// For use by PreferencesViewModel.Credentials property.
		/// </summary>
		/// <returns></returns>
		protected override IShareTarget CreateInstance()
		{
			return new FtpTarget();
		}
		#endregion CreateInstance implementation

		#region InitPreviewCompatibility implementation

		/// <summary>
		/// Allows a derived class to assign one or more elements to the _previewElements member.
		/// Intended for use by targets that CANNOT use one of the internal control derivatives. 
		/// </summary>
		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Image);
			_previewCompatibility.Add(ContentType.Video);
		}
		#endregion InitPreviewCompatibility implementation
	}
}
