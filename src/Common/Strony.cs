/*
 * Builds form pages by stacking labelled controls in two columns: a label on the left and the
 * field starting at x = kolumna. Strona.Pole puts each new field below the lowest existing child
 * of its parent and grows the parent to fit. Tekst and Wybor are shortcuts for text boxes and
 * radio groups. Page1 and PageSuma name their text boxes after data keys so they can be found by
 * name. DataSelector edits a DataList with a list box, add and remove buttons, and one editor
 * control that shows the selected item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lormebex.Common
{
	public class Strona : UserControl
	{
		/// <summary>
		/// Fields start at this x and labels are kolumna - 10 wide. Subclasses must set it before
		/// their first Pole call.
		/// </summary>
		protected int kolumna = 280;

		public Strona()
		{
			AutoScroll = true;
		}

		/// <summary>
		/// The new row's y is the larger of the parent's display top + 4 and every child's Bottom +
		/// 4. For example, bottoms of 27 and 24 give y = 31. The label sits 3 pixels lower to line
		/// up with the field. The parent only ever grows.
		/// </summary>
		public T Pole<T>(string etykieta, T pole, Control rodzic = null) where T : Control
		{
			rodzic = rodzic ?? this;
			int y = rodzic.DisplayRectangle.Top + 4;
			foreach(Control c in rodzic.Controls) y = Math.Max(y, c.Bottom + 4);
			rodzic.Controls.Add(new Label { Text = etykieta, Bounds = new Rectangle(8, y + 3, kolumna - 10, 20) });
			pole.Location = new Point(kolumna, y);
			rodzic.Controls.Add(pole);
			rodzic.Size = new Size(Math.Max(rodzic.Width, pole.Right + 8), Math.Max(rodzic.Height, pole.Bottom + 8));
			return pole;
		}

		public TextBox Tekst(string etykieta, string nazwa = "", Control rodzic = null, int wysokosc = 20)
		{
			// Only boxes taller than 20 are multiline. The name defaults to empty, so such boxes
			// cannot be found by name.
			return Pole(etykieta, new TextBox { Name = nazwa, Width = 300, Multiline = wysokosc > 20, Height = wysokosc }, rodzic);
		}

		public GroupBox Wybor(string etykieta, params string[] opcje)
		{
			// Each option takes 140 pixels, so three options give a group 428 wide. The group
			// always goes on the page itself, and sharing one container makes its buttons mutually
			// exclusive.
			GroupBox grupa = new GroupBox { Size = new Size(140 * opcje.Length + 8, 36) };
			for(int i = 0; i < opcje.Length; i++)
				grupa.Controls.Add(new RadioButton { Text = opcje[i], Bounds = new Rectangle(8 + 140 * i, 10, 135, 22) });
			return Pole(etykieta, grupa);
		}
	}

	public class Page1 : Strona
	{
		/// <summary>
		/// Starts hidden at a fixed spot below the first three rows. The two fields added into it
		/// make it grow.
		/// </summary>
		public GroupBox groupBoxOpcjeBadania = new GroupBox { Text = "Opcje badania", Visible = false, Location = new Point(0, 90) };

		public Page1()
		{
			// Named with data keys so Controls.Find and DodDane can reach the fields by key.
			Tekst("Pacjent:", MainDataModule.PACJENT);
			Tekst("Data badania:", MainDataModule.DATA);
			Tekst("Lekarz kierujący:", "lekkier");
			Controls.Add(groupBoxOpcjeBadania);
			Tekst("Lekarz konsultujący:", "lekkons", groupBoxOpcjeBadania);
			Tekst("Inne materiały:", "innebad", groupBoxOpcjeBadania, 60);
		}
	}

	public class PageSuma : Strona
	{
		public string tytul = "Wnioski";

		public PageSuma()
		{
			Tekst("Wnioski:", "wnioskibad", null, 120);
			Tekst("Inne:", "innerez", null, 120);
		}
	}

	public class DataSelector : UserControl
	{
		/// <summary>
		/// The list is public so its selection can also be set from outside the control.
		/// </summary>
		public ListBox Lista = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
		Control edytor;
		Type typ;
		DataList lista;
		AbstractDataModule wybrany;

		public DataSelector()
		{
			Button dodaj = new Button { Text = "Dodaj", Dock = DockStyle.Right }, usun = new Button { Text = "Usuń", Dock = DockStyle.Right };
			dodaj.Click += (s, e) => Dodaj();
			usun.Click += (s, e) => Usun();
			Lista.SelectedIndexChanged += (s, e) => Wybierz();
			// The Fill list is added first; WinForms docks controls in reverse z-order, so the
			// list gets the space left beside the two right-docked buttons.
			Controls.AddRange(new Control[] {Lista, usun, dodaj});
		}

		/// <summary>
		/// wybrany is cleared before Pokaz, so the editor's current contents are not saved into any
		/// item of the new list.
		/// </summary>
		public void Connect(Control editor, Type itemType, AbstractDataModule data, DataList list)
		{
			edytor = editor;
			typ = itemType;
			lista = list;
			wybrany = null;
			Pokaz(0);
		}

		public void Zapisz()
		{
			// Copies the editor's fields into the selected item, or does nothing when no item is
			// selected.
			if(wybrany != null) wybrany.GetData(edytor);
		}

		/// <summary>
		/// Saves the previous item before loading the new one; loading first would overwrite the
		/// unsaved edits. The +1 matches the 1-based DataList indexer.
		/// </summary>
		void Wybierz()
		{
			Zapisz();
			wybrany = Lista.SelectedIndex < 0 ? null : lista[Lista.SelectedIndex + 1];
			if(wybrany != null) wybrany.SetData(edytor);
		}

		public void Dodaj()
		{
			// The item type needs a public parameterless constructor. The new item becomes the
			// last entry and is selected.
			AbstractDataModule nowy = (AbstractDataModule)Activator.CreateInstance(typ);
			nowy.Initialize();
			lista.Add(nowy);
			Pokaz(lista.Count - 1);
		}

		public void Usun()
		{
			// List.Remove returns false on null, so with nothing selected no item is removed.
			lista.Remove(wybrany);
			wybrany = null;
			Pokaz(0);
		}

		void Pokaz(int indeks)
		{
			// Saves the current item, then clears wybrany so a selection change raised by
			// Items.Clear does not save again.
			Zapisz();
			wybrany = null;
			Lista.Items.Clear();
			// Captions are numbered from 1 and use each item's name, such as "1. Zmiana".
			for(int i = 1; i <= lista.Count; i++) Lista.Items.Add(i + ". " + lista[i].name);
			// Setting SelectedIndex raises SelectedIndexChanged, and Wybierz then loads the item
			// into the editor. For an empty list the index is -1, so nothing is selected and the
			// editor is disabled.
			Lista.SelectedIndex = Math.Min(indeks, lista.Count - 1);
			edytor.Enabled = wybrany != null;
		}
	}
}
