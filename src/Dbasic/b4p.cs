/*
 * Starts a one-form program that lets the user pick a city from a fixed list and saves its
 * position in the registry. The constructor sets up shared objects and formats, works out the
 * program folder and the cPPC flag, and then calls initialize, _globals and __main_app_start in
 * that order. initialize builds and registers the controls, and __main_app_start restores the
 * saved choice and shows the form. The message loop runs only if shownForm has been set by then.
 * Each event sub catches its own exceptions and passes them to ShowError, which, like
 * CloseProgram, walks htControls and uses quitFlag to tell whether the program is stopping.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using System.Drawing;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime;
using System.Threading;
using Registry;
using System.Globalization;
using Timer = System.Windows.Forms.Timer;


namespace Dbasic
{
	public class b4p
	{
		/// <summary>
		/// CEnhancedObject and Other are created first because the controls and subs use them.
		/// initialize must run before __main_app_start, which reads and sets the controls that
		/// initialize creates. An exception thrown during this setup is shown once in a message
		/// box, and the constructor then returns, which ends the program.
		/// </summary>
		public b4p(string[] args)
		{
           try
            { 
			CEnhancedObject = new EnhancedControls.CEnhancedObject(this);
			Other = new Other(this);
			dateFormat="MM/dd/yyyy";
            timeFormat="HH:mm";
			// Records the thread that runs the constructor and the message loop.
			tdRunning = Thread.CurrentThread;
			b4pdir=Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            cPPC="true";
			// Cuts the six characters "file:\", so "file:\Program Files\App" becomes "Program
			// Files\App". cPPC becomes "false" only when this prefix was found and the platform is
			// not Windows CE; otherwise it stays "true".
			if(b4pdir.StartsWith(@"file:\"))
			{
			  b4pdir=b4pdir.Remove(0,6);
               if(Environment.OSVersion.Platform!=PlatformID.WinCE)
               {
                    cPPC="false";

               }
		    }
				var__main_args = args;
				autoScale = true;
				
				
				initialize();
			    _globals();
			    __main_app_start();
			// If no form was set as shownForm during startup, Application.Run is skipped and the
			// constructor returns at once.
			if(shownForm!=null)
				Application.Run(shownForm);
			}
             catch(Exception ex)
            { 
             MessageBox.Show("Error loading program.\n" +ex.Message,"Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
			
		}       
		
		[STAThread]
		static void Main(string[] args)
		{
			new b4p(args);
		}
		
		public Color transColor = Color.Violet;
		public SolidBrush foreBrush = new SolidBrush(Color.Violet);
		
		/// <summary>
		/// Maps each sub name to its del0 delegate. initialize fills it using the same names as the
		/// methods.
		/// </summary>
		public Hashtable htSubs = new Hashtable();
		/// <summary>
		/// Maps names to controls and to other objects such as the registry wrapper.
		/// AddRuntimeEvent looks names up here, and ShowError and CloseProgram walk every entry.
		/// </summary>
		public CHtControls htControls = new CHtControls();
		/// <summary>
		/// Enhanced controls keep their own event table, so they add the event themselves. Any
		/// other object is passed, together with its name, to CEnhancedObject.
		/// </summary>
		private void AddRuntimeEvent(string name, string eventName, string subName)
		{
			if(htControls[name] is IEnhancedControl)
			{
				((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName,subName);
				return;
			}
			CEnhancedObject.AddRunTimeEvent(htControls[name],name,eventName,subName);
		}
		public EnhancedControls.CEnhancedForm mainForm;
		public EnhancedControls.CEnhancedForm shownForm;
		static public CultureInfo cul = new CultureInfo("en-US",false);
		public EnhancedControls.CEnhancedObject CEnhancedObject;



		
		public System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
		public string sender = "";



		/// <summary>
		/// Treats an empty string and "0" as equal in either order, so ("", "0") and ("0", "") are
		/// both true. Every other pair uses plain ordinal equality, so ("0", "0.0") is false.
		/// </summary>
		public bool CompareEqual(string lSide,string rSide)
		{
			if((lSide=="" && rSide=="0") || (lSide=="0" && rSide==""))
				return true;
				return lSide==rSide; 
		}
		/// <summary>
		/// One-sided form: only an empty left side matches "0" on the right, and ("0", "") falls
		/// through to plain equality and is false.
		/// </summary>
		public bool LCompareEqual(string lSide,string rSide)
		{
			if((lSide=="" && rSide=="0"))
				return true;
			return lSide==rSide; 
		}
		/// <summary>
		/// Mirror of LCompareEqual: only "0" on the left matches an empty right side.
		/// </summary>
		public bool RCompareEqual(string lSide,string rSide)
		{
			if( (lSide=="0" && rSide==""))
				return true;
			return lSide==rSide; 
		}

		/// <summary>
		/// Returns true when the program should stop, either because it is already quitting or
		/// because the user answers No, and false when it should go on. While the dialog is open,
		/// every enabled timer in htControls is switched off so its ticks cannot raise more errors.
		/// Only the timers switched off here are turned back on, and only after a Yes.
		/// </summary>
		public bool ShowError(Exception ex,string subName)
		{
			Cursor.Current = Cursors.Default;
			if(quitFlag)
				return true;
			ArrayList htErrorTimer = new ArrayList();
			foreach(DictionaryEntry d in htControls)
			{
				object o = d.Value;
				if(o is Timer)
				{
					if(((Timer)o).Enabled==true)
					{
						((Timer)o).Enabled=false;
						htErrorTimer.Add(o);
					}
				}
			}
			if(MessageBox.Show("An error occurred on sub " +  subName + ".\r\n\r\n" + ex.Message + "\r\nContinue?" ,"Basic4ppc",   MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)==DialogResult.No)
			{
				// Set before mainForm is closed so that errors raised during shutdown return at
				// once without another dialog.
				quitFlag=true;
				if(mainForm!=null)
					mainForm.Close();
				return true;
			}
			foreach(Timer t in htErrorTimer)
				t.Enabled=true;
			return false;
		}
		public bool quitFlag=false;


		private Other Other;
		public Hashtable htStreams = new Hashtable();

		/// <summary>
		/// quitFlag is set first so that ShowError stays silent during teardown. Every stream is
		/// closed, forms other than mainForm are closed and timers are stopped. Then every entry
		/// that implements IDisposable is disposed, and any exception from Dispose is ignored so
		/// one failure does not stop the rest. htStreams and htControls both end empty.
		/// </summary>
		public void CloseProgram()
		{
			quitFlag=true;
			shownForm=null;
			// htShemotAzamim maps objects to their names (see __main_app_start), and it is emptied
			// here along with the other tables.
			if(CEnhancedObject.htShemotAzamim!=null)
				CEnhancedObject.htShemotAzamim.Clear();
			foreach(DictionaryEntry de in htStreams)
			{
				((IStream)de.Value).Close();
			}
			htStreams.Clear();
			foreach(DictionaryEntry d in htControls)
			{
				object o = d.Value;
					if(o is CEnhancedForm)
					{
						if(o!=mainForm)
							((CEnhancedForm)o).Close();
					}
					else if(o is Timer)
					{
						((Timer)o).Enabled=false;
					}
					try
					{
						if(o!=null)
						{
							if(o is IDisposable)
								((IDisposable)o).Dispose();
						}
					}
					catch
					{
					}
			}
			htControls.Clear();
			GC.Collect();
			Cursor.Current = Cursors.Default;
		}
		  
		Random rnd = new Random();
		String[] localVars;

		public string dateFormat ,timeFormat,b4pdir;
       
		public CCompareNumbers numbersCompare;
		public System.Collections.Comparer caseCompare;
		public System.Collections.CaseInsensitiveComparer caseNotCompare;

		/// <summary>
		/// Holds "true" or "false" as text and is set by the constructor.
		/// </summary>
		public static string cPPC; 
		public Thread tdRunning;
		public Exception lastError;
          string[] var__main_args;

        EnhancedControls.CEnhancedForm __main_form1 ;
        EnhancedControls.CEnhancedImageButton __main_label2 ;
        EnhancedControls.CEnhancedButton __main_button1 ;
        EnhancedControls.CEnhancedCombo __main_combobox1 ;
        EnhancedControls.CEnhancedLabel __main_label1 ;

        private Registry.Registry __main_registry;


		string _globals( )
		{
			return "";
		}
		/// <summary>
		/// __main_registry is created only in __main_app_start, so this sub relies on that having
		/// run.
		/// </summary>
		string __main_button1_click( )
		{
			try
			{
			// Stores the combo position as text formatted with cul, so index 7 becomes "7", and
			// with nothing selected SelectedIndex is -1 and "-1" is stored. __main_app_start reads
			// this number back, so the item order in initialize must stay fixed.
			__main_registry.SetStringValue("Software\\Microsoft\\CHome\\CRealMeteo","city",__main_combobox1.SelectedIndex.ToString(cul));
			return "";}
			catch(Exception _e)
			{
				ShowError(_e,"__main_button1_click");
			}
			return "";
		}
		string __main_app_start( )
		{
			try
			{
			// Handles a repeated run: the earlier registry object's name entry is removed before a
			// new object replaces it in htControls.
			if(htControls["__main_registry"]!=null)
				CEnhancedObject.htShemotAzamim.Remove(htControls["__main_registry"]);
			__main_registry = new Registry.Registry();
			htControls["__main_registry"] = __main_registry;
			CEnhancedObject.htShemotAzamim[__main_registry] = "__main_registry"; 
			// Every subkey path later given to this object is taken relative to the local machine
			// root.
			__main_registry.RootKey(Registry.Registry.rtLocalMachine);
	
			
			// GetString returns "" for a missing value: before the first save no city is selected.
			// A stored index beyond the list makes the assignment throw; ShowError runs, and
			// because the throw comes first, the form is not shown.
			string city = __main_registry.GetString("Software\\Microsoft\\CHome\\CRealMeteo","city");
			if(city != "")
				__main_combobox1.SelectedIndex = (int)double.Parse(city,cul);
			
				
			__main_form1.show();
			
			__main_label2.Text = "Версия: 0.2\r\nАвтор: Selrovel\r\nhttp://ppc.example";
			
			return "";}
			catch(Exception _e)
			{
				ShowError(_e,"__main_app_start");
			}
			return "";
		}
		/// <summary>
		/// If the browser key does not exist, OpenSubKey throws ExternalException, and that
		/// exception reaches ShowError here.
		/// </summary>
		string __main_label2_click( )
		{
			string tempcommand = "";
			try
			{
			// Reads the default browser command line and strips its quote characters,
			// then launches it with the page address as the argument.
			tempcommand = __main_registry.GetString("SOFTWARE\\Microsoft\\Shell\\Rai\\:DEFBROWSER","1");
				
			this.Other.Shell(tempcommand.Replace("\"",""),"http://ppc.example"); 
			return "";}
			catch(Exception _e)
			{
				ShowError(_e,"__main_label2_click");
			}
			return "";
		}
		/// <summary>
		/// Static scaling values shared by every instance; the constructor sets autoScale to true.
		/// </summary>
		public static double scaleX = 1;
		public static double scaleY = 1;
		public static double fixX = 1; 
		public static double fixY = 1;
		public static bool autoScale=false;

		/// <summary>
		/// Registers the three subs under their method names, then builds each control in turn: it
		/// sets properties, wires events, adds the control to the form and records it in htControls
		/// by name. htSubs.Add throws on a duplicate key, so this method can run only once per
		/// instance.
		/// </summary>
		void initialize()
		{
          htSubs.Add("__main_label2_click",new del0(__main_label2_click));
          htSubs.Add("__main_app_start",new del0(__main_app_start));
          htSubs.Add("__main_button1_click",new del0(__main_button1_click));
          __main_form1 = new Dbasic.EnhancedControls.CEnhancedForm(this);
    __main_form1.name = "__main_form1";
    __main_form1.Text = "CRealMeteo";

    __main_form1.BackColor = Color.FromArgb(-1);
    // Paints the form's full width and height with its background color through the form's own
    // graphics object, before any control is added.
    __main_form1.graphics.FillRectangle(new SolidBrush(__main_form1.BackColor),0,0,__main_form1.Width,__main_form1.Height);
   __main_form1.AddEvents();

    htControls.Add("__main_form1",__main_form1);

    __main_label2 = new Dbasic.EnhancedControls.CEnhancedImageButton(this);
    __main_label2.name = "__main_label2";
    __main_label2.Left = 5;
    __main_label2.Top = 190;
    __main_label2.Width = 230;
    __main_label2.Height = 75;
   
    __main_label2.Text = "";

    __main_label2.BackColor = Color.FromArgb(-2830136);
    __main_label2.ForeColor = Color.FromArgb(-16777216);

	__main_label2.imageMode = "cNormalImage";
    __main_label2.Transparent = true;
    __main_label2.Enabled = true;
    __main_label2.Visible = true;
    __main_label2.Font = new Font(__main_label2.Font.Name,9,__main_label2.Font.Style);
   __main_label2.AddEvents();

    __main_form1.Controls.Add(__main_label2);
    htControls.Add("__main_label2",__main_label2);

    __main_button1 = new Dbasic.EnhancedControls.CEnhancedButton(this);
    __main_button1.name = "__main_button1";
    __main_button1.Left = 70;
    __main_button1.Top = 150;
    __main_button1.Width = 100;
    __main_button1.Height = 35;
   
    __main_button1.Text = "Сохранить";

    __main_button1.BackColor = Color.FromArgb(-16711936);
    __main_button1.ForeColor = Color.FromArgb(-1);


    __main_button1.Enabled = true;
    __main_button1.Visible = true;
    __main_button1.Font = new Font(__main_button1.Font.Name,12,__main_button1.Font.Style);
   __main_button1.AddEvents();

    __main_form1.Controls.Add(__main_button1);
    htControls.Add("__main_button1",__main_button1);
    __main_combobox1 = new Dbasic.EnhancedControls.CEnhancedCombo(this);
    __main_combobox1.name = "__main_combobox1";
    __main_combobox1.Left = 5;
    __main_combobox1.Top = 25;
    __main_combobox1.Width = 230;
    __main_combobox1.Height = 30;
   
    __main_combobox1.Text = "";

    __main_combobox1.BackColor = Color.FromArgb(-1);
    __main_combobox1.ForeColor = Color.FromArgb(-16777216);


    __main_combobox1.Enabled = true;
    __main_combobox1.Visible = true;
    __main_combobox1.Font = new Font(__main_combobox1.Font.Name,12,__main_combobox1.Font.Style);
   
     // Twenty-five cities at positions 0 to 24. The saved registry value is a position in this
     // list, so inserting or reordering items changes which city a stored number selects.
     __main_combobox1.Items.Add("Анапа");
     __main_combobox1.Items.Add("Воронеж");
     __main_combobox1.Items.Add("Геленджик");
     __main_combobox1.Items.Add("Екатеринбург");
     __main_combobox1.Items.Add("Калининград");
     __main_combobox1.Items.Add("Краснодар (Центр)");
     __main_combobox1.Items.Add("Краснодар (Энка)");
     __main_combobox1.Items.Add("Москва (Марксистская)");
     __main_combobox1.Items.Add("Москва (Беляево)");
     __main_combobox1.Items.Add("Москва (МГУ)");
     __main_combobox1.Items.Add("Москва (Шереметьево)");
     __main_combobox1.Items.Add("Москва (Сокольника)");
     __main_combobox1.Items.Add("Москва (Мытищи)");
     __main_combobox1.Items.Add("Новороссийск");
     __main_combobox1.Items.Add("Новосибирск");
     __main_combobox1.Items.Add("Пермь (Центр)");
     __main_combobox1.Items.Add("Пермь (Пермь-2)");
     __main_combobox1.Items.Add("Ростов-на-Дону");
     __main_combobox1.Items.Add("Санкт-Петербург (Центр)");
     __main_combobox1.Items.Add("Санкт-Петербург (Север)");
     __main_combobox1.Items.Add("Севастополь");
     __main_combobox1.Items.Add("Сочи (Центр)");
     __main_combobox1.Items.Add("Сочи (Ривьера)");
     __main_combobox1.Items.Add("Хабаровск");
     __main_combobox1.Items.Add("Челябинск");
   
    __main_form1.Controls.Add(__main_combobox1);
    htControls.Add("__main_combobox1",__main_combobox1);
     
   // Events for the combo are wired after it has been added to the form and to htControls, unlike
   // the other controls.
   __main_combobox1.AddEvents();

    // label1 gets no AddEvents call, so no event wiring is set up for it here.
    __main_label1 = new Dbasic.EnhancedControls.CEnhancedLabel(this);
    __main_label1.name = "__main_label1";
    __main_label1.Left = 5;
    __main_label1.Top = 5;
    __main_label1.Width = 50;
    __main_label1.Height = 20;
   
    __main_label1.Text = "Город:";

    __main_label1.BackColor = Color.FromArgb(-2302756);
    __main_label1.ForeColor = Color.FromArgb(-16777216);

    __main_label1.Enabled = true;
    __main_label1.Visible = true;
    __main_label1.Transparent = true;
    __main_label1.Font = new Font(__main_label1.Font.Name,9,__main_label1.Font.Style);

    __main_form1.Controls.Add(__main_label1);
    htControls.Add("__main_label1",__main_label1);
		}
		/// <summary>
		/// String-returning delegate types for subs with zero to three string arguments; every sub
		/// registered in this program uses del0.
		/// </summary>
		public delegate string del0();
		public delegate string del1(string a);
		public delegate string del2(string a,string b);
		public delegate string del3(string a,string b,string c);
	}
}
