using Rebex.Net;

namespace ObsaDex.Jing.Engine
{
	public class FtpClient : IFtpClient
	{
		 private Rebex.Net.Ftp _client;

		 public FtpClient()
		 {
		 }

		 #region FileTransferStatus implementation

		 private void FileTransferStatusHandler(object sender, Rebex.Net.FtpTransferProgressEventArgs e)
		 {
		 }

		 public event System.EventHandler<TransferProgressEventArgs> FileTransferStatus;
		#endregion FileTransferStatus implementation

		#region Connected implementation

		public bool Connected
		{
		  get 
			{
				return true;
			}
		}
		#endregion Connected implementation

		#region Connect/Login/DeleteFile/Disconnect implementations

		public void Connect(string serverName, uint port)
		{
		}

		public void Login(string userName, string password)
		{
		}

		public void DeleteFile(string fileName)
		{
		}

		public void Disconnect()
		{
		}

		#endregion Connect/Login/DeleteFile/Disconnect implementations

		#region FileExist implementation

		public bool FileExist(string file)
		{
			return true;
		}
		#endregion FileExist implementation

		#region PutFile implementation

		public void PutFile(string localFullPathToFile, string remoteFileName)
		{
		}

		#endregion PutFile implementation

		#region Folder handling implementations

		public void ChangeDirectory(string folder)
		{
		}

		public void Abort()
		{
		}
		#endregion Folder handling implementations
	}
}
