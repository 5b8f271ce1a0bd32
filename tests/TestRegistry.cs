using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The registry file that the stand-in for coredll.dll reads at its first use in the test run:
	/// a temporary file of the tests' own, holding values written by hand.
	/// </summary>
	static class TestRegistry
	{
		public static readonly string Path = System.IO.Path.GetTempFileName();

		static TestRegistry()
		{
			File.WriteAllText(Path, "[HKEY_CURRENT_USER\\Loaded]\n\"Text\"=\"a \\\"quoted\\\" line\"\n"
				+ "\"Count\"=dword:0000002a\n\"List\"=hex(7):61,00,00,00,00,00\n");
			Environment.SetEnvironmentVariable("COREDLL_REGISTRY", Path);
		}

		public static Registry.Registry Open(uint root)
		{
			Registry.Registry registry = new Registry.Registry();
			registry.RootKey(root);
			return registry;
		}
	}
}
