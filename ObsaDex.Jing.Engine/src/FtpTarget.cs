/*
 * Share target for the user's own FTP server, paired with FtpCredentials and an IFtpClient. An
 * upload goes into the credentials' folder under the item's title made file-safe (another name
 * when that one is taken); the file name becomes the item's MediaIdOnServer, which delete uses.
 * The returned text, only with a custom text chosen, is the credentials' image or video template;
 * ShareTargetBase puts it on the clipboard and fills the toasts.
 */
using System;
using System.Globalization;
using Rebex.Net;

namespace ObsaDex.Jing.Engine
{
	public class FtpTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "FtpIcon";

		protected IFtpClient _client;
		private FtpCredentials _credentials = new FtpCredentials();

		public FtpTarget()
		{
			InitializeTarget(new FtpClient());
		}

		protected FtpTarget(IFtpClient client)
		{
			InitializeTarget(client);
		}

		private void InitializeTarget(IFtpClient client)
		{
			_client = client;
			_client.FileTransferStatus += FileTransferStatusHandler;
		}

		/// <summary>
		/// A ShareCanceledException out of a progress handler (the user cancelled) aborts the upload.
		/// </summary>
		private void FileTransferStatusHandler(object sender, TransferProgressEventArgs e)
		{
			try
			{
				OnProgressChanged(new TransferProgressEventArgs(e.BytesTransfered, e.TotalBytesToTransfer));
			}
			catch (ShareCanceledException)
			{
				_client.Abort();
				throw;
			}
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

		/// <summary>
		/// True when the user cancelled the login prompt.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return loginMgr.PromptForFtpCredentials(_credentials);
		}

		#region DeleteItem/UploadItem implementations

		/// <summary>
		/// Deletes the file an upload named (the item's MediaIdOnServer); an item never uploaded or a
		/// file already gone leaves nothing to do.
		/// </summary>
		public override void DeleteItem(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			InFolder(delegate
			{
				if (_client.FileExist(fileName))
				{
					_client.DeleteFile(fileName);
				}
			});
		}

		/// <summary>
		/// Uploads the item's media unless it is still on the server from an earlier share, then
		/// keeps its location and returned text for the clipboard and the toasts.
		/// </summary>
		public override void UploadItem(IHistoryItem historyItem)
		{
			_cachedUrl = null;
			_cachedReturnedText = null;
			InFolder(delegate
			{
				if (!IsOnServer(historyItem))
				{
					string fileName = DetermineUniqueFileNameForServer(historyItem);
					try
					{
						_client.PutFile(historyItem.ContentDocument.FullPathToMediaFile, fileName);
					}
					catch (OperationCanceledException e)
					{
						throw new ShareCanceledException(e.Message, e);
					}
					historyItem.MediaIdOnServer = fileName;
				}
			});
			string name = historyItem.MediaIdOnServer;
			string folder = _credentials.FtpDirectory.Trim('/');
			_cachedUrl = new UriBuilder(Uri.UriSchemeFtp, _credentials.ServerToConnectTo, (int)_credentials.PortToConnectTo, folder.Length > 0 ? folder + "/" + name : name).Uri.AbsoluteUri;
			if (_credentials.UseCustomReturnText)
			{
				string template = historyItem is ImageHistoryItem ? _credentials.ImageCustomTextToReturn : _credentials.VideoCustomTextToReturn;
				_cachedReturnedText = string.Format(CultureInfo.InvariantCulture, template, name, new MediaDimension(historyItem.ContentDocument, true), new MediaDimension(historyItem.ContentDocument, false));
			}
		}

		/// <summary>
		/// The item's title made file-safe (its data store id when it has none) with the media's
		/// extension, numbered when a file of that name is in the folder.
		/// </summary>
		private string DetermineUniqueFileNameForServer(IHistoryItem item)
		{
			string title = FilenameValidation.GetFileSafeString(string.IsNullOrEmpty(item.Title) ? item.ContentDocument.MediaIdInDataStore : item.Title, "_");
			string extension = item.ContentDocument.MediaFileExtension;
			string fileName = title + extension;
			for (int i = 1; _client.FileExist(fileName); i++)
			{
				fileName = title + "_" + i.ToString(CultureInfo.InvariantCulture) + extension;
			}
			return fileName;
		}

		private void ChangeFolder()
		{
			if (_credentials.FtpDirectory.Length > 0)
			{
				_client.ChangeDirectory(_credentials.FtpDirectory);
			}
		}

		/// <summary>
		/// Opens a session in the credentials' folder, runs work in it and closes it.
		/// </summary>
		private void InFolder(Action work)
		{
			SoftValidateCredentials();
			Connect();
			try
			{
				Login();
				ChangeFolder();
				work();
			}
			finally
			{
				if (_client.Connected)
				{
					_client.Disconnect();
				}
			}
		}
		#endregion DeleteItem/UploadItem implementations

		/// <summary>
		/// True when an earlier share of the item left its file in the folder (session open).
		/// </summary>
		private bool IsOnServer(IHistoryItem historyItem)
		{
			return !string.IsNullOrEmpty(historyItem.MediaIdOnServer) && _client.FileExist(historyItem.MediaIdOnServer);
		}

		#region HardValidateCredentials implementation

		/// <summary>
		/// Connects, logs in and opens the folder: NetworkException when the server cannot be
		/// reached, AuthenticationException when the login is refused.
		/// </summary>
		public override void HardValidateCredentials()
		{
			InFolder(delegate { });
		}
		#endregion HardValidateCredentials implementation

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
			try
			{
				_client.Login(_credentials.LoginToAttempt, _credentials.PasswordToAttempt);
			}
			catch (FtpException e) when (e.Status == FtpExceptionStatus.ProtocolError)
			{
				throw new AuthenticationException(e.Message, e);
			}
			catch (FtpException e)
			{
				throw new NetworkException(e.Message, e);
			}
		}

		private void Connect()
		{
			try
			{
				_client.Connect(_credentials.ServerToConnectTo, _credentials.PortToConnectTo);
			}
			catch (FtpException e)
			{
				throw new NetworkException(e.Message, e);
			}
		}

		/// <summary>
		/// No server, user name or password (a password not remembered is gone after a restart):
		/// AuthenticationException, so the share asks for them.
		/// </summary>
		private void SoftValidateCredentials()
		{
			if (_credentials.ServerToConnectTo.Length == 0 || _credentials.LoginToAttempt.Length == 0 || _credentials.PasswordToAttempt.Length == 0)
			{
				throw new AuthenticationException("The FTP server, user name or password is missing.");
			}
		}

		/// <summary>
		/// The media's width or height for a template; read only when the template uses it, as
		/// MediaDimensions is a WPF type.
		/// </summary>
		private sealed class MediaDimension
		{
			private readonly IContentDocument _document;
			private readonly bool _isWidth;

			public MediaDimension(IContentDocument document, bool isWidth)
			{
				_document = document;
				_isWidth = isWidth;
			}

			public override string ToString()
			{
				return (_isWidth ? _document.MediaDimensions.Width : _document.MediaDimensions.Height).ToString(CultureInfo.InvariantCulture);
			}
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
