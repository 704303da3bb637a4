/*
 * Builds the two findings pages and the list-item editor, and holds the data for one list item.
 * Page2 and Page3 keep their controls in public fields so other code can bind them by reference.
 * Page2 hosts a DataSelector and, below it, a ZmianaKrokControl that edits the selected item.
 * ZmianaKrokDataModule maps that editor to its keys through a DataMap and writes one report line
 * per item.
 */
using System.Windows.Forms;
using Lormebex.Common;
using Lormebex.Printing;

namespace Lormebex.KrokOdbyt
{
	public class Page2 : Strona
	{
		/// <summary>
		/// These boxes are created without names, so they are reached through these fields, not by
		/// name.
		/// </summary>
		public TextBox Szer, Grub, Dlug, Objetosc, Budowa, Podatnosc;
		public GroupBox BudowaGroup, JednorodnaGroup, EchoGroup, PodatnoscGroup;
		public CheckBox ZmianaCheck;
		public DataSelector ZmianaSelector;
		public ZmianaKrokControl Zmiana;

		public Page2()
		{
			Szer = Tekst("Szerokość [mm]:");
			Grub = Tekst("Grubość [mm]:");
			Dlug = Tekst("Długość (wymiar szczyt-podstawa) [mm]:");
			Objetosc = Tekst("Objętość [mm³]:");
			// The option order sets the stored numbers: "symetryczna" is 1 and "inna" is 3.
			BudowaGroup = Wybor("Budowa:", "symetryczna", "niesymetryczna", "inna");
			Budowa = Tekst("Budowa inna:");
			JednorodnaGroup = Wybor("Echostruktura strefy obwodowej:", "jednorodna", "niejednorodna");
			EchoGroup = Wybor("Echostruktura strefy centr. i przejściowej:", "normoechogeniczna", "hiperechogeniczna", "hipoechogeniczna");
			PodatnoscGroup = Wybor("Podatność na ucisk strefy obwodowej:", "obecna", "nieobecna");
			Podatnosc = Tekst("Podatność nieobecna - opis:");
			ZmianaCheck = Pole("Zmiany ogniskowe:", new CheckBox());
			// A UserControl has no size from its contents, so the selector is given 300 by 90.
			ZmianaSelector = Pole("Lista zmian:", new DataSelector { Size = new System.Drawing.Size(300, 90) });
			// The editor has already grown to fit its own fields, so Pole can size the page around
			// it.
			Zmiana = Pole("Zmiana:", new ZmianaKrokControl());
		}
	}

	public class ZmianaKrokControl : Strona
	{
		public TextBox Lokalizacja, Wymiar1, Wymiar2;
		public GroupBox EchoGroup;

		public ZmianaKrokControl()
		{
			// kolumna is set before the first Tekst because Pole reads it on every call. Scrolling
			// is off so the editor shows at its full size inside the scrolling page.
			kolumna = 130;
			AutoScroll = false;
			Lokalizacja = Tekst("Lokalizacja:");
			Wymiar1 = Tekst("Wymiar 1 [mm]:");
			Wymiar2 = Tekst("Wymiar 2 [mm]:");
			EchoGroup = Wybor("Echogeniczność:", "hipoechogeniczna", "hiperechogeniczna", "izoechogeniczna");
		}
	}

	public class Page3 : Strona
	{
		public CheckBox ObszarCheck, LewyWidoczny, PrawyWidoczny;
		public TextBox ObszarLok, ObszarX, ObszarY, ObszarZ, ObszarKoment, LewySrednica, PrawySrednica,
			LewyDlugosc, LewySzerokosc, LewyStruktura, PrawyDlugosc, PrawySzerokosc, PrawyStruktura, Koment;
		public GroupBox PrzewodGroup;
		/// <summary>
		/// The list of choices holds the current user's Podpis.
		/// </summary>
		public ComboBox BadanieWykonalCombo = new ComboBox { Width = 300, Items = { User.Current.Podpis } };

		public Page3()
		{
			ObszarCheck = Pole("Obszar zaburzeń unaczynienia:", new CheckBox());
			ObszarLok = Tekst("Lokalizacja obszaru:");
			ObszarX = Tekst("Wielkość obszaru X [mm]:");
			ObszarY = Tekst("Wielkość obszaru Y [mm]:");
			ObszarZ = Tekst("Wielkość obszaru Z [mm]:");
			ObszarKoment = Tekst("Obszar - uwagi:");
			LewyWidoczny = Pole("Nasieniowód lewy widoczny:", new CheckBox());
			LewySrednica = Tekst("Nasieniowód lewy - średnica [mm]:");
			PrawyWidoczny = Pole("Nasieniowód prawy widoczny:", new CheckBox());
			PrawySrednica = Tekst("Nasieniowód prawy - średnica [mm]:");
			LewyDlugosc = Tekst("Pęcherzyk lewy - długość [mm]:");
			LewySzerokosc = Tekst("Pęcherzyk lewy - szerokość [mm]:");
			LewyStruktura = Tekst("Pęcherzyk lewy - opis struktury:");
			PrawyDlugosc = Tekst("Pęcherzyk prawy - długość [mm]:");
			PrawySzerokosc = Tekst("Pęcherzyk prawy - szerokość [mm]:");
			PrawyStruktura = Tekst("Pęcherzyk prawy - opis struktury:");
			PrzewodGroup = Wybor("Przewód wytryskowy:", "widoczny", "niewidoczny");
			Koment = Tekst("Komentarz:", "", null, 60);
			Pole("Badanie wykonał:", BadanieWykonalCombo);
		}
	}

	public class ZmianaKrokDataModule : AbstractDataModule
	{
		public static readonly string
			LOKALIZACJA_KEY = "lok",
			WYMIAR1_KEY = "wym1",
			WYMIAR2_KEY = "wym2",
			ECHO_KEY = "echo";

		public ZmianaKrokDataModule()
		{
			// Used as the caption in the selector list, for example "1. Zmiana".
			name = "Zmiana";
		}

		/// <summary>
		/// Echo 1 makes the first button, "hipoechogeniczna", checked when an item is loaded.
		/// </summary>
		public override void Initialize()
		{
			this[LOKALIZACJA_KEY] = "";
			this[WYMIAR1_KEY] = 0.0;
			this[WYMIAR2_KEY] = 0.0;
			this[ECHO_KEY] = 1;
		}

		/// <summary>
		/// A new map is built on every call. Get and Set process the keys in this order, and the
		/// cast throws for any other control type.
		/// </summary>
		public override DataMap GetDataMap(Control control)
		{
			DataMap map = new DataMap(this);
			ZmianaKrokControl tmp = (ZmianaKrokControl)control;
			map.Register(LOKALIZACJA_KEY, tmp.Lokalizacja, typeof(string));
			map.Register(WYMIAR1_KEY, tmp.Wymiar1, typeof(double));
			map.Register(WYMIAR2_KEY, tmp.Wymiar2, typeof(double));
			map.Register(ECHO_KEY, tmp.EchoGroup, typeof(RadioButton));
			return map;
		}

		public override void GetData(Control control)
		{
			GetDataMap(control).Get();
		}

		public override void SetData(Control control)
		{
			GetDataMap(control).Set();
		}

		/// <summary>
		/// Writes one line, for example "lokalizacja: płat lewy, wielkość: 5 mm x 0 mm,
		/// hipoechogeniczna". An echo value outside 1 to 3 writes no word.
		/// </summary>
		public override Render FillRender(Render render)
		{
			render.Write("lokalizacja: " + GetString(LOKALIZACJA_KEY));
			// Non-breaking spaces keep the size together as one token when Render wraps. INV
			// formats 4.5 as "4.5".
			render.Write(", wielkość: " + GetDouble(WYMIAR1_KEY).ToString(INV) + "\u00A0mm\u00A0x\u00A0" + GetDouble(WYMIAR2_KEY).ToString(INV) + "\u00A0mm, ");
			int nr = GetInt(ECHO_KEY);
			if(nr == 1) render.Write("hipoechogeniczna");
			if(nr == 2) render.Write("hiperechogeniczna");
			if(nr == 3) render.Write("izoechogeniczna");
			render.NewLine();
			return render;
		}
	}
}
