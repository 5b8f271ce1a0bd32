using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The registry file that the stand-in for coredll.dll reads at its first use in the test run:
	/// a temporary file of the tests' own, holding the program's seed and values written by hand.
	/// </summary>
	static class TestRegistry
	{
		public static readonly string Path = System.IO.Path.GetTempFileName();
		public static readonly string Root = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../");

		static TestRegistry()
		{
			File.WriteAllText(Path, File.ReadAllText(Root + "stubs/registry.reg") + "[HKEY_CURRENT_USER\\Loaded]\n\"Text\"=\"a \\\"quoted\\\" line\"\n"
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
