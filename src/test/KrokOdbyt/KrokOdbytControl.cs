/*
 * Binds a four-page WinForms editor for the report titled "Gruczoł krokowy - badanie
 * przezodbytnicze" to a keyed data module, and prints that report. KrokOdbytModule creates the
 * control and the data module and fills in defaults. Its GetData and SetData pass the four pages
 * to the data module, which copies values between widgets and keys. For each page, GetDataMap says
 * which key binds to which widget and how the value is converted. Page1 and PageSuma are also
 * handled by the MainForm helpers. FillRender reads the stored values, including the DataList of
 * lesion entries under ZMIANY_KEY, and writes the report section by section.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormebex.Common;
using Lormebex.Printing;

namespace Lormebex.KrokOdbyt
{
	/// <summary>
	/// Hosts the four editor pages, created in the constructor after InitializeComponent. GetPages
	/// and GetNames must list them in the same order, because name i labels page i.
	/// </summary>
	public class KrokOdbytControl : UserControl, IAbstractControl, IDataControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Public, so KrokOdbytModule and KrokOdbytDataModule can reach the pages and their widgets
		/// directly.
		/// </summary>
		public Lormebex.Common.Page1 Page1;
		public Lormebex.KrokOdbyt.Page2 Page2;
		public Lormebex.KrokOdbyt.Page3 Page3;
		public Lormebex.Common.PageSuma PageSuma;

		public KrokOdbytControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Page1 = new Page1();
			Page2 = new Page2();
			Page3 = new Page3();
			PageSuma = new PageSuma();
			// Page1 is a shared Common type. This editor turns on its examination-options group
			// box.
			Page1.groupBoxOpcjeBadania.Visible = true;
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here. InitializeComponent creates it empty,
			// and the shown code adds nothing to it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region IAbstractControl Members

		public Control[] GetPages()
		{
			return new Control[] {Page1, Page2, Page3, PageSuma};
		}

		public string[] GetNames()
		{
			// Keep in step with GetPages. The fourth label is read from PageSuma.tytul, so the
			// summary page supplies its own title.
			return new string[] {"Dane badania",
				"USG gruczołu krokowego przezodbytnicze I",
				"USG gruczołu krokowego przezodbytnicze II",
				PageSuma.tytul};
		}

		#endregion

		#region IDataControl Members

		public void ConnectData(AbstractDataModule data)
		{
			// Connects Page2's ZmianaSelector to the Zmiana editor and to the list stored under
			// ZMIANY_KEY. It needs Initialize or loaded data to have stored a DataList there; a
			// value of another type makes the cast throw.
			Page2.ZmianaSelector.Connect(Page2.Zmiana, typeof(ZmianaKrokDataModule), data, (DataList)data[KrokOdbytDataModule.ZMIANY_KEY]);
		}
		#endregion
	}

	/// <summary>
	/// Holds every value of one examination under string keys, and knows how to bind them to the
	/// pages and print them.
	/// </summary>
	public class KrokOdbytDataModule : MainDataModule
	{
		#region Klucze
		/// <summary>
		/// Most keys appear in three places: a default in Initialize, a widget binding in
		/// GetDataMap, and a line in FillRender. A new field needs all three. INNE, WNIOSKI,
		/// INNEMATERIALY and both LEKARZE keys are not bound in GetDataMap; they reach the printout
		/// through FunHelp.lastPagePrint.
		/// </summary>
		public static readonly string
			INNE = "innerez",
			WNIOSKI = "wnioskibad",
			INNEMATERIALY = "innebad", 
			LEKARZEKIER = "lekkier", 
			LEKARZEKONS = "lekkons", 
			//strona 1
			SZER_KEY = "szer",
			GRUB_KEY = "grub",
			DLUG_KEY = "dlug",
			OBJETOSC_KEY = "objetosc",

			BUDOWA_KEY = "bud",
			BUDOWA_N_KEY = "bud_n",
			//2
			JEDNORODNA_KEY = "jednorod",
			ECHO_KEY = "echo",
			//1
			PODATNOSC_KEY = "podat", 
			PODATNOSC_N_KEY = "podat_n",
			//strona 2
			ZMIANY_OB_KEY = "zmiany_ob",
			ZMIANY_KEY = "ZmianaKrok:zmiana",

			OBSZAR_OB_KEY = "obszar_ob",
			OBSZAR_LOK_KEY = "obszar_lok",
			OBSZARX_KEY = "obszarx",
			OBSZARY_KEY = "obszary",
			OBSZARZ_KEY = "obszarz",
			OBSZAR_KOMENT_KEY = "obszar_kom",

			LEWY_WID_KEY = "l_wid",
			LEWY_SRED_KEY = "l_sred",
			PRAWY_WID_KEY = "p_wid",
			PRAWY_SRED_KEY = "p_sred",

			LEWY_DLUG_KEY = "lewy_dl",
			LEWY_SZER_KEY = "lewy_szer", 
			LEWY_STRUKT_KEY = "lewy_strukt", 

			PRAWY_DLUG_KEY = "prawy_dl",
			PRAWY_SZER_KEY = "prawy_szer", 
			PRAWY_STRUKT_KEY = "prawy_strukt", 
		
			PRZEWOD_KEY = "przewod",
			KOMENT_KEY = "koment",
			BADANIE_KEY = "badanie";
		#endregion

		public KrokOdbytDataModule() : base()
		{
			name = "KrokOdbyt";
		}

		public override string NazwaBadania()
		{
			return "Gruczoł krokowy - badanie przezodbytnicze";
		}

		#region Initialize
		public override void Initialize()
		{
			// Base defaults come first, so the assignments below override any shared keys.
			base.Initialize();
			this[WNIOSKI] = "";
			this[INNEMATERIALY] = "";
			this[LEKARZEKIER] = "";
			this[LEKARZEKONS] = "";
			this[INNE] = "";

			// Default types must match the readers. Keys read with GetDouble start at 0.0, text
			// keys at "", and radio-group keys at int 1, the first option. With BUDOWA_KEY = 1,
			// FillRender prints "symetryczna".
			this[SZER_KEY] = 0.0;
			this[GRUB_KEY] = 0.0;
			this[DLUG_KEY] = 0.0;
			this[OBJETOSC_KEY] = "";
			this[BUDOWA_KEY] = 1;
			this[BUDOWA_N_KEY] = "";
			this[JEDNORODNA_KEY] = 1;
			this[ECHO_KEY] = 1;
			this[PODATNOSC_KEY] = 1;
			this[PODATNOSC_N_KEY] = "";
			this[ZMIANY_OB_KEY] = false;
			// Each Initialize gets a fresh, empty list. Its element type matches the one used in
			// ConnectData and in the ZMIANY_KEY registration.
			this[ZMIANY_KEY] = new DataList(typeof(ZmianaKrokDataModule));

			this[OBSZAR_OB_KEY] = false;
			this[OBSZAR_LOK_KEY] = "";
			this[OBSZARX_KEY] = 0.0;
			this[OBSZARY_KEY] = 0.0;
			this[OBSZARZ_KEY] = 0.0;
			this[OBSZAR_KOMENT_KEY] = "";
			this[LEWY_WID_KEY] = true;
			this[LEWY_SRED_KEY] = 0.0;
			this[PRAWY_WID_KEY] = true;
			this[PRAWY_SRED_KEY] = 0.0;
			this[LEWY_DLUG_KEY] = 0.0;
			this[LEWY_SZER_KEY] = 0.0;
			this[LEWY_STRUKT_KEY] = "";

			this[PRAWY_DLUG_KEY] = 0.0;
			this[PRAWY_SZER_KEY] = 0.0;
			this[PRAWY_STRUKT_KEY] = "";

			this[PRZEWOD_KEY] = 1;
			this[KOMENT_KEY] = "";

			// Defaults the examiner to the current user's Podpis. Page3's BadanieWykonalCombo is
			// bound to this key.
			this[BADANIE_KEY] = User.Current.Podpis;

		}
		#endregion

		#region DataMap
		/// <summary>
		/// Page2 and Page3 get their bindings. Any other control, such as Page1 or PageSuma, gets a
		/// map with nothing registered.
		/// </summary>
		public override DataMap GetDataMap(Control control)
		{
			DataMap map = new DataMap(this);
			if(control is Page2)
			{
				Page2 tmp = control as Page2;

				map.Register(SZER_KEY, tmp.Szer, typeof(double));
				map.Register(GRUB_KEY, tmp.Grub, typeof(double));
				map.Register(DLUG_KEY, tmp.Dlug, typeof(double));
				map.Register(OBJETOSC_KEY, tmp.Objetosc, typeof(string));

				// Radio groups are registered with typeof(RadioButton) and store an int option
				// number, read back with GetInt when printing.
				map.Register(BUDOWA_KEY, tmp.BudowaGroup, typeof(RadioButton));
				map.Register(BUDOWA_N_KEY, tmp.Budowa, typeof(string));

				map.Register(JEDNORODNA_KEY, tmp.JednorodnaGroup, typeof(RadioButton));
				map.Register(ECHO_KEY, tmp.EchoGroup, typeof(RadioButton));
				map.Register(PODATNOSC_KEY, tmp.PodatnoscGroup, typeof(RadioButton));
				map.Register(PODATNOSC_N_KEY, tmp.Podatnosc, typeof(string));
				map.Register(ZMIANY_OB_KEY, tmp.ZmianaCheck, typeof(bool));
				// The list binding also takes the Zmiana editor, the same pair ConnectData hands
				// to the selector.
				map.Register(ZMIANY_KEY, tmp.ZmianaSelector, typeof(ZmianaKrokDataModule), tmp.Zmiana);

				return map;
			}
			if(control is Page3)
			{
				Page3 tmp = control as Page3;

				map.Register(OBSZAR_OB_KEY, tmp.ObszarCheck, typeof(bool));
				map.Register(OBSZAR_LOK_KEY, tmp.ObszarLok, typeof(string));
				map.Register(OBSZARX_KEY, tmp.ObszarX, typeof(double));
				map.Register(OBSZARY_KEY, tmp.ObszarY, typeof(double));
				map.Register(OBSZARZ_KEY, tmp.ObszarZ, typeof(double));
				map.Register(OBSZAR_KOMENT_KEY, tmp.ObszarKoment, typeof(string));

				map.Register(LEWY_WID_KEY, tmp.LewyWidoczny, typeof(bool));
				map.Register(LEWY_SRED_KEY, tmp.LewySrednica, typeof(double));
				map.Register(PRAWY_WID_KEY, tmp.PrawyWidoczny, typeof(bool));
				map.Register(PRAWY_SRED_KEY, tmp.PrawySrednica, typeof(double));

				map.Register(LEWY_DLUG_KEY, tmp.LewyDlugosc, typeof(double));
				map.Register(LEWY_SZER_KEY, tmp.LewySzerokosc, typeof(double));
				map.Register(LEWY_STRUKT_KEY, tmp.LewyStruktura, typeof(string));

				map.Register(PRAWY_DLUG_KEY, tmp.PrawyDlugosc, typeof(double));
				map.Register(PRAWY_SZER_KEY, tmp.PrawySzerokosc, typeof(double));
				map.Register(PRAWY_STRUKT_KEY, tmp.PrawyStruktura, typeof(string));

				map.Register(PRZEWOD_KEY, tmp.PrzewodGroup, typeof(RadioButton));
				map.Register(KOMENT_KEY, tmp.Koment, typeof(string));

				map.Register(BADANIE_KEY, tmp.BadanieWykonalCombo, typeof(string));

				return map;
			}

			return map;
		}

		public override void GetData(Control control)
		{
			// Order: base handling first, then the MainForm extras for Page1 and PageSuma, then
			// the per-page map. SetData mirrors this order.
			base.GetData(control);
			if(control is Page1 || control is PageSuma)
			{
				MainForm.GetDodDane(this, control);
			}
			DataMap map = GetDataMap(control);
			map.Get();
		}

		public override void SetData(Control control)
		{
			base.SetData(control);
			if(control is Page1 || control is PageSuma)
			{
				MainForm.SetDodDane(this, control);
			}
			DataMap map = GetDataMap(control);
			map.Set();
		}
		#endregion

		#region FillRender
		public override Printing.Render FillRender(Printing.Render render)
		{			
			#region Definicje
			// The base part of the report is written first. Every section below is appended after
			// it in a fixed order.
			render = base.FillRender(render);
			#endregion

			#region Dane
			#region Wymiary
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Wymiary: ");
			render.Font(Printing.Render.DefaultFont);
			render.Write("szerokość: "+this.GetDouble(SZER_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", grubość: "+this.GetDouble(GRUB_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", długość (wymiar szczyt-podstawa): "+this.GetDouble(DLUG_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", objętość: "+this.GetString(OBJETOSC_KEY)+"\u00A0mm³");
			render.NewLine();
			#endregion
			#region Budowa
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Budowa: ");
			render.Font(Printing.Render.DefaultFont);
			// nr is reused for each radio section. A code outside the listed cases prints the bold
			// label and nothing else. Code 3 prints the free text from BUDOWA_N_KEY.
			int nr = this.GetInt(BUDOWA_KEY);
			if(nr == 1) render.Write("symetryczna");
			if(nr == 2) render.Write("niesymetryczna");
			if(nr == 3) render.Write(this.GetString(BUDOWA_N_KEY));
			render.NewLine();
			#endregion
			#region Jednorodna
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Echostruktura strefy obwodowej: ");
			render.Font(Printing.Render.DefaultFont);
			nr = this.GetInt(JEDNORODNA_KEY);
			if(nr == 1) render.Write("jednorodna");
			if(nr == 2) render.Write("niejednorodna");
			render.NewLine();
			#endregion
			#region Echo
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Echostruktura strefy centralnej i przejściowej: ");
			render.Font(Printing.Render.DefaultFont);
			nr = this.GetInt(ECHO_KEY);
			if(nr == 1) render.Write("normoechogeniczna");
			if(nr == 2) render.Write("hiperechogeniczna");
			if(nr == 3) render.Write("hipoechogeniczna");
			render.NewLine();
			#endregion
			#region Podatnosc
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Podatność na ucisk strefy obwodowej: ");
			render.Font(Printing.Render.DefaultFont);
			nr = this.GetInt(PODATNOSC_KEY);
			if(nr == 1) render.Write("obecna");
			// Option 2 appends the free text from PODATNOSC_N_KEY after "nieobecna".
			if(nr == 2) render.Write("nieobecna "+GetString(PODATNOSC_N_KEY));
			render.NewLine();
			#endregion
			#region Zmiany
			// The lesion block is printed only when its checkbox flag is set. When it is, the
			// header is printed even if the list is empty.
			if(this.GetBool(ZMIANY_OB_KEY))
			{
				render.Font(Printing.Render.DefaultUnderlineFont);
				render.Write("Zmiany_ogniskowe: ");
				render.Font(Printing.Render.DefaultFont);
				render.NewLine();
				DataList list = this.GetDataList(ZMIANY_KEY);
				// i runs from 1 to Count. The same i is printed as the item number and used as the
				// list index.
				for(int i = 1; i <= list.Count; i++)
				{
					render.Write(i+". ");
					// Each entry renders itself between SetMargin and ResetMargin, so its margin
					// is set after the number and cleared before the next entry.
					render.SetMargin();
					render = list[i].FillRender(render);
					render.ResetMargin();
				}
			}
			#endregion
			#region Obszar
			// Printed only when the flag is set; Initialize defaults it to false. The three sizes
			// form an X x Y x Z line in mm.
			if(this.GetBool(OBSZAR_OB_KEY))
			{
				render.Font(Printing.Render.DefaultBoldFont);
				render.Write("Obszar zaburzeń unaczynienia: ");
				render.Font(Printing.Render.DefaultFont);
				render.Write("lokalizacja: "+this.GetString(OBSZAR_LOK_KEY));
				render.Write(", wielkość: "+this.GetDouble(OBSZARX_KEY).ToString(INV)+"\u00A0mm\u00A0x\u00A0");
				render.Write(this.GetDouble(OBSZARY_KEY).ToString(INV)+"\u00A0mm\u00A0x\u00A0");
				render.Write(this.GetDouble(OBSZARZ_KEY).ToString(INV)+"\u00A0mm");
				// The comment and its leading comma are added only when the value is not empty.
				if(!this.EmptyVal(OBSZAR_KOMENT_KEY))
					render.Write(", "+this.GetString(OBSZAR_KOMENT_KEY));
				render.NewLine();
			}
			#endregion

			#region Nasien lewy
			// Both vas deferens flags default to true, so these lines print unless the user clears
			// the flag.
			if(this.GetBool(LEWY_WID_KEY))
			{
				render.Font(Printing.Render.DefaultBoldFont);
				render.Write("Nasieniowód lewy: ");
				render.Font(Printing.Render.DefaultFont);
				render.Write("widoczny - średnica: "+this.GetDouble(LEWY_SRED_KEY).ToString(INV)+"\u00A0mm");
				render.NewLine();
			}
			#endregion
			#region Nasien Prawy
			if(this.GetBool(PRAWY_WID_KEY))
			{
				render.Font(Printing.Render.DefaultBoldFont);
				render.Write("Nasieniowód prawy: ");
				render.Font(Printing.Render.DefaultFont);
				render.Write("widoczny - średnica: "+this.GetDouble(PRAWY_SRED_KEY).ToString(INV)+"\u00A0mm");
				render.NewLine();
			}
			#endregion
			#region Pecherz lewy
			// The seminal vesicle sections are printed every time, even when their values are
			// still 0.0 and "".
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Pęcherzyk nasienny lewy: ");
			render.Font(Printing.Render.DefaultFont);
			render.Write("wymiar: długość: "+this.GetDouble(LEWY_DLUG_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", szerokość: "+this.GetDouble(LEWY_SZER_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", opis struktury: "+this.GetString(LEWY_STRUKT_KEY));
			render.NewLine();
			#endregion
			#region Pechrz Prawy
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Pęcherzyk nasienny prawy: ");
			render.Font(Printing.Render.DefaultFont);
			render.Write("wymiar: długość: "+this.GetDouble(PRAWY_DLUG_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", szerokość: "+this.GetDouble(PRAWY_SZER_KEY).ToString(INV)+"\u00A0mm");
			render.Write(", opis struktury: "+this.GetString(PRAWY_STRUKT_KEY));
			render.NewLine();
			#endregion
			#region Przewod
			render.Font(Printing.Render.DefaultBoldFont);
			render.Write("Przewód wytryskowy: ");
			render.Font(Printing.Render.DefaultFont);
			// Same option coding as above: 1 prints "widoczny", 2 prints "niewidoczny".
			nr = this.GetInt(PRZEWOD_KEY);
			if(nr == 1) render.Write("widoczny");
			if(nr == 2) render.Write("niewidoczny");
			render.NewLine();
			#endregion

			#region Koment
			// The free comment gets its own line, only when it is not empty.
			if(!this.EmptyVal(KOMENT_KEY))
			{
				render.Write(this.GetString(KOMENT_KEY));
				render.NewLine();
			}
			#endregion

			// The five keys not bound on Page2 or Page3 are printed by this helper. The render it
			// returns replaces the local one.
			render = FunHelp.lastPagePrint(render, this.GetString(INNEMATERIALY), this.GetString(LEKARZEKONS), this.GetString(WNIOSKI), this.GetString(INNE), this.GetString(LEKARZEKIER));			
			render.NewLine();
			render.Write(" ");
			#endregion

			#region Badanie wykonał
			render.NewLine();
			// The examiner's name sits between SetMargin and ResetMargin, so the margin is set
			// after the label.
			render.Write("Badanie wykonał "); render.SetMargin();
			render.Write(this.GetString(BADANIE_KEY)); render.ResetMargin();
			#endregion

			return render;
		}
		#endregion
	}

	/// <summary>
	/// Ties the editor control to its data module and moves data between them.
	/// </summary>
	public class KrokOdbytModule : AbstractModule
	{
		public KrokOdbytModule() : base()
		{
			// The control is created before the data, and Initialize runs last, so defaults exist
			// before any SetData call.
			base.Control = new KrokOdbytControl();
			base.Data = new KrokOdbytDataModule();
			base.Data.Initialize();
		}

		#region GetData & SetData
		public override void GetData()
		{
			KrokOdbytControl con = (KrokOdbytControl) control;
			// Passes the pages in the same order as GetPages. The cast needs control to be the
			// KrokOdbytControl created in the constructor.
			data.GetData(new Control[] {con.Page1, con.Page2, con.Page3, con.PageSuma});
		}

		public override void SetData()
		{
			KrokOdbytControl con = (KrokOdbytControl) control;
			data.SetData(new Control[] {con.Page1, con.Page2, con.Page3, con.PageSuma});
		}
		#endregion

		public override string ToString()
		{
			return "Gruczoł krokowy - badanie przezodbytnicze";
		}

		public override void Dispose(bool disposing)
		{
			try
			{
				// Disposes only the first child control, if there is one, then drops the data
				// reference.
				if(((Control)control).Controls != null && ((Control)control).Controls.Count > 0)
				{
					((Control)control).Controls[0].Dispose();
				}
				data = null;
			}
			finally
			{
				// Runs in finally, so base disposal still happens if disposing the child throws.
				base.Dispose(disposing);
			}
		}
	}
}
