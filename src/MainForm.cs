/*
 * Main window: shows the module's pages as tabs and prints its report. The constructor adds the
 * pages, connects the data and then calls SetData to fill the controls. Raport first pulls control
 * values into the data, then renders them. Podglad shows a preview whose first toolbar button
 * prints straight away. DodDane copies string values between the data and named controls at any
 * depth, and closing the window disposes the module.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Lormebex.Common;
using Lormebex.KrokOdbyt;
using Lormebex.Printing;

namespace Lormebex
{
	public class MainForm : Form
	{
		public AbstractModule Modul;
		public TabControl Zakladki = new TabControl { Dock = DockStyle.Fill };

		public MainForm(AbstractModule modul)
		{
			Modul = modul;
			Text = modul.ToString();
			Size = new Size(940, 720);
			Control[] strony = modul.Control.GetPages();
			for(int i = 0; i < strony.Length; i++)
			{
				strony[i].Dock = DockStyle.Fill;
				// Page i gets caption i from GetNames.
				Zakladki.TabPages.Add(new TabPage(modul.Control.GetNames()[i]) { Controls = { strony[i] } });
			}
			((IDataControl)modul.Control).ConnectData(modul.Data);
			modul.SetData();
			Button drukuj = new Button { Text = "Drukuj", Dock = DockStyle.Bottom };
			// Every click builds a new report from the current control values.
			drukuj.Click += (s, e) => Podglad(Raport()).ShowDialog(this);
			Controls.Add(Zakladki);
			Controls.Add(drukuj);
		}

		public Render Raport()
		{
			// Running GetData first puts edits that are only in the controls into the report.
			Modul.GetData();
			return Modul.Data.FillRender(new Render());
		}

		public static PrintPreviewDialog Podglad(Render raport)
		{
			PrintPreviewDialog podglad = new PrintPreviewDialog { Document = raport, Size = new Size(800, 900) };
			// A click on the toolbar's first button prints the report with a
			// StandardPrintController, replacing the controller the preview set.
			foreach(ToolBar pasek in podglad.Controls.OfType<ToolBar>())
			{
				pasek.ButtonClick += (s, e) =>
				{
					if(e.Button != pasek.Buttons[0]) return;
					raport.PrintController = new StandardPrintController();
					raport.Print();
				};
			}
			return podglad;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Disposing the module also disposes its control.
			Modul.Dispose();
			base.OnFormClosed(e);
		}

		public static void GetDodDane(AbstractDataModule data, Control page)
		{
			DodDane(data, page, true);
		}

		public static void SetDodDane(AbstractDataModule data, Control page)
		{
			DodDane(data, page, false);
		}

		/// <summary>
		/// Walks the whole control tree depth-first. A control is copied only if the data already
		/// holds a string under its Name, so doubles, ints, DataLists and unset keys are left
		/// alone.
		/// </summary>
		static void DodDane(AbstractDataModule data, Control page, bool pobierz)
		{
			foreach(Control pole in page.Controls)
			{
				if(data[pole.Name] is string)
				{
					if(pobierz) data[pole.Name] = pole.Text;
					else pole.Text = data.GetString(pole.Name);
				}
				DodDane(data, pole, pobierz);
			}
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm(new KrokOdbytModule()));
		}
	}
}
