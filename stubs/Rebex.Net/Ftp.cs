// Stand-in for the Rebex.Net FTP client surface that FtpClient and FtpTarget use; hands the work on to FluentFTP.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FluentFTP;
using FluentFTP.Exceptions;

namespace Rebex.Net
{
	public enum FtpState
	{
		Disconnected,
		Ready
	}

	public enum FtpExceptionStatus
	{
		ConnectFailure,
		ProtocolError
	}

	public class FtpException : Exception
	{
		public FtpException(string message, FtpExceptionStatus status, int replyCode, Exception inner)
			: base(message, inner)
		{
			Status = status;
			ReplyCode = replyCode;
		}

		public FtpExceptionStatus Status { get; private set; }

		/// <summary>The server's reply code for a ProtocolError (e.g. 530), otherwise 0.</summary>
		public int ReplyCode { get; private set; }
	}

	public class FtpTransferProgressEventArgs : EventArgs
	{
		public FtpTransferProgressEventArgs(long bytesTransferred)
		{
			BytesTransferred = bytesTransferred;
		}

		public long BytesTransferred { get; private set; }
	}

	public delegate void FtpTransferProgressEventHandler(object sender, FtpTransferProgressEventArgs e);

	public class Ftp
	{
		private const int ConnectTimeout = 15000;

		private readonly FluentFTP.FtpClient _client = new FluentFTP.FtpClient();
		private CancellationTokenSource _transfer;

		public event FtpTransferProgressEventHandler TransferProgress;

		public FtpState State
		{
			get
			{
				return _client.IsConnected ? FtpState.Ready : FtpState.Disconnected;
			}
		}

		/// <summary>
		/// Checks that the server accepts connections. FluentFTP opens and logs in in one step,
		/// so the FTP session itself starts in Login.
		/// </summary>
		public void Connect(string serverName, int port)
		{
			_client.Host = serverName;
			_client.Port = port;
			_client.Config.DataConnectionType = FtpDataConnectionType.AutoPassive;
			_client.Config.ConnectTimeout = ConnectTimeout;
			Run(() =>
			{
				using (TcpClient probe = new TcpClient())
				using (CancellationTokenSource timeout = new CancellationTokenSource(ConnectTimeout))
				{
					probe.ConnectAsync(serverName, port, timeout.Token).AsTask().GetAwaiter().GetResult();
				}
			});
		}

		public void Login(string userName, string password)
		{
			_client.Credentials = new NetworkCredential(userName, password);
			Run(_client.Connect);
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e) when (e is SocketException || e is TimeoutException || e is OperationCanceledException || e is IOException)
			{
				throw new FtpException(e.Message, FtpExceptionStatus.ConnectFailure, 0, e);
			}
			catch (FtpAuthenticationException e)
			{
				int code;
				int.TryParse(e.CompletionCode, out code);
				throw new FtpException(e.Message, FtpExceptionStatus.ProtocolError, code, e);
			}
		}

		/// <summary>
		/// This call and the two below go straight to FluentFTP without Run, so a server error
		/// comes out as a FluentFTP exception, not as the FtpException with ProtocolError status
		/// that Rebex raises.
		/// </summary>
		public void ChangeDirectory(string folder)
		{
			_client.SetWorkingDirectory(folder);
		}

		public bool FileExists(string remotePath)
		{
			return _client.FileExists(remotePath);
		}

		public void DeleteFile(string remotePath)
		{
			_client.DeleteFile(remotePath);
		}

		/// <summary>Uploads a file and returns the bytes sent; Abort makes it throw OperationCanceledException.</summary>
		public long PutFile(string localPath, string remotePath)
		{
			_transfer = new CancellationTokenSource();
			CancellationToken token = _transfer.Token;
			FtpStatus status;
			try
			{
				status = _client.UploadFile(localPath, remotePath, FtpRemoteExists.Overwrite, false, FtpVerify.None, p =>
				{
					token.ThrowIfCancellationRequested();
					FtpTransferProgressEventHandler handler = TransferProgress;
					if (handler != null)
					{
						handler(this, new FtpTransferProgressEventArgs(p.TransferredBytes));
					}
				});
			}
			catch (Exception) when (token.IsCancellationRequested)
			{
				throw new OperationCanceledException(token);
			}
			// On success this returns the local file's length rather than a count of bytes sent,
			// and for any other status it returns 0 where Rebex throws.
			return status == FtpStatus.Success ? new FileInfo(localPath).Length : 0;
		}

		public void Abort()
		{
			CancellationTokenSource transfer = _transfer;
			if (transfer != null)
			{
				transfer.Cancel();
			}
		}

		public void Disconnect()
		{
			_client.Disconnect();
		}
	}
}
