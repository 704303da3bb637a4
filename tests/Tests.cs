/*
 * xUnit tests that run a real MainForm with KrokOdbytModule and set control values directly. They
 * check the report text from Render.ToString, the page count from a preview print, and copying
 * between data and controls. xUnit creates a new class instance per test, so each test gets a new
 * form, which Dispose releases. Helpers find controls by name at any depth or pick a radio button
 * by 1-based position.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Lormebex;
using Lormebex.Common;
using Lormebex.KrokOdbyt;
using Lormebex.Printing;
using Xunit;
using K = Lormebex.KrokOdbyt.KrokOdbytDataModule;

public class KrokOdbytTests : IDisposable
{
	MainForm form = new MainForm(new KrokOdbytModule());
	KrokOdbytControl con => (KrokOdbytControl)form.Modul.Control;
	AbstractDataModule data => form.Modul.Data;

	public void Dispose() => form.Dispose();

	/// <summary>
	/// Controls.Find with true searches child controls at every depth, and [0] throws if no control
	/// has that name.
	/// </summary>
	static Control Pole(Control page, string name) => page.Controls.Find(name, true)[0];
	/// <summary>
	/// Positions are 1-based, like the stored radio values.
	/// </summary>
	static RadioButton Radio(GroupBox group, int nr) => (RadioButton)group.Controls[nr - 1];

	/// <summary>
	/// PreviewPrintController draws pages to images instead of a printer; the number of page infos
	/// is the page count.
	/// </summary>
	static int Strony(Render raport)
	{
		PreviewPrintController podglad = new PreviewPrintController();
		raport.PrintController = podglad;
		raport.Print();
		return podglad.GetPreviewPageInfo().Length;
	}

	[Fact]
	public void StartShowsPagesAndDefaults()
	{
		// Show is needed because Visible only reads true when the form itself is shown.
		form.Show();
		Assert.Equal("Gruczoł krokowy - badanie przezodbytnicze", form.Text);
		Assert.Equal(con.GetNames(), form.Zakladki.TabPages.Cast<TabPage>().Select(t => t.Text));
		Assert.True(con.Page1.groupBoxOpcjeBadania.Visible);
		Assert.Equal(DateTime.Today.ToString("dd.MM.yyyy"), Pole(con.Page1, MainDataModule.DATA).Text);
		Assert.True(Radio(con.Page2.BudowaGroup, 1).Checked);
		Assert.Equal(User.Current.Podpis, con.Page3.BadanieWykonalCombo.Text);
	}

	[Fact]
	public void ExamDataAndSummaryGoIntoReport()
	{
		Pole(con.Page1, MainDataModule.PACJENT).Text = "Jan Kowalski";
		Pole(con.Page1, K.LEKARZEKIER).Text = "dr Nowak";
		Pole(con.Page1, K.LEKARZEKONS).Text = "dr Zieliński";
		Pole(con.Page1, K.INNEMATERIALY).Text = "PSA 4.1";
		Pole(con.PageSuma, K.WNIOSKI).Text = "Przerost";
		Pole(con.PageSuma, K.INNE).Text = "Brak";
		// Raport runs GetData first, so text set straight on the controls reaches the report.
		string raport = form.Raport().ToString();
		Assert.StartsWith("Gruczoł krokowy - badanie przezodbytnicze\nPacjent: Jan Kowalski\nData badania: ", raport);
		Assert.Contains("Inne materiały: PSA 4.1\nLekarz konsultujący: dr Zieliński\nWnioski: Przerost\nInne: Brak\nLekarz kierujący: dr Nowak\n", raport);
	}

	[Fact]
	public void FindingsPageOneGoesIntoReport()
	{
		Page2 p = con.Page2;
		p.Szer.Text = "12.5";
		p.Grub.Text = "";
		// "12,5" does not parse with the invariant culture, and "" gives 0, so both print as 0 mm.
		p.Dlug.Text = "12,5";
		p.Objetosc.Text = "20";
		Radio(p.BudowaGroup, 3).Checked = true;
		p.Budowa.Text = "guzowata";
		Radio(p.JednorodnaGroup, 2).Checked = true;
		Radio(p.EchoGroup, 3).Checked = true;
		Radio(p.PodatnoscGroup, 2).Checked = true;
		p.Podatnosc.Text = "w płacie lewym";
		string raport = form.Raport().ToString();
		Assert.Contains("Wymiary: szerokość: 12.5\u00A0mm, grubość: 0\u00A0mm, długość (wymiar szczyt-podstawa): 0\u00A0mm, objętość: 20\u00A0mm³\n"
			+ "Budowa: guzowata\nEchostruktura strefy obwodowej: niejednorodna\nEchostruktura strefy centralnej i przejściowej: hipoechogeniczna\n"
			+ "Podatność na ucisk strefy obwodowej: nieobecna w płacie lewym\n", raport);
	}

	[Fact]
	public void LesionsAreAddedChosenEditedAndRemoved()
	{
		Page2 p = con.Page2;
		p.ZmianaCheck.Checked = true;
		p.ZmianaSelector.Dodaj();
		p.Zmiana.Lokalizacja.Text = "płat lewy";
		p.Zmiana.Wymiar1.Text = "5";
		// The second Dodaj saves the editor into item 1 before adding item 2, which keeps "płat
		// lewy" and 5.
		p.ZmianaSelector.Dodaj();
		p.Zmiana.Lokalizacja.Text = "płat prawy";
		Radio(p.Zmiana.EchoGroup, 2).Checked = true;
		Assert.Contains("Zmiany_ogniskowe: \n1. lokalizacja: płat lewy, wielkość: 5\u00A0mm\u00A0x\u00A00\u00A0mm, hipoechogeniczna\n"
			+ "2. lokalizacja: płat prawy, wielkość: 0\u00A0mm\u00A0x\u00A00\u00A0mm, hiperechogeniczna\n", form.Raport().ToString());
		p.Zmiana.Wymiar2.Text = "8";
		// Selecting index 0 saves 8 into item 2 before item 1 is loaded into the editor.
		p.ZmianaSelector.Lista.SelectedIndex = 0;
		DataList lista = data.GetDataList(K.ZMIANY_KEY);
		Assert.Equal(8.0, lista[2][ZmianaKrokDataModule.WYMIAR2_KEY]);
		Assert.Equal("płat lewy", p.Zmiana.Lokalizacja.Text);
		// With item 1 removed, the selector selects and shows the remaining item.
		p.ZmianaSelector.Usun();
		Assert.Equal("płat prawy", Assert.Single(lista)[ZmianaKrokDataModule.LOKALIZACJA_KEY]);
		Assert.Equal("płat prawy", p.Zmiana.Lokalizacja.Text);
	}

	[Fact]
	public void FindingsPageTwoGoesIntoReport()
	{
		Page3 p = con.Page3;
		p.ObszarCheck.Checked = true;
		p.ObszarLok.Text = "strefa obwodowa";
		p.ObszarX.Text = "3";
		p.ObszarKoment.Text = "naczynia poszerzone";
		p.LewyWidoczny.Checked = false;
		p.PrawySrednica.Text = "4.5";
		p.LewyStruktura.Text = "prawidłowa";
		Radio(p.PrzewodGroup, 2).Checked = true;
		p.Koment.Text = "Zwapnienia.";
		p.BadanieWykonalCombo.Text = "dr Lekarz";
		string raport = form.Raport().ToString();
		Assert.Contains("Obszar zaburzeń unaczynienia: lokalizacja: strefa obwodowa, wielkość: 3\u00A0mm\u00A0x\u00A00\u00A0mm\u00A0x\u00A00\u00A0mm, naczynia poszerzone\n"
			+ "Nasieniowód prawy: widoczny - średnica: 4.5\u00A0mm\n"
			+ "Pęcherzyk nasienny lewy: wymiar: długość: 0\u00A0mm, szerokość: 0\u00A0mm, opis struktury: prawidłowa\nPęcherzyk", raport);
		Assert.Contains("Przewód wytryskowy: niewidoczny\nZwapnienia.\n", raport);
		Assert.EndsWith("Badanie wykonał dr Lekarz", raport);
	}

	[Fact]
	public void UncheckedSectionsAndEmptyTextsAreLeftOut()
	{
		con.Page3.Koment.Text = " ";
		con.Page3.ObszarKoment.Text = " ";
		string raport = form.Raport().ToString();
		Assert.DoesNotContain("Zmiany", raport);
		Assert.DoesNotContain("Obszar", raport);
		Assert.Contains("Przewód wytryskowy: widoczny\n\n \nBadanie wykonał ", raport);
		// Checking the box brings the area line back; it ends at its zero size because the comment
		// is only a space.
		con.Page3.ObszarCheck.Checked = true;
		Assert.Contains("0\u00A0mm\nNasieniowód", form.Raport().ToString());
	}

	[Fact]
	public void ReportRunsOnToNextPagesAndPrintsAgainFromTop()
	{
		// The default report fits on one page. The long comment wraps over more pages, and a
		// second print gives the same count because OnBeginPrint resets poz.
		Assert.Equal(1, Strony(form.Raport()));
		con.Page3.Koment.Text = string.Join(" ", Enumerable.Repeat("Długi komentarz, który zawija się w wierszach raportu.", 300));
		Render raport = form.Raport();
		int strony = Strony(raport);
		Assert.True(strony > 1);
		Assert.Equal(strony, Strony(raport));
	}

	[Fact]
	public void SetDataShowsChangedData()
	{
		// Values are written straight into the data, then SetData pushes them into the controls.
		// The new DataList reconnects the selector, which shows its first item.
		data[K.BUDOWA_KEY] = 2;
		data[K.SZER_KEY] = 7.25;
		data[K.LEWY_WID_KEY] = false;
		data[K.LEKARZEKONS] = "dr A";
		DataList lista = new DataList(typeof(ZmianaKrokDataModule));
		ZmianaKrokDataModule zmiana = new ZmianaKrokDataModule();
		zmiana.Initialize();
		zmiana[ZmianaKrokDataModule.LOKALIZACJA_KEY] = "szczyt";
		lista.Add(zmiana);
		data[K.ZMIANY_KEY] = lista;
		form.Modul.SetData();
		Assert.True(Radio(con.Page2.BudowaGroup, 2).Checked);
		Assert.False(Radio(con.Page2.BudowaGroup, 1).Checked);
		Assert.Equal("7.25", con.Page2.Szer.Text);
		Assert.False(con.Page3.LewyWidoczny.Checked);
		Assert.Equal("dr A", Pole(con.Page1, K.LEKARZEKONS).Text);
		Assert.Equal("szczyt", con.Page2.Zmiana.Lokalizacja.Text);
	}

	[Fact]
	public void ClosingDisposesModule()
	{
		KrokOdbytModule modul = (KrokOdbytModule)form.Modul;
		Control control = (Control)modul.Control;
		form.Show();
		form.Close();
		// After the form closes, the test checks that the module's data is gone and that its
		// control is disposed.
		Assert.Null(modul.Data);
		Assert.True(control.IsDisposed);
	}
}
