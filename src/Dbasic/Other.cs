using System.Collections;
using System.Diagnostics;

namespace Dbasic
{
	/// <summary>
	/// The table of the program's named controls and objects, by name.
	/// </summary>
	public class CHtControls : Hashtable
	{
	}

	/// <summary>
	/// A stream that the program keeps in htStreams until CloseProgram closes it.
	/// </summary>
	public interface IStream
	{
		void Close();
	}

	/// <summary>
	/// Compares numbers; the program only declares a field of this type.
	/// </summary>
	public class CCompareNumbers
	{
	}

	public class Other
	{
		public Other(b4p b4p)
		{
		}

		/// <summary>
		/// Starts the program file with the arguments args.
		/// </summary>
		public void Shell(string file, string args)
		{
			Process.Start(file, args);
		}
	}
}
