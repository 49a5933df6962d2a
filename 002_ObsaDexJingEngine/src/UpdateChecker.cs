/*
 * Asks the update server whether a newer version of the program exists and downloads its
 * installer.
 */
using System;
using System.ComponentModel;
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

		public UpdateChecker(IRestApiProvider restApiProvider, IRestApiUrlProvider urlProvider, string applicationGuid, Version currentVersion, WrappedWebClient webClient)
		{
			_restApiProvider = restApiProvider;
			_urlProvider = urlProvider;
			_applicationGuid = applicationGuid;
			_currentVersion = currentVersion;
			_webClient = webClient;
		}

		public event AsyncCompletedEventHandler UpdateDownloadCompletedEvent;

		public UpdateDownloadStatus UpdateStatus
		{
			get { return UpdateDownloadStatus.NotDownloading; }
		}

		public bool CheckForUpdates(bool startup = false)
		{
			return false;
		}

		public string CurrentVersion()
		{
			return _currentVersion.ToString();
		}

		public void DownloadUpdate()
		{
		}

		public void CancelDownload()
		{
		}
	}
}
