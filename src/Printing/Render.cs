/*
 * Print document that records text as (font, token) items and lays them out when printing, with
 * word wrap, line breaks and an indent for wrapped lines. Write splits text into lines and words
 * that keep the current font; NewLine, SetMargin and ResetMargin add marker items with a null
 * font. OnPrintPage draws from poz onward, wrapping before a token would pass the right edge and
 * setting HasMorePages when the next line would pass the bottom. OnBeginPrint resets the position,
 * so the same document can be printed again from the top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lormebex.Printing
{
	public class Render : PrintDocument
	{
		public static Font DefaultFont = new Font(FontFamily.GenericSansSerif, 10),
			DefaultBoldFont = new Font(DefaultFont, FontStyle.Bold),
			DefaultUnderlineFont = new Font(DefaultFont, FontStyle.Underline);
		/// <summary>
		/// Measuring trailing spaces makes each token's width include its spaces; without this,
		/// words would be drawn touching.
		/// </summary>
		static readonly StringFormat format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };

		/// <summary>
		/// A null font marks a control item: "\n", "&gt;" or "&lt;".
		/// </summary>
		List<(Font czcionka, string tekst)> elementy = new List<(Font, string)>();
		Font czcionka = DefaultFont;
		/// <summary>
		/// Index of the next item to draw, kept from one page to the next.
		/// </summary>
		int poz;
		/// <summary>
		/// x is the offset from the left margin bound; margines is where wrapped and new lines
		/// start.
		/// </summary>
		float x, margines;

		public void Font(Font font)
		{
			czcionka = font;
		}

		public void Write(string tekst)
		{
			// Removing "\r" makes "\r\n" and "\n" both break lines. Empty text adds no items.
			string[] linie = tekst.Replace("\r", "").Split('\n');
			for(int i = 0; i < linie.Length; i++)
			{
				if(i > 0) NewLine();
				foreach(Match slowo in Regex.Matches(linie[i], "[^ ]+ *| +")) elementy.Add((czcionka, slowo.Value));
			}
		}

		public void NewLine()
		{
			elementy.Add((null, "\n"));
		}

		/// <summary>
		/// Lines after this start at the x where the marker was reached.
		/// </summary>
		public void SetMargin()
		{
			elementy.Add((null, ">"));
		}

		public void ResetMargin()
		{
			elementy.Add((null, "<"));
		}

		public override string ToString()
		{
			// Margin markers are dropped and line breaks kept.
			return string.Concat(elementy.Where(e => e.czcionka != null || e.tekst == "\n").Select(e => e.tekst));
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// Resetting here lets a second Print start again from the first item.
			poz = 0;
			x = margines = 0;
			base.OnBeginPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			Rectangle m = e.MarginBounds;
			// Every line is as tall as DefaultFont, whatever fonts the tokens use.
			float y = m.Top, wysokosc = DefaultFont.GetHeight(e.Graphics);
			// Mono prints text 100/72 too large, and keeps the transform between pages
			if(!PrintController.IsPreview && Type.GetType("Mono.Runtime") != null)
			{
				e.Graphics.ResetTransform();
				e.Graphics.ScaleTransform(0.72f, 0.72f);
			}
			for(; poz < elementy.Count; poz++)
			{
				var (font, tekst) = elementy[poz];
				if(font == null)
				{
					if(tekst == "\n")
					{
						x = 0;
						y += wysokosc;
					}
					else margines = tekst == ">" ? x : 0;
					continue;
				}
				float szerokosc = e.Graphics.MeasureString(tekst, font, PointF.Empty, format).Width;
				// Wrapping needs x > margines, so a token wider than the line at a line start is
				// drawn anyway instead of wrapping forever.
				if(x > margines && x + szerokosc > m.Width)
				{
					x = 0;
					y += wysokosc;
				}
				// A fresh line starts at the indent. For example, with ">" reached at x = 50, a
				// wrapped line starts at 50.
				if(x == 0) x = margines;
				// poz still points at this token when we return, so the next page starts with it.
				if(y + wysokosc > m.Bottom)
				{
					e.HasMorePages = true;
					return;
				}
				e.Graphics.DrawString(tekst, font, Brushes.Black, m.Left + x, y, format);
				x += szerokosc;
			}
		}
	}
}
