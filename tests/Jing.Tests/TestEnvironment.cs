using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Jing.Tests
{
	internal static class TestEnvironment
	{
		/// <summary>
		/// Points the user's local application data (where the program keeps its settings and data
		/// store) at a temporary folder before any test runs.
		/// </summary>
		[ModuleInitializer]
		internal static void Initialize()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("JingTests").FullName);
		}
	}
}
