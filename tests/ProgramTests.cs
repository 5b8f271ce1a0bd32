/*
 * Runs the b4p program once per test on a background STA thread through RunningProgram. Before
 * each start, the tests put the saved city and the default-browser entry into the test registry
 * file. RunningProgram polls Application.OpenForms for the program's visible windows and runs each
 * call on the window's own thread. It reads the error dialog's message by reflection. The tests
 * share the registry file and the process's open forms, so they depend on test runs not
 * overlapping.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Dbasic.EnhancedControls;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Starts the program as Main does, on a thread of its own, and drives its real window.
	/// </summary>
	sealed class RunningProgram
	{
		public b4p Program;
		readonly Thread thread;
		/// <summary>
		/// Field initializers run before the constructor starts the thread, so this holds only the
		/// forms that were already open.
		/// </summary>
		readonly Form[] openBefore = Application.OpenForms.Cast<Form>().ToArray();

		public RunningProgram()
		{
			// Program is set only when the b4p constructor returns, and that also ends the thread;
			// tests read it only after Ended has joined.
			thread = new Thread(() => Program = new b4p(new string[0]));
			// Windows Forms expects windows to be created on a single-threaded apartment thread.
			thread.SetApartmentState(ApartmentState.STA);
			// A program that never ends does not keep the test process alive.
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// The window with that title that this program shows, once it shows; a window that a
		/// failed test left open is not taken for it.
		/// </summary>
		public Form Window(string title)
		{
			return Find(f => f.Text == title);
		}

		Form Find(Func<Form, bool> which)
		{
			// Tries 300 times, 100 ms apart, so about 30 s in all; the sleep runs only after a
			// failed check.
			for(int i = 0; i < 300; i++, Thread.Sleep(100))
			{
				// ToArray copies the list because the program's thread may open or close forms
				// during the search. Requiring Visible skips a form that exists but is not shown
				// yet.
				Form form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => which(f) && f.Visible && !openBefore.Contains(f));
				if(form != null)
					return form;
			}
			throw new TimeoutException("No such window.");
		}

		/// <summary>
		/// Answers the error dialog, Mono's message box, with the button named answer; returns the
		/// dialog's message.
		/// </summary>
		public string Answer(string answer)
		{
			Form dialog = Find(f => f.GetType().Name == "MessageBoxForm");
			Button button = dialog.Controls.OfType<Button>().Single(b => b.Text == answer);
			// PerformClick has to run on the thread that owns the dialog.
			On(dialog, () => { button.PerformClick(); return 0; });
			return (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
		}

		public bool Ended(int milliseconds = 30000)
		{
			// Returns true once the thread has ended, which means the b4p constructor has
			// returned, within the given time.
			return thread.Join(milliseconds);
		}

		/// <summary>
		/// Runs action on the window's thread; fails where the window does not answer in 30 s.
		/// </summary>
		public static T On<T>(Control control, Func<T> action)
		{
			// BeginInvoke plus a bounded wait turns a window that hangs into a failed assertion
			// instead of a test that blocks forever; EndInvoke then returns the action's result.
			IAsyncResult call = control.BeginInvoke(action);
			Assert.True(call.AsyncWaitHandle.WaitOne(30000), "The window does not answer.");
			return (T)control.EndInvoke(call);
		}
	}

	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// The program reads the Settings key's "city" value at start; the Browser key's value "1"
		/// holds the browser command line.
		/// </summary>
		const string Settings = "Software\\Microsoft\\CHome\\CRealMeteo", Browser = "SOFTWARE\\Microsoft\\Shell\\Rai\\:DEFBROWSER";
		/// <summary>
		/// Opened on the local machine root, which is where both keys are read.
		/// </summary>
		Registry.Registry registry = TestRegistry.Open(Registry.Registry.rtLocalMachine);

		RunningProgram Start(string city)
		{
			// Stored as a string, because the program reads it only at start.
			registry.SetStringValue(Settings, "city", city);
			return new RunningProgram();
		}

		static ComboBox Cities(Form window)
		{
			return window.Controls.OfType<ComboBox>().Single();
		}

		static Button About(Form window)
		{
			return window.Controls.OfType<CEnhancedImageButton>().Single();
		}

		static void Close(RunningProgram program, Form window)
		{
			RunningProgram.On(window, () => { window.Close(); return 0; });
			// Closing the main form ends the program, so the thread has to finish within 30 s.
			Assert.True(program.Ended());
		}

		/// <summary>
		/// Closes what a failed test left open, so that the next tests and the run can end.
		/// </summary>
		public void Dispose()
		{
			// Copied first because closing changes the collection; BeginInvoke lets each form
			// close on its own thread without Dispose waiting.
			foreach(Form form in Application.OpenForms.Cast<Form>().ToArray())
				form.BeginInvoke(new Action(form.Close));
		}

		[Fact]
		public void StartShowsEveryControlWithTheSavedCitySelected()
		{
			// The saved city "3" is an index into the list, so item 3 should be selected.
			RunningProgram program = Start("3");
			Form window = program.Window("CRealMeteo");
			Assert.Equal("Город:|25|Екатеринбург|Сохранить|Версия: 0.2", RunningProgram.On(window, () => string.Join("|",
				window.Controls.OfType<CEnhancedLabel>().Single().Text, Cities(window).Items.Count, Cities(window).Text,
				window.Controls.OfType<CEnhancedButton>().Single().Text, About(window).Text.Substring(0, 11))));
			// Passing c.Text as the message names the control that lies outside the window.
			Assert.All(window.Controls.Cast<Control>(), c => Assert.True(window.ClientRectangle.Contains(c.Bounds), c.Text));
			Close(program, window);
		}

		[Fact]
		public void ASavedCityBeyondTheListShowsTheErrorAndNoWindow()
		{
			// The list has 25 items, indexes 0 to 24, so "25" is out of range and the start fails.
			// mainForm stays null because show never ran.
			RunningProgram program = Start("25");
			Assert.Contains("__main_app_start", program.Answer("Yes"));
			Assert.True(program.Ended());
			Assert.Null(program.Program.mainForm);
		}

		[Fact]
		public void SaveStoresTheChosenCityForTheNextStart()
		{
			// With no saved city, nothing is selected, so the index is -1.
			registry.DeleteValue(Settings, "city");
			RunningProgram program = new RunningProgram();
			Form window = program.Window("CRealMeteo");
			Assert.Equal(-1, RunningProgram.On(window, () => Cities(window).SelectedIndex));
			RunningProgram.On(window, () => Cities(window).SelectedIndex = 7);
			RunningProgram.On(window, () => { window.Controls.OfType<CEnhancedButton>().Single().PerformClick(); return 0; });
			// Checked through the API and in the file text, which shows the value reached the file
			// and not only memory.
			Assert.Equal("7", registry.GetString(Settings, "city"));
			Assert.Contains("\"city\"=\"7\"", File.ReadAllText(TestRegistry.Path));
			Close(program, window);
			// A new start reads the saved "7" and selects item 7.
			program = new RunningProgram();
			window = program.Window("CRealMeteo");
			Assert.Equal(7, RunningProgram.On(window, () => Cities(window).SelectedIndex));
			Close(program, window);
		}

		[Fact]
		public void TheAboutTextOpensTheSiteInTheDefaultBrowser()
		{
			string log = Path.GetTempFileName();
			Environment.SetEnvironmentVariable("BROWSER_LOG", log);
			// The quoted path names the browser command; the log expected below shows one line per
			// call, with the command's name and the URL, written to the file BROWSER_LOG names.
			registry.SetStringValue(Browser, "1", "\"" + TestRegistry.Root + "stubs/browser\"");
			RunningProgram program = Start("3");
			Form window = program.Window("CRealMeteo");
			window.BeginInvoke(new Action(About(window).PerformClick));
			// GetTempFileName creates the log empty, so a non-zero length shows the browser was
			// called; waits up to 10 s.
			for(int i = 0; i < 100 && new FileInfo(log).Length == 0; i++)
				Thread.Sleep(100);
			Assert.Equal("browser: http://ppc.example\n", File.ReadAllText(log));
			Close(program, window);
		}

		[Fact]
		public void WithoutABrowserTheAboutTextShowsTheErrorWhereYesKeepsTheWindowAndNoCloses()
		{
			// With no default browser entry, the About click fails in __main_label2_click.
			registry.DeleteValue(Browser, "1");
			RunningProgram program = Start("3");
			Form window = program.Window("CRealMeteo");
			window.BeginInvoke(new Action(About(window).PerformClick));
			Assert.Contains("__main_label2_click", program.Answer("Yes"));
			// After Yes the program keeps running, so the thread must still be alive after 500 ms.
			Assert.False(program.Ended(500));
			window.BeginInvoke(new Action(About(window).PerformClick));
			Assert.Contains("__main_label2_click", program.Answer("No"));
			Assert.True(program.Ended());
		}

		[Fact]
		public void ClosingTheWindowEndsTheProgramAndDisposesTheControls()
		{
			RunningProgram program = Start("3");
			Form window = program.Window("CRealMeteo");
			// Copied while the window is open, so the controls can still be checked after it is
			// disposed.
			Control[] controls = window.Controls.Cast<Control>().ToArray();
			Close(program, window);
			Assert.All(controls, c => Assert.True(c.IsDisposed));
			Assert.True(window.IsDisposed);
			Assert.Empty(program.Program.htControls);
		}

		[Fact]
		public void TheCompareRulesAndThePowerOperator()
		{
			RunningProgram program = Start("3");
			// The program is started and closed only to get a b4p instance; the compare calls run
			// afterwards on the test thread.
			Close(program, program.Window("CRealMeteo"));
			b4p b = program.Program;
			// "" equals "0" in either order for CompareEqual; LCompareEqual allows this only when
			// the empty string is on the left, RCompareEqual only when it is on the right.
			Assert.Equal(new[] { true, true, false }, new[] { b.CompareEqual("", "0"), b.CompareEqual("0", ""), b.CompareEqual("1", "0") });
			Assert.Equal(new[] { true, false }, new[] { b.LCompareEqual("", "0"), b.LCompareEqual("0", "") });
			Assert.Equal(new[] { false, true }, new[] { b.RCompareEqual("", "0"), b.RCompareEqual("0", "") });
			// 8 is 2 to the power of 3, not 2 times 3, so * with a DDouble operand raises to a
			// power.
			Assert.Equal(8, 2 * new DDouble(3));
		}
	}
}
