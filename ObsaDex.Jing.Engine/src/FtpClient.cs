/*
 * Passes each call straight to one Rebex Ftp instance made in the constructor, so the order of a
 * session is up to the caller: connect, log in, optionally change folder, then transfer or delete,
 * then disconnect. Rebex progress events are turned into TransferProgressEventArgs carrying the
 * bytes sent so far and the local file length that PutFile records before it starts, so listeners
 * can work out a fraction. Rebex exceptions are not caught here and reach the caller, which maps
 * them to its own errors.
 */
using System;
using System.IO;
using Rebex.Net;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// IFtpClient over the Rebex FTP client.
	/// </summary>
	public class FtpClient : IFtpClient
	{
		 private Rebex.Net.Ftp _client;
		 /// <summary>
		 /// Length of the file in the current PutFile, used as the total in every progress event;
		 /// zero before the first upload.
		 /// </summary>
		 private long _bytesToTransfer;

		 public FtpClient()
		 {
			_client = new Rebex.Net.Ftp();
			_client.TransferProgress += FileTransferStatusHandler;
		 }

		 #region FileTransferStatus implementation

		 private void FileTransferStatusHandler(object sender, Rebex.Net.FtpTransferProgressEventArgs e)
		 {
			// Copied to a local so that an unsubscribe between the null check and the call cannot
			// leave a null handler.
			EventHandler<TransferProgressEventArgs> handler = FileTransferStatus;
			if (handler != null)
			{
				handler(this, new TransferProgressEventArgs(e.BytesTransferred, _bytesToTransfer));
			}
		 }

		 public event System.EventHandler<TransferProgressEventArgs> FileTransferStatus;
		#endregion FileTransferStatus implementation

		#region Connected implementation

		public bool Connected
		{
		  get 
			{
				return _client.State == FtpState.Ready;
			}
		}
		#endregion Connected implementation

		#region Connect/Login/DeleteFile/Disconnect implementations

		/// <summary>
		/// Checks that the server answers; Login opens the session. Failures throw FtpException.
		/// </summary>
		public void Connect(string serverName, uint port)
		{
			_client.Connect(serverName, (int)port);
		}

		public void Login(string userName, string password)
		{
			_client.Login(userName, password);
		}

		public void DeleteFile(string fileName)
		{
			_client.DeleteFile(fileName);
		}

		public void Disconnect()
		{
			_client.Disconnect();
		}

		#endregion Connect/Login/DeleteFile/Disconnect implementations

		#region FileExist implementation

		public bool FileExist(string file)
		{
			return _client.FileExists(file);
		}
		#endregion FileExist implementation

		#region PutFile implementation

		/// <summary>
		/// Uploads into the current folder, raising FileTransferStatus; after Abort it throws
		/// OperationCanceledException.
		/// </summary>
		public void PutFile(string localFullPathToFile, string remoteFileName)
		{
			_bytesToTransfer = new FileInfo(localFullPathToFile).Length;
			_client.PutFile(localFullPathToFile, remoteFileName);
		}

		#endregion PutFile implementation

		#region Folder handling implementations

		public void ChangeDirectory(string folder)
		{
			_client.ChangeDirectory(folder);
		}

		public void Abort()
		{
			// Stops the current transfer; FtpTarget calls it from inside a progress handler when
			// the user cancels.
			_client.Abort();
		}
		#endregion Folder handling implementations
	}
}
