using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dbasic.EnhancedControls
{
	public interface IEnhancedControl
	{
		void AddRunTimeEvent(string eventName, string subName);
	}

	/// <summary>
	/// Keeps the names of the program's objects and hooks their events to the subs in htSubs.
	/// </summary>
	public class CEnhancedObject
	{
		b4p b4p;
		public Hashtable htShemotAzamim = new Hashtable();

		public CEnhancedObject(b4p b4p)
		{
			this.b4p = b4p;
		}

		/// <summary>
		/// Hooks the .NET event eventName of o to the sub registered in htSubs under subName. The sub
		/// runs with sender set to name; where none is registered, nothing runs.
		/// </summary>
		public void AddRunTimeEvent(object o, string name, string eventName, string subName)
		{
			EventInfo ei = o.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			ei.AddEventHandler(o, Delegate.CreateDelegate(ei.EventHandlerType, new Sub(b4p, name, subName), typeof(Sub).GetMethod("Run")));
		}

		class Sub
		{
			b4p b4p;
			string name, subName;

			public Sub(b4p b4p, string name, string subName)
			{
				this.b4p = b4p;
				this.name = name;
				this.subName = subName;
			}

			public void Run(object o, EventArgs e)
			{
				b4p.del0 sub = b4p.htSubs[subName] as b4p.del0;
				if(sub == null)
					return;
				b4p.sender = name;
				sub();
			}
		}
	}

	/// <summary>
	/// A window of the device's screen size. graphics draws into its back buffer, which it paints.
	/// The first form shown is the main form; closing it ends the program.
	/// </summary>
	public class CEnhancedForm : Form
	{
		b4p b4p;
		Bitmap buffer = new Bitmap(240, 268);
		public string name;
		public Graphics graphics;

		public CEnhancedForm(b4p b4p)
		{
			this.b4p = b4p;
			ClientSize = buffer.Size;
			graphics = Graphics.FromImage(buffer);
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Closed", name + "_close");
		}

		public void show()
		{
			if(b4p.mainForm == null)
				b4p.mainForm = this;
			b4p.shownForm = this;
			Show();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(buffer, 0, 0);
			base.OnPaint(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if(this == b4p.mainForm)
				b4p.CloseProgram();
		}
	}

	public class CEnhancedButton : Button
	{
		b4p b4p;
		public string name;

		public CEnhancedButton(b4p b4p)
		{
			this.b4p = b4p;
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Click", name + "_click");
		}
	}

	public class CEnhancedImageButton : Button
	{
		b4p b4p;
		public string name, imageMode;

		public CEnhancedImageButton(b4p b4p)
		{
			this.b4p = b4p;
		}

		/// <summary>
		/// Lets the form show through the button's background.
		/// </summary>
		public bool Transparent
		{
			set { if(value) BackColor = Color.Transparent; }
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Click", name + "_click");
		}
	}

	public class CEnhancedCombo : ComboBox
	{
		b4p b4p;
		public string name;

		/// <summary>
		/// A list to choose from, as on the device.
		/// </summary>
		public CEnhancedCombo(b4p b4p)
		{
			this.b4p = b4p;
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "SelectedIndexChanged", name + "_selectionchanged");
		}
	}

	public class CEnhancedLabel : Label
	{
		public string name;

		public CEnhancedLabel(b4p b4p)
		{
		}

		/// <summary>
		/// Lets the form show through the label's background.
		/// </summary>
		public bool Transparent
		{
			set { if(value) BackColor = Color.Transparent; }
		}
	}
}
