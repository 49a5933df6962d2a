/*
 * An installed ObsaDex product found in the registry: its version, executable and media folder.
 */
using System;

namespace ObsaDex.Jing.UI
{
	public struct ProductInfo
	{
		public Version version;
		public string exePath;
		public string mediaFolderPath;
	}
}
