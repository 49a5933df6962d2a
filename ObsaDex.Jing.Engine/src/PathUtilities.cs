/*
 * File-name helpers for saving captures: a name not yet taken in its folder, and the folder as
 * shown to the user.
 */
using System.IO;

namespace ObsaDex.Jing.Engine
{
	public static class PathUtilities
	{
		/// <summary>
		/// Returns the path itself when no file has it, else the first free "name (n).ext" beside it.
		/// </summary>
		public static string GetUniqueName(string fullPath)
		{
			string directory = Path.GetDirectoryName(fullPath);
			string name = Path.GetFileNameWithoutExtension(fullPath);
			string extension = Path.GetExtension(fullPath);
			string candidate = fullPath;
			for (int n = 2; File.Exists(candidate); n++)
			{
				candidate = Path.Combine(directory, string.Format("{0} ({1}){2}", name, n, extension));
			}
			return candidate;
		}

		/// <summary>
		/// The folder to show for a saved directory; empty when the folder no longer exists.
		/// </summary>
		public static string GetDisplayDirectory(string directory)
		{
			return Directory.Exists(directory) ? Path.GetFullPath(directory) : string.Empty;
		}
	}
}
