/*
 * The FTP calls FtpTarget makes.
 */
using System;

namespace ObsaDex.Jing.Engine {
	public interface IFtpClient {
		event EventHandler<TransferProgressEventArgs> FileTransferStatus;
		bool Connected { get; }
		/// <summary>
		/// Connect opens the session that Login, ChangeDirectory, the file calls and Disconnect act
		/// on, and Connected tells whether one is open.
		/// </summary>
		void Connect(string serverName, uint port);
		void Login(string userName, string password);
		void DeleteFile(string fileName);
		void Disconnect();
		bool FileExist(string file);
		void PutFile(string localFullPathToFile, string remoteFileName);
		void ChangeDirectory(string folder);
		void Abort();
	}
}
