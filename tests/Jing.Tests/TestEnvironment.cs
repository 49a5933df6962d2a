using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The program keeps process-wide state (the master account, the account status, the settings file,
// the services' addresses), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
