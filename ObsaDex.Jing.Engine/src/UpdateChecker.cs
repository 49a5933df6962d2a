/*
 * Asks the update server whether a newer version of the program exists and downloads its
 * installer. Call: GET <updater url>checkForUpdate?appGuid=&version=&startup= ; answer
 * <rsp stat="ok"/> (no update) or <rsp stat="ok"><update version="x.y.z.w" installer="<url,
 * absolute or relative to the updater url>"/></rsp>. A server that can't be reached or fails counts
 * as no update, so the check never throws but for a proxy that asks for a sign-in (407).
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.XPath;
using ObsaDex.Net.Rest;

namespace ObsaDex.Jing.Engine
{
	public class UpdateChecker
	{
		public enum UpdateDownloadStatus
		{
			NotDownloading,
			Downloading
		}

		private IRestApiProvider _restApiProvider;
		private IRestApiUrlProvider _urlProvider;
		private string _applicationGuid;
		private Version _currentVersion;
		private WrappedWebClient _webClient;
		private Version _updateVersion;
		private Uri _installerUri;
		private CancellationTokenSource _cancelDownload;
		private volatile UpdateDownloadStatus _updateStatus = UpdateDownloadStatus.NotDownloading;

		public UpdateChecker(IRestApiProvider restApiProvider, IRestApiUrlProvider urlProvider, string applicationGuid, Version currentVersion, WrappedWebClient webClient)
		{
			_restApiProvider = restApiProvider;
			_urlProvider = urlProvider;
			_applicationGuid = applicationGuid;
			_currentVersion = currentVersion;
			_webClient = webClient;
		}

		/// <summary>
		/// Raised on a worker thread when a download ends; UserState is the installer's path.
		/// </summary>
		public event AsyncCompletedEventHandler UpdateDownloadCompletedEvent;

		public UpdateDownloadStatus UpdateStatus
		{
			get { return _updateStatus; }
		}

		/// <summary>
		/// True when the server offers a version newer than the running one.
		/// </summary>
		public bool CheckForUpdates(bool startup = false)
		{
			RestCall call = _restApiProvider.CreateRestCall(RestCallType.Get, _urlProvider);
			call.AddParameter("appGuid", _applicationGuid);
			call.AddParameter("version", _currentVersion.ToString());
			call.AddParameter("startup", startup);
			XPathNavigator answer;
			try
			{
				answer = call.Invoke("checkForUpdate");
			}
			catch (RestErrorException ex)
			{
				if (ex.Code == "Http407")
				{
					throw new ProxyAuthenticationException(ex.Message, ex);
				}
				return false;
			}
			catch (RestNetworkException ex)
			{
				HttpRequestException requestError = ex.InnerException as HttpRequestException;
				if (requestError != null && requestError.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
				{
					throw new ProxyAuthenticationException(ex.Message, ex);
				}
				return false;
			}

			XPathNavigator update = answer.SelectSingleNode("update");
			Version version;
			Uri installerUri;
			if (update == null
				|| !Version.TryParse(update.GetAttribute("version", string.Empty), out version)
				|| version <= _currentVersion
				|| !Uri.TryCreate(_urlProvider.ProvideUrl(), update.GetAttribute("installer", string.Empty), out installerUri))
			{
				return false;
			}
			_updateVersion = version;
			_installerUri = installerUri;
			return true;
		}

		/// <summary>
		/// The version that a download brings: the offered one after a check found it, else the
		/// running one.
		/// </summary>
		public string CurrentVersion()
		{
			return (_updateVersion ?? _currentVersion).ToString();
		}

		/// <summary>
		/// Downloads the offered installer into the temporary folder in the background.
		/// </summary>
		public void DownloadUpdate()
		{
			if (_installerUri == null || _updateStatus == UpdateDownloadStatus.Downloading)
			{
				return;
			}
			_updateStatus = UpdateDownloadStatus.Downloading;
			_cancelDownload = new CancellationTokenSource();
			CancellationToken cancel = _cancelDownload.Token;
			Uri installerUri = _installerUri;
			string fileName = Path.Combine(JingDefines.TempDirectory, Path.GetFileName(installerUri.LocalPath));
			Task.Run(() =>
			{
				Exception error = null;
				bool cancelled = false;
				try
				{
					_webClient.DownloadFile(installerUri, fileName, cancel);
				}
				catch (OperationCanceledException)
				{
					cancelled = true;
				}
				catch (Exception ex)
				{
					error = ex;
				}
				if (error != null || cancelled)
				{
					File.Delete(fileName);
				}
				_updateStatus = UpdateDownloadStatus.NotDownloading;
				AsyncCompletedEventHandler handler = UpdateDownloadCompletedEvent;
				if (handler != null)
				{
					handler(this, new AsyncCompletedEventArgs(error, cancelled, fileName));
				}
			});
		}

		public void CancelDownload()
		{
			if (_cancelDownload != null)
			{
				_cancelDownload.Cancel();
			}
		}
	}
}
