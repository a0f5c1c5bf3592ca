/*
 * Builds a commissioning or maintenance report for a connected device. It writes the device's
 * dataset as an XML file, then draws a PDF with PdfSharp and saves it next to the XML under the
 * same base name. Callers first fill ElementList with AddParameterListElement, then call
 * CreateProtocollPdfAndDataset once. That call draws a cover page, then settings pages, then
 * actual-value pages. All drawing methods share one moving cursor (TextPosLine as x, TextPosTop as
 * y, in points), the current page and its XGraphics, so they must run in this order on a single
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;
using KwlInbetriebnahme.Model;
using HERMES.Interface;
using System.IO;
using PdfSharp;
using PdfSharp.Fonts;
using Rectangle = PdfSharp.Drawing.XRect;
using System.Linq.Expressions;

namespace KwlInbetriebnahme.Generic
{
	/// <summary>
	/// Holds one PDF document; after SavePdfFile closes it, a new generator is needed for another
	/// report.
	/// </summary>
	class ProtocollGenerator
	{
		/// <summary>
		/// Source of the serial-number parameter and of the XML dataset.
		/// </summary>
		private Device ConnectedDevice;
		private PdfDocument MyDocument;
		private PdfPage MyPage;
		/// <summary>
		/// Graphics of the current page; replaced whenever a new page is started, and disposed
		/// before that in the page-break and page-section methods.
		/// </summary>
		private XGraphics MyGfx;
		private Rectangle MyLineRectangle;
		/// <summary>
		/// Horizontal cursor: the left edge of the next box, reset to the 10 pt margin at the start
		/// of each row.
		/// </summary>
		private int TextPosLine = 0;
		/// <summary>
		/// Vertical cursor: the top of the next row, reset on each page;
		/// CheckPageLengthAndCreateNewIfNessecary breaks the page once it reaches 780.
		/// </summary>
		private int TextPosTop = 0;
		private int Counter = 0;
		private int Seitenzahl = 0;
		private ParameterInbetriebnahmeAbschluss pAbschlussInfo;
		private string StoreDirectory = "";
		private string FileName = "";
		private string FussZeilenText = "";

		/// <summary>
		/// Flat list of all parameters, groups included; the settings and actual-value pages
		/// rebuild the group hierarchy from GroupId and BaseGroupId.
		/// </summary>
		public List<ParameterBase> ElementList;
		/// <summary>
		/// Indexed by position; the drawing code uses index 0 for headings, 4 for the cover title
		/// and 5 for table text.
		/// </summary>
		private List<XFont> MyFonts;
		private List<XPen> MyPens;

		#region Constructor and Initalize
		/// <summary>
		/// Only sets up state; nothing is drawn or read from the device until
		/// CreateProtocollPdfAndDataset runs.
		/// </summary>
		public ProtocollGenerator(Device dev, string FolderPath, ParameterInbetriebnahmeAbschluss pAbschluss)
		{
			this.ConnectedDevice = dev;
			StoreDirectory = FolderPath;
			ElementList = new List<ParameterBase>();
			TextPosLine = 10;
			MyDocument = new PdfDocument();
			pAbschlussInfo = pAbschluss;
			// Fonts are created here, before any page exists, so the font resolver is in place
			// before the first XFont is built.
			MyFonts = CreateFontList();
			MyPens = CreatePenList();
		}

		/// <summary>
		/// Elements are drawn in the order they are added, so callers decide the row order within
		/// each group.
		/// </summary>
		public void AddParameterListElement(ParameterBase p)
		{
			ElementList.Add(p);
		}
		#endregion

		/// <summary>
		/// Runs the whole report: read values, write the XML dataset, draw the cover, settings and
		/// actual-value pages, then save and open the PDF.
		/// </summary>
		public void CreateProtocollPdfAndDataset()
		{
			// Called before anything is drawn or written, so the XML and every page use the device
			// state that results from it.
			ConnectedDevice.ReadAllParameterValues(true);
			// The raw value of this parameter goes into the file name and is passed on as the SNR
			// argument of the cover page.
			var p = ConnectedDevice.Parameters[94];
			FileName = "KWL - ";
			FileName += p.RawValue() + " - ";
			if (pAbschlussInfo.IstInbetriebnahme) FileName += (App.Instance.TryFindResource("Inbetriebnahme") as string) + " ";
			else FileName += (App.Instance.TryFindResource("Wartung") as string) + " ";
			// Example result: "KWL - <serial> - <type> <date>"; the date is written day.month.year
			// whatever the culture, so it holds no path separator.
			FileName += DateTime.Now.ToString("dd.MM.yyyy");
			FussZeilenText = FileName + ".pdf";
			// FileName stays without extension: CreateDatasetFile appends ".xml" and SavePdfFile
			// appends ".pdf", so both files share one base path.
			FileName = StoreDirectory + "\\" + FileName;
			CreateDatasetFile(ConnectedDevice, FileName);
			// The same flag that chose the file name word also chooses the document title and the
			// cover-page heading.
			if(pAbschlussInfo.IstInbetriebnahme)
			{
				MyDocument.Info.Title = (App.Instance.TryFindResource("Inbetriebnahmeprotokoll") as string) + " KWL";
				CreateProjectDocumentationPage(p.RawValue(), "KWL", (App.Instance.TryFindResource("Inbetriebnahme") as string));
			}
			else
			{
				MyDocument.Info.Title = (App.Instance.TryFindResource("Wartungsprotokoll") as string) + " KWL";
				CreateProjectDocumentationPage(p.RawValue(), "KWL", (App.Instance.TryFindResource("Wartung") as string));
			}
			CreateProjectSettingsPages();
			CreateProjectActualValuesPages();
			SavePdfFile(FileName);
		}

		#region CreateFunctions
		private void CreateDatasetFile(HERMES.Interface.Device dev, string FilenameWithoutExtension)
		{
			dev.WriteToFile(FilenameWithoutExtension + ".xml");
		}

		/// <summary>
		/// Registers ProtocollFontResolver only when no resolver is set yet, so an existing global
		/// resolver is kept and a second generator does not replace it.
		/// </summary>
		private List<XFont> CreateFontList()
		{
			if (GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new ProtocollFontResolver();
			List<XFont> lstFonts = new List<XFont>();
			lstFonts.Add(new XFont("Arial", 12, XFontStyleEx.Bold));													//0
			lstFonts.Add(new XFont("Arial", 10, XFontStyleEx.Bold));													//1
			lstFonts.Add(new XFont("Arial", 8, XFontStyleEx.Regular));                                                //2
			lstFonts.Add(new XFont("Arial", 8, XFontStyleEx.Bold));                                                 //3
			lstFonts.Add(new XFont("Arial", 16, XFontStyleEx.Bold));                                                 //4
			lstFonts.Add(new XFont("Arial", 10, XFontStyleEx.Regular));                                                 //5
			lstFonts.Add(new XFont("Arial", 10, XFontStyleEx.Bold | XFontStyleEx.Underline));			                    //6
			return lstFonts;
		}

		private List<XPen> CreatePenList()
		{
			List<XPen> lstPen = new List<XPen>();
			lstPen.Add(new XPen(XColors.Black, 0.5));       //0
			lstPen.Add(new XPen(XColors.Black, 1));             //1
			return lstPen;
		}

		/// <summary>
		/// Draws the cover page: a three-box header, project data, the planner, installer and
		/// customer blocks, device type and serial, and a notes box. It disposes its graphics at
		/// the end.
		/// </summary>
		private void CreateProjectDocumentationPage(string SNR, string DeviceName, string InbetriebnahmeTyp)
		{
			CreateNewPage();
			CreateGraphic();
			string ParameterTyp = "unbekannt";           //Typ falls nicht in Datenbank gefunden, diese Variante wird verwendet
			KwlDataset KwlData = new KwlDataset();

			//SNR bestimmen
			if(KwlData.ReadDatasetFromFile("KWL_Werkseinstellungen.Dataset"))
			{
				// The type from the factory dataset is used only when the file could be read and
				// the serial matched a known entry.
				if(KwlData.CheckSerialForKnownDataset(SNR) == KwlDatasetError_e.ERROR_NONE)
				{
					var dsGefunden = KwlData.GetDatasetFromSerial(SNR);
					ParameterTyp = dsGefunden.GeraeteName;
				}
			}
			//Dokumentation
			Rectangle TypRectangle = new Rectangle(TextPosLine, TextPosTop, 135, 50);
			// Three header boxes side by side: 10 to 145, 145 to 445 and 445 to 580, together 570
			// wide, the same width as the full-width boxes below.
			TextPosLine += 135;
			Rectangle GeraeteRectangle = new Rectangle(TextPosLine, TextPosTop, 300, 50);
			TextPosLine += 300;
			Rectangle DatumRectangle = new Rectangle(TextPosLine, TextPosTop, 135, 50);
			TextPosLine += 135;

			MyGfx.DrawRectangle(MyPens[1], TypRectangle);
			MyGfx.DrawRectangle(MyPens[1], GeraeteRectangle);
			MyGfx.DrawRectangle(MyPens[1], DatumRectangle);
			// The title text spans x 145 to 445, the middle box; the date column starts at 445.
			MyGfx.DrawString(InbetriebnahmeTyp, MyFonts[4], XBrushes.Black, new XRect(145, TextPosTop, 300, 25), XStringFormats.BottomCenter);
			// The device name sits 20 pt below the title inside the same 50 pt header box.
			TextPosTop += 20;
			MyGfx.DrawString(DeviceName, MyFonts[0], XBrushes.Black, new XRect(145, TextPosTop, 300, 25), XStringFormats.BottomCenter);
			MyGfx.DrawString((App.Instance.TryFindResource("Datum") as string), MyFonts[0], XBrushes.Black, new XRect(445, TextPosTop, 135, 25), XStringFormats.TopCenter);
			// Unlike the file name, this date uses the short date format of the current culture.
			MyGfx.DrawString(DateTime.Now.ToShortDateString(), MyFonts[0], XBrushes.Black, new XRect(445, TextPosTop, 135, 25), XStringFormats.BottomCenter);

            //Projektdaten
            TextPosTop += 40;
            // From here on each section starts at the left margin; the earlier header moved
            // TextPosLine to 580.
            TextPosLine = 10;
            MyGfx.DrawString((App.Instance.TryFindResource("Projektdaten") as string)+":", MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
			TextPosTop += 15;

            Rectangle ProjektdatenBas = new Rectangle(TextPosLine, TextPosTop, 570, 20);
            MyGfx.DrawRectangle(MyPens[1], ProjektdatenBas);
            MyGfx.DrawString((App.Instance.TryFindResource("Bezeichnung") as string)+" "+pAbschlussInfo.Projekt.Bezeichnung, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 570, 20), XStringFormats.TopLeft);
			TextPosTop += 20;
			TextPosLine = 10;
            ProjektdatenBas = new Rectangle(TextPosLine, TextPosTop, 570, 20);
            MyGfx.DrawRectangle(MyPens[1], ProjektdatenBas);
            // Unlike the Bezeichnung line, no space is inserted here, so the resource string
            // itself must carry any separator.
            MyGfx.DrawString((App.Instance.TryFindResource("Nummer") as string) + pAbschlussInfo.Projekt.Nummer, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);

            //Planer
            AddProjectInfo((App.Instance.TryFindResource("Planer") as string), pAbschlussInfo.Planer);

            //Installateur
            AddProjectInfo((App.Instance.TryFindResource("Installateur") as string), pAbschlussInfo.Installateur);

            //Kunde
            AddProjectInfo((App.Instance.TryFindResource("Kundendaten") as string), pAbschlussInfo.Kunde);

            //Geräte
            TextPosTop += 40;
            // Same layout as a project-info block: a label 40 pt below, then a row of two 285 pt
            // boxes.
            TextPosLine = 10;
            MyGfx.DrawString((App.Instance.TryFindResource("Gerätedaten") as string), MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 15;
            Rectangle GeraeteRect = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], GeraeteRect);
            MyGfx.DrawString((App.Instance.TryFindResource("Typ") as string) + ParameterTyp, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            GeraeteRect = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], GeraeteRect);
            MyGfx.DrawString((App.Instance.TryFindResource("Seriennummer") as string) + SNR, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;

            //Notizen
            TextPosTop += 40;
            TextPosLine = 10;
            MyGfx.DrawString((App.Instance.TryFindResource("Notizen") as string)+":", MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 15;
            // A fixed 200 pt high box; the notes text is laid out inside it no matter how long the
            // notes are.
            Rectangle NotizenRect = new Rectangle(TextPosLine, TextPosTop, 570, 200);
            MyGfx.DrawRectangle(MyPens[1], NotizenRect);
            XTextFormatter tf = new XTextFormatter(MyGfx);
            tf.Alignment = XParagraphAlignment.Left;

            if(pAbschlussInfo.Notizen != null)
            {
                // Line breaks are turned into spaces so the formatter gets one paragraph, e.g.
                // "a\r\nb" becomes "a  b" and then "a b"; the double-space replace runs once, so
                // three spaces become two.
                string TempString = pAbschlussInfo.Notizen.Replace('\n',' ');
                TempString = TempString.Replace('\r', ' ');
                TempString = TempString.Replace("  "," ");
                tf.DrawString(TempString, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 568, 200), XStringFormats.TopLeft);
                TextPosTop += 20;
            }

            MyGfx.Dispose();
		}

        /// <summary>
        /// Draws the settings pages: each element whose BaseGroupId is 4 is a top group with a
        /// heading, followed by its members and then one section per subgroup found among those
        /// members.
        /// </summary>
        private void CreateProjectSettingsPages()
        {
            CreateNewPage();
            CreateGraphic();
            // The graphics of the cover page was disposed there, so a fresh page and graphics are
            // created first.
            foreach(ParameterBase pb in ElementList.Where(x=>x.BaseGroupId == 4))
            {
                List<ParameterBase> lstSubGroups = new List<ParameterBase>();
                // Called with true before each heading, so a group heading near the bottom moves
                // the whole group to a new page.
                CheckPageLengthAndCreateNewIfNessecary(true,pb.Name);
                WriteHeading(pb);
                // Members are elements in the group itself (same GroupId) or one level below it
                // (BaseGroupId equal to the group's GroupId).
                foreach (ParameterBase p in ElementList.Where(x => x.GroupId == pb.GroupId || x.BaseGroupId == pb.GroupId))
                {
                    // The group element also matches its own filter; it is skipped only when the
                    // name matches and the type is one of the listed group types, so a same-named
                    // plain parameter is still drawn.
                    if (p.Name == pb.Name)
                    {
                        if ((p.GetType() == typeof(ParameterGroup)) || (p.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) || (p.GetType() == typeof(ParameterGroupWithMsgAndAction)))
                        {
                            continue;              //Wird nicht angezeigt
                        }
                    }
                    WriteConfigElement(p);
                    CheckPageLengthAndCreateNewIfNessecary(false, pb.Name);

                    // An element from the level below is drawn as a row here and also remembered,
                    // so it gets its own heading and member list after this group, e.g. group 10
                    // with member GroupId 12, BaseGroupId 10 leads to a later section for group
                    // 12.
                    if (p.GroupId != pb.GroupId) lstSubGroups.Add(p);           //Ist Subgruppe einer Gruppe für Folgeelemente
                }
                if(lstSubGroups.Count > 0)
                {
                    foreach(ParameterBase sgp in lstSubGroups)
                    {
                        CheckPageLengthAndCreateNewIfNessecary(true,sgp.Name);
                        WriteHeading(sgp);
                        foreach (ParameterBase p in ElementList.Where(x => x.GroupId == sgp.GroupId || x.BaseGroupId == sgp.GroupId))
                        {
                            if (p.Name == sgp.Name)
                            {
                                // In the subgroup pass a ParameterVirtualGroup with the subgroup's
                                // name is also skipped.
                                if ((p.GetType() == typeof(ParameterGroup)) || (p.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) || (p.GetType() == typeof(ParameterGroupWithMsgAndAction)) || (p.GetType() == typeof(ParameterVirtualGroup)))
                                {
                                    continue;              //Wird nicht angezeigt
                                }
                            }
                            WriteConfigElement(p);
                            CheckPageLengthAndCreateNewIfNessecary(false,sgp.Name);
                        }
                    }
                }
                lstSubGroups.Clear();
            }
        }

        /// <summary>
        /// Same structure as the settings pages, for elements whose BaseGroupId is 3, with rows
        /// drawn by WriteActualValueElement.
        /// </summary>
        private void CreateProjectActualValuesPages()
        {
            // The settings pages leave their last graphics open, so it is released before the new
            // page gets its own.
            if (MyGfx != null) MyGfx.Dispose();
            CreateNewPage();
            CreateGraphic();
            foreach (ParameterBase pb in ElementList.Where(x => x.BaseGroupId == 3))
            {
                List<ParameterBase> lstSubGroups = new List<ParameterBase>();
                CheckPageLengthAndCreateNewIfNessecary(true, pb.Name);
                WriteHeading(pb);
                foreach (ParameterBase p in ElementList.Where(x => x.GroupId == pb.GroupId || x.BaseGroupId == pb.GroupId))
                {
                    if (p.Name == pb.Name)
                    {
                        if ((p.GetType() == typeof(ParameterGroup)) || (p.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) || (p.GetType() == typeof(ParameterGroupWithMsgAndAction)))
                        {
                            continue;              //Wird nicht angezeigt
                        }
                    }
                    WriteActualValueElement(p);
                    CheckPageLengthAndCreateNewIfNessecary(false, pb.Name);

                    if (p.GroupId != pb.GroupId)
                    {
                        // Members of type ReadOnlyParameterEnOceanDeviceStatus are drawn as a row
                        // but never get their own subgroup section.
                        if(p.GetType() != typeof(ReadOnlyParameterEnOceanDeviceStatus)) lstSubGroups.Add(p);           //Ist Subgruppe einer Gruppe für Folgeelemente
                    }
                }
                if (lstSubGroups.Count > 0)
                {
                    foreach (ParameterBase sgp in lstSubGroups)
                    {
                        CheckPageLengthAndCreateNewIfNessecary(true, sgp.Name);
                        WriteHeading(sgp);
                        foreach (ParameterBase p in ElementList.Where(x => x.GroupId == sgp.GroupId || x.BaseGroupId == sgp.GroupId))
                        {
                            if (p.Name == sgp.Name)
                            {
                                if ((p.GetType() == typeof(ParameterGroup)) || (p.GetType() == typeof(ParameterGroupWithEnterMsgIfDisabled)) || (p.GetType() == typeof(ParameterGroupWithMsgAndAction)) || (p.GetType() == typeof(ParameterVirtualGroup)))
                                {
                                    continue;              //Wird nicht angezeigt
                                }
                            }
                            WriteActualValueElement(p);
                            CheckPageLengthAndCreateNewIfNessecary(false, sgp.Name);
                        }
                    }
                }
                lstSubGroups.Clear();
            }
            // The graphics of the last page is released here, before SavePdfFile saves the
            // document.
            MyGfx.Dispose();
        }

        /// <summary>
        /// Draws a labelled block of four rows of two 285 pt boxes; it moves TextPosTop down by 40
        /// + 15 + 4 × 20 = 135 pt and leaves TextPosLine at 295.
        /// </summary>
        private void AddProjectInfo(string InfoString, InbetriebnameInfoElements Info)
        {
            TextPosTop += 40;
            TextPosLine = 10;
            MyGfx.DrawString(InfoString + ":", MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 15;
            Rectangle Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            // Each resource label is joined to its value with no separator, so the labels must end
            // with their own spacing.
            MyGfx.DrawString((App.Instance.TryFindResource("Firma") as string) + Info.Firma, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("NameMitSpace") as string) + Info.Name, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20 ;
            TextPosLine = 10;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("Strasse") as string) + Info.Straße, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("Vorname") as string) + Info.Vorname, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;
            TextPosLine = 10;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("PlzOrt") as string) + Info.PlzOrt, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("Telefon") as string) + Info.Telefon, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;
            TextPosLine = 10;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("Land") as string) + Info.Land, MyFonts[5], XBrushes.Black, new XRect(10 + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            Bereich = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], Bereich);
            MyGfx.DrawString((App.Instance.TryFindResource("Email") as string) + Info.eMail, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;
        }

        /// <summary>
        /// Starts an A4 page and resets the cursor to x 10, y 0; CreateGraphic must be called
        /// afterwards or drawing goes to the previous page's graphics.
        /// </summary>
        private void CreateNewPage()
        {
            MyPage = MyDocument.AddPage();
            MyPage.Size = PageSize.A4;
            TextPosLine = 10;
            TextPosTop = 0;
        }

        private void CreateGraphic()
        {
            MyGfx = XGraphics.FromPdfPage(MyPage);
        }

        /// <summary>
        /// An excluded group draws no heading and leaves the cursor untouched, yet its members are
        /// still drawn unless they are excluded too.
        /// </summary>
        private void WriteHeading(ParameterBase p)
        {
            if (p.ExcludedFromProtocoll) return;
            // The heading sits 40 pt below the last row, and rows start 15 pt below it, so a new
            // section takes 55 pt before its first row.
            TextPosTop += 40;
            MyGfx.DrawString(p.Name, MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 15;
        }

        /// <summary>
        /// Draws one 20 pt row: name in the left box (10 to 295), value in the right box (295 to
        /// 580). An excluded element draws nothing and does not move the cursor.
        /// </summary>
        private void WriteConfigElement(ParameterBase p)
        {
            if (p.ExcludedFromProtocoll) return;
            TextPosLine = 10;
            MyLineRectangle = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], MyLineRectangle);
            MyGfx.DrawString(p.Name, MyFonts[5], XBrushes.Black, new XRect(12, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            MyLineRectangle = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], MyLineRectangle);
            // The value appears only when one of the two enabled flags is set and the value is not
            // null; otherwise "-" is shown.
            if (p.IsElementEnabled || p.IsElementEnabledStyle)
            {
                if (p.Value != null) MyGfx.DrawString(p.Value, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
                else MyGfx.DrawString("-", MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            }
            else MyGfx.DrawString("-", MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;
        }

        /// <summary>
        /// Same row layout and the same "-" rule as WriteConfigElement, written as a single
        /// condition.
        /// </summary>
        private void WriteActualValueElement(ParameterBase p)
        {
            if (p.ExcludedFromProtocoll) return;
            TextPosLine = 10;
            MyLineRectangle = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], MyLineRectangle);
            MyGfx.DrawString(p.Name, MyFonts[5], XBrushes.Black, new XRect(12, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosLine += 285;
            MyLineRectangle = new Rectangle(TextPosLine, TextPosTop, 285, 20);
            MyGfx.DrawRectangle(MyPens[1], MyLineRectangle);
            if ((p.IsElementEnabled || p.IsElementEnabledStyle) && p.Value != null) MyGfx.DrawString(p.Value, MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            else MyGfx.DrawString("-", MyFonts[5], XBrushes.Black, new XRect(TextPosLine + 2, TextPosTop + 5, 285, 20), XStringFormats.TopLeft);
            TextPosTop += 20;
        }

        /// <summary>
        /// Checked after each row and before each heading. A4 in PdfSharp is 842 pt high, so
        /// stopping at 780 keeps a 20 pt row that starts at 770 on the page, ending at 790.
        /// </summary>
        private void CheckPageLengthAndCreateNewIfNessecary(bool IsFirstElement,string ActualElementName)
        {
            if (TextPosTop >= 780)
            {
                // The old page's graphics is released before the new page gets its own.
                if (MyGfx != null) MyGfx.Dispose();
                CreateNewPage();
                CreateGraphic();
                TextPosTop = 40;
                TextPosLine = 10;
                if (IsFirstElement)
                {
                    //Workaround für das erste Element einer Seite. Muss das eine Gruppe sein, so startet die gesamte Gruppe auf der nächsten Seite. Andere Elemente werden "eingepflegt"
                    TextPosLine = 10;
                    // A heading follows at once and adds 40 itself, so the heading lands at y 40,
                    // the same height as the continuation label below.
                    TextPosTop = 00;
                }
                else
                {
                    // A page break inside a group repeats the group name with the continuation
                    // resource at y 40, and the next row starts at y 55.
                    MyGfx.DrawString(ActualElementName +" "+ (App.Instance.TryFindResource("Fortsetzung") )?.ToString(), MyFonts[0], XBrushes.Black, new XRect(10, TextPosTop, 285, 20), XStringFormats.TopLeft);
                    TextPosTop += 15;
                }
            }
        }
        #endregion

        #region SaveFunctions
        /// <summary>
        /// First checks that the PDF path can be opened for writing, asking the user to retry or
        /// cancel, then saves, closes the document and opens the file.
        /// </summary>
        private void SavePdfFile(string Filename)
        {
            FileStream stream;
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.OK;        //Initalisieren auf O.K.
            do
            {
                try
                {
                    // A trial open, closed at once; File.OpenWrite creates the file if it does not
                    // exist, and an IOException here means it could not be opened.
                    stream = File.OpenWrite(FileName + ".pdf");
                    stream.Close();
                    result = System.Windows.Forms.DialogResult.OK;
                    break;
                }
                catch (IOException)
                {
                    // Retry repeats the trial open; Cancel returns without saving, and the XML
                    // dataset written earlier stays on disk.
                    result = System.Windows.Forms.MessageBox.Show("Datei konnte nicht gespeichert werden. Eventuell wird die Datei von einem anderen Programm genutzt.", "Fehler", System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Hand);
                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }
                }
            } while (result == System.Windows.Forms.DialogResult.Retry || result == System.Windows.Forms.DialogResult.OK);
            try
            {
                // Any exception while saving, not only IOException, is reported with a message
                // box.
                MyDocument.Save(FileName + ".pdf");
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Datei konnte nicht gespeichert werden", "Fehler");
                // Nothing is opened: the file holds no saved protocol.
                return;
            }
            // Closing the document means this generator cannot save again afterwards.
            MyDocument.Close();
            try
            {
                // Asks the system to open the saved PDF; any failure is ignored because the file
                // is already saved.
                System.Diagnostics.Process.Start(FileName + ".pdf");
            }
            catch { }
        }
		#endregion
	}
}
