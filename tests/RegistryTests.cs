/*
 * Tests Registry.Registry against the shared temporary file from TestRegistry. Paths resolve under
 * the chosen root. Key and value names match without regard to case, and the first spelling is
 * kept. Listings come back sorted. Each value kind is stored in its own format in the file. Values
 * written into the file by hand are read back. Missing keys and values give errors or empty
 * results.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Tests
{
	public class RegistryTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, but the file is shared, so each test works
		/// under a key name of its own.
		/// </summary>
		Registry.Registry reg = TestRegistry.Open(Registry.Registry.rtCurrentUser);

		[Fact]
		public void PathsAreRelativeToTheChosenRoot()
		{
			reg.CreateSubKey("", "Rooted");
			reg.SetStringValue("Rooted", "where", "user");
			Registry.Registry machine = TestRegistry.Open(Registry.Registry.rtLocalMachine);
			// The key exists only under the user root, so reading it through the machine root
			// throws.
			Assert.Throws<ExternalException>(() => machine.GetString("Rooted", "where"));
			machine.CreateSubKey("", "Rooted");
			machine.SetStringValue("Rooted", "where", "machine");
			Assert.Equal("user", reg.GetString("Rooted", "where"));
			Assert.Equal("machine", machine.GetString("ROOTED", "WHERE"));
		}

		[Fact]
		public void KeysAreCreatedListedSortedAndDeleted()
		{
			reg.CreateSubKey("", "Keys");
			reg.CreateSubKey("Keys", "beta");
			reg.CreateSubKey("Keys", "Alpha");
			// "BETA" matches the existing "beta" and adds nothing, so there are 2 keys, sorted
			// without regard to case.
			reg.CreateSubKey("KEYS", "BETA");
			Assert.Equal(new[] { "Alpha", "beta" }, reg.GetSubKeyNames("Keys"));
			Assert.Equal(2, reg.SubKeyCount("Keys"));
			reg.DeleteSubKey("Keys", "alpha");
			Assert.Equal(new[] { "beta" }, reg.GetSubKeyNames("Keys"));
		}

		[Fact]
		public void DeleteSubKeyTreeRemovesNestedKeys()
		{
			reg.CreateSubKey("", "Tree");
			reg.CreateSubKey("Tree", "Branch");
			reg.CreateSubKey("Tree\\Branch", "Leaf");
			reg.SetDWordValue("Tree\\Branch\\Leaf", "n", 1);
			reg.DeleteSubKeyTree("", "Tree");
			// Reading the removed branch throws, and the file no longer contains "Tree", so the
			// whole tree is gone from disk.
			Assert.Throws<ExternalException>(() => reg.SubKeyCount("Tree\\Branch"));
			Assert.DoesNotContain("Tree", File.ReadAllText(TestRegistry.Path));
		}

		[Fact]
		public void ValuesKeepTheirKindAndDataInTheFile()
		{
			reg.CreateSubKey("", "Values");
			reg.SetStringValue("Values", "Text", "old");
			reg.SetStringValue("Values", "Text", "Привет \"ok\"");
			// -5 is stored as the two's-complement dword fffffffb.
			reg.SetDWordValue("Values", "Number", -5);
			reg.SetBinaryValue("Values", "Bytes", new byte[] { 0, 1, 255 });
			reg.SetMultiStringValue("Values", "List", new[] { "a", "b" });
			Assert.Equal("Привет \"ok\"", reg.GetString("Values", "text"));
			Assert.Equal(-5, reg.GetInt("Values", "Number"));
			Assert.Equal(new byte[] { 0, 1, 255 }, reg.GetBytesArray("Values", "Bytes"));
			Assert.Equal(new[] { "a", "b" }, reg.GetStringsArray("Values", "List"));
			Assert.Equal(new[] { "REG_SZ", "REG_DWORD", "REG_BINARY", "REG_MULTI_SZ" }, new[] {
				reg.GetValueKind("Values", "Text"), reg.GetValueKind("Values", "Number"),
				reg.GetValueKind("Values", "Bytes"), reg.GetValueKind("Values", "List") });
			// REG_MULTI_SZ is written as UTF-16 bytes: "a" is 61,00, then 00,00 ends the string;
			// "b" is 62,00,00,00; a final 00,00 ends the list.
			Assert.Contains("[HKEY_CURRENT_USER\\Values]\n\"Text\"=\"Привет \\\"ok\\\"\"\n\"Number\"=dword:fffffffb\n"
				+ "\"Bytes\"=hex(3):00,01,ff\n\"List\"=hex(7):61,00,00,00,62,00,00,00,00,00\n", File.ReadAllText(TestRegistry.Path));
		}

		[Fact]
		public void ValuesWrittenInTheFileAreRead()
		{
			// These values come from the file seeded by TestRegistry; "count" finds "Count", and
			// dword 2a is 42.
			Assert.Equal("a \"quoted\" line", reg.GetString("Loaded", "Text"));
			Assert.Equal(42, reg.GetInt("LOADED", "count"));
			Assert.Equal(new[] { "a" }, reg.GetStringsArray("Loaded", "List"));
		}

		[Fact]
		public void ValuesAreListedSortedAndDeleted()
		{
			reg.CreateSubKey("", "Names");
			reg.SetStringValue("Names", "b", "2");
			reg.SetStringValue("Names", "a", "1");
			// "B" overwrites "b" with 3 but keeps the lowercase name, so there are still 2 names.
			reg.SetStringValue("Names", "B", "3");
			Assert.Equal(new[] { "a", "b" }, reg.GetValueNames("Names"));
			Assert.Equal(2, reg.ValueCount("Names"));
			reg.DeleteValue("Names", "A");
			Assert.Equal(new[] { "b" }, reg.GetValueNames("Names"));
			Assert.Equal("3", reg.GetString("Names", "b"));
		}

		[Fact]
		public void MissingKeysAndValues()
		{
			reg.CreateSubKey("", "Missing");
			// Setting a value under a key that does not exist throws instead of creating the key.
			Assert.Throws<ExternalException>(() => reg.SetStringValue("Missing\\Nothing", "v", "x"));
			// A missing value gives "" from GetString and null from GetValue, while GetValueKind
			// throws Win32Exception.
			Assert.Equal("", reg.GetString("Missing", "none"));
			Assert.Null(reg.GetValue("Missing", "none"));
			Assert.Throws<Win32Exception>(() => reg.GetValueKind("Missing", "none"));
		}
	}
}
