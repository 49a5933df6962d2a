/*
 * The file system calls the engine makes, behind an interface so that they can be replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ObsaDex.Jing.Engine {
	public interface IFileApi {
		bool File_Exists(string path);
		void File_Delete(string path);
		void File_Copy(string source, string destination);
		void File_Move(string source, string destination);
		Stream File_Create(string path);
		Stream File_Read(string path);
		bool Directory_Exists(string directory);
		long File_Length(string path);
		DateTime File_CreateDate(string path);
		IList<string> GetMetadataFilesFromDirectory(string directory);
		IList<string> GetHistoryFilesFromDirectory(string directory, string mediaIdOnServer);
		void File_SetAttributes(string path, FileAttributes attributes);
		IList<string> GetAllFilesFromDirectory(string directory);
	}
}
