/*
 * Stores form values by string key in each data module and moves them between Windows Forms
 * controls, the table and the printed report. AbstractDataModule holds the table and has typed
 * getters and virtual hooks: GetData copies controls into the table, SetData copies the table into
 * controls, and FillRender writes to a Render. DataMap pairs keys with controls and a declared
 * type, and that type picks the conversion in each direction. A list-valued key holds a DataList
 * of sub-modules edited through a DataSelector. Initialize should run before the getters read,
 * because a key that was never set reads as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lormebex.Printing;

namespace Lormebex.Common
{
	/// <summary>
	/// MainForm treats GetPages and GetNames as parallel arrays, using name i as the tab caption of
	/// page i, so both must have the same length and order.
	/// </summary>
	public interface IAbstractControl
	{
		Control[] GetPages();
		string[] GetNames();
	}

	/// <summary>
	/// MainForm casts the module's control to this interface and calls ConnectData before the first
	/// SetData.
	/// </summary>
	public interface IDataControl
	{
		void ConnectData(AbstractDataModule data);
	}

	public abstract class AbstractDataModule
	{
		/// <summary>
		/// Doubles are parsed and formatted with the invariant culture, so "12.5" always uses a dot
		/// whatever the machine's culture.
		/// </summary>
		public static readonly CultureInfo INV = CultureInfo.InvariantCulture;
		public string name;
		/// <summary>
		/// Hashtable returns null for a missing key instead of throwing, so the getters below see
		/// null for unset keys.
		/// </summary>
		Hashtable dane = new Hashtable();

		public object this[string key]
		{
			get { return dane[key]; }
			set { dane[key] = value; }
		}

		/// <summary>
		/// The default does nothing. DataSelector.Dodaj calls this on every new list item to fill
		/// its defaults.
		/// </summary>
		public virtual void Initialize() { }
		/// <summary>
		/// The default map has no entries, so Get and Set on it do nothing.
		/// </summary>
		public virtual DataMap GetDataMap(Control control) { return new DataMap(this); }
		public virtual void GetData(Control control) { }
		public virtual void SetData(Control control) { }
		public virtual Render FillRender(Render render) { return render; }

		public void GetData(Control[] pages)
		{
			foreach(Control page in pages) GetData(page);
		}

		public void SetData(Control[] pages)
		{
			foreach(Control page in pages) SetData(page);
		}

		/// <summary>
		/// Through Convert, a null value reads as 0, "" or false, and a value of an unsuitable type
		/// throws. Only the double and string getters pass the invariant culture.
		/// </summary>
		public double GetDouble(string key) { return Convert.ToDouble(this[key], INV); }
		public string GetString(string key) { return Convert.ToString(this[key], INV); }
		public int GetInt(string key) { return Convert.ToInt32(this[key]); }
		public bool GetBool(string key) { return Convert.ToBoolean(this[key]); }
		/// <summary>
		/// This cast throws if the key holds something other than a DataList. A null value passes
		/// through as null.
		/// </summary>
		public DataList GetDataList(string key) { return (DataList)this[key]; }
		/// <summary>
		/// This is true for a missing key as well as for whitespace-only text.
		/// </summary>
		public bool EmptyVal(string key) { return GetString(key).Trim() == ""; }
	}

	public abstract class MainDataModule : AbstractDataModule
	{
		/// <summary>
		/// Page1 also uses these keys as the names of its text boxes, so lookups by control name
		/// pair them with the data.
		/// </summary>
		public static readonly string PACJENT = "pacjent", DATA = "databad";

		public abstract string NazwaBadania();

		/// <summary>
		/// The date is stored as text in day.month.year form. DodDane only copies keys whose value
		/// is already a string.
		/// </summary>
		public override void Initialize()
		{
			this[PACJENT] = "";
			this[DATA] = DateTime.Today.ToString("dd.MM.yyyy");
		}

		/// <summary>
		/// Writes the title in bold, then two label/value lines and a blank line. Pozycja leaves
		/// the font at DefaultFont for whatever follows.
		/// </summary>
		public override Render FillRender(Render render)
		{
			render.Font(Render.DefaultBoldFont);
			render.Write(NazwaBadania());
			render.NewLine();
			FunHelp.Pozycja(render, "Pacjent: ", GetString(PACJENT));
			FunHelp.Pozycja(render, "Data badania: ", GetString(DATA));
			render.NewLine();
			return render;
		}
	}

	public class DataList : List<AbstractDataModule>
	{
		/// <summary>
		/// This records the item type that DataSelector.Dodaj passes to Activator.CreateInstance.
		/// </summary>
		public readonly Type typ;

		public DataList(Type typ)
		{
			this.typ = typ;
		}

		/// <summary>
		/// The indexer is 1-based and read-only: list[2] returns base[1]. It only hides the List
		/// indexer when the reference is typed as DataList; foreach, Count and Remove keep normal
		/// List behaviour.
		/// </summary>
		public new AbstractDataModule this[int nr]
		{
			get { return base[nr - 1]; }
		}
	}

	public class DataMap
	{
		AbstractDataModule data;
		/// <summary>
		/// A non-null edytor marks a list entry. Its pole is then a DataSelector and its typ is the
		/// item type.
		/// </summary>
		List<(string klucz, Control pole, Type typ, Control edytor)> pola = new List<(string, Control, Type, Control)>();

		public DataMap(AbstractDataModule data)
		{
			this.data = data;
		}

		public void Register(string key, Control control, Type type)
		{
			pola.Add((key, control, type, null));
		}

		public void Register(string key, DataSelector selector, Type itemType, Control editor)
		{
			pola.Add((key, selector, itemType, editor));
		}

		/// <summary>
		/// Checks run in a fixed order: list entry, double, bool, radio group, and text for
		/// everything else. A list entry writes no key; it saves the editor into the selected item,
		/// which already lives in the stored DataList.
		/// </summary>
		public void Get()
		{
			foreach(var p in pola)
			{
				if(p.edytor != null)
					((DataSelector)p.pole).Zapisz();
				else if(p.typ == typeof(double))
				{
					// A failed parse leaves 0 because TryParse resets the out value. "12.5" gives
					// 12.5, but "" and "12,5" both give 0.
					double.TryParse(p.pole.Text, NumberStyles.Float, AbstractDataModule.INV, out double liczba);
					data[p.klucz] = liczba;
				}
				else if(p.typ == typeof(bool))
					data[p.klucz] = ((CheckBox)p.pole).Checked;
				else if(p.typ == typeof(RadioButton))
					data[p.klucz] = Radia(p.pole).FindIndex(r => r.Checked) + 1;
				else
					data[p.klucz] = p.pole.Text;
			}
		}

		/// <summary>
		/// Double keys fall to the text branch, so 7.25 is shown as "7.25" in invariant form.
		/// </summary>
		public void Set()
		{
			foreach(var p in pola)
			{
				// Rebinds the selector to the DataList stored under the key and shows its first
				// item.
				if(p.edytor != null)
					((DataSelector)p.pole).Connect(p.edytor, p.typ, data, data.GetDataList(p.klucz));
				else if(p.typ == typeof(bool))
					((CheckBox)p.pole).Checked = data.GetBool(p.klucz);
				else if(p.typ == typeof(RadioButton))
				{
					List<RadioButton> radia = Radia(p.pole);
					// Stored value 2 checks the second button and unchecks the rest. A value of 0
					// or one out of range leaves every button unchecked.
					for(int i = 0; i < radia.Count; i++) radia[i].Checked = i + 1 == data.GetInt(p.klucz);
				}
				else
					p.pole.Text = data.GetString(p.klucz);
			}
		}

		/// <summary>
		/// Only direct RadioButton children are taken, in Controls order. Wybor adds them in option
		/// order, so position n matches option n.
		/// </summary>
		static List<RadioButton> Radia(Control grupa)
		{
			return grupa.Controls.OfType<RadioButton>().ToList();
		}
	}

	/// <summary>
	/// Pairs the page control with its data module, and disposing the module disposes the control.
	/// </summary>
	public abstract class AbstractModule : IDisposable
	{
		protected IAbstractControl control;
		protected AbstractDataModule data;

		public IAbstractControl Control { get { return control; } set { control = value; } }
		public AbstractDataModule Data { get { return data; } set { data = value; } }

		public abstract void GetData();
		public abstract void SetData();

		public void Dispose()
		{
			Dispose(true);
		}

		public virtual void Dispose(bool disposing)
		{
			// The control must implement IDisposable; any WinForms Control does.
			if(disposing) ((IDisposable)control).Dispose();
		}
	}

	public class User
	{
		public static readonly User Current = new User();
		/// <summary>
		/// This is the operating-system user name, read once when Current is first created.
		/// </summary>
		public string Podpis = Environment.UserName;
	}

	public static class FunHelp
	{
		/// <summary>
		/// Writes each non-blank part in the fixed order given in the array. A whitespace-only part
		/// writes neither its label nor its value.
		/// </summary>
		public static Render lastPagePrint(Render render, string inneMaterialy, string lekarzKons, string wnioski, string inne, string lekarzKier)
		{
			string[,] czesci = {{"Inne materiały: ", inneMaterialy}, {"Lekarz konsultujący: ", lekarzKons},
				{"Wnioski: ", wnioski}, {"Inne: ", inne}, {"Lekarz kierujący: ", lekarzKier}};
			for(int i = 0; i < czesci.GetLength(0); i++)
			{
				if(czesci[i, 1].Trim() != "") Pozycja(render, czesci[i, 0], czesci[i, 1]);
			}
			return render;
		}

		/// <summary>
		/// Writes the label in bold and the value in the default font, then ends the line.
		/// </summary>
		public static void Pozycja(Render render, string etykieta, string wartosc)
		{
			render.Font(Render.DefaultBoldFont);
			render.Write(etykieta);
			render.Font(Render.DefaultFont);
			render.Write(wartosc);
			render.NewLine();
		}
	}
}
