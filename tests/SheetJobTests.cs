// Tests of the jobs that make drawing sheets from a template: each runs its command by
// name on a document and a template written for it.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using Xunit;
using Settings = OblaLio.Api.V241.Examples.Properties.Settings;

namespace OblaLio.Tests
{
    public class SheetJobTests
    {
        const string Template = "<document><part name='T'/><sheet name='F' width='0.42' height='0.297' format='A3 landscape'>"
            + "<titleNote u='0.3' v='0.03' text='Title'/><note u='0.02' v='0.28' text='Tolerances'/></sheet></document>";
        const string Bracket = "<part name='Bracket' type='SheetMetal' thickness='0.002'><property name='Qty' value='2'/><body name='Plate' size='0.62 0.31 0.002'/></part>";
        const string Block = "<part name='Block'><body name='B' size='0.1 0.05 0.04'/><body name='C' origin='0.1 0 0' size='0.02 0.05 0.04'/>"
            + "<datumPlane name='Top' origin='0 0 0.04' normal='0 0 1'/></part>";

        /// <summary>An assembly of two brackets and a block, with the given sheets, and the template set in the options.</summary>
        static Document Assembly(string sheets = "")
        {
            return Open("<document><part name='Assembly'><component part='Bracket'/><component part='Bracket'/><component part='Block'/></part>"
                + Bracket + Block + sheets + "</document>");
        }

        static Document Open(string xml)
        {
            Document document = TestHost.Open("doc.xml", xml, "template.xml", Template);
            Settings.Default.txt_drawing_template = Path.Combine(Path.GetDirectoryName(document.Path), "template.xml");
            return document;
        }

        static Part PartOf(Document d, string name)
        {
            return d.Parts.Single(p => p.Name == name);
        }

        /// <summary>The largest face of the part seen through its first occurrence in the main part.</summary>
        static IDesignFace Face(Document d, string part)
        {
            return d.MainPart.GetDescendants<IDesignFace>().Where(f => f is DesignFaceGeneral && f.Master.GetAncestor<Part>().Name == part).OrderByDescending(f => f.Area).First();
        }

        static void Select(params IDocObject[] objects)
        {
            Window.ActiveWindow.ActiveContext.Selection = objects.ToList();
        }

        static void AssertAt(double u, double v, DrawingView view)
        {
            Assert.Equal(u, view.Position.U, 6);
            Assert.Equal(v, view.Position.V, 6);
        }

        /// <summary>The view fits in 0.06 by 0.06, and would not at twice its scale.</summary>
        static void AssertFits(DrawingView view)
        {
            Assert.True(view.Extent.RangeU.Span <= 0.06 && view.Extent.RangeV.Span <= 0.06);
            Assert.True(view.Extent.RangeU.Span > 0.03 || view.Extent.RangeV.Span > 0.03);
        }

        static void AssertFormat(DrawingSheet sheet, params string[] notes)
        {
            Assert.Equal(0.42, sheet.Width, 9);
            Assert.Equal(0.297, sheet.Height, 9);
            Assert.Equal("A3 landscape", sheet.Format);
            Assert.Equal(notes, sheet.GetChildren<Note>().Select(n => n.Text));
        }

        /// <summary>The flat view made from the window turned to the flat pattern's plane.</summary>
        static void AssertFlat(DrawingView view, Part folded)
        {
            Assert.Same(folded, view.Content.Master.FlatPattern.FoldedPart);
            Assert.Equal(PartType.Unfolded, view.Content.Type);
            Assert.Equal(0.62 * view.ViewScale.Scale, view.Extent.RangeU.Span, 9);
            Assert.Equal(0.31 * view.ViewScale.Scale, view.Extent.RangeV.Span, 9);
        }

        const string BracketNote = "Nom: Bracket\r\nEpaisseur: 2\r\nQuantité: 2";

        [Fact]
        public void CreateDrawingTestMakesTemplateSheetWithHalfScaleIsometricView()
        {
            Document d = Assembly();
            Command.Execute("Drawing_v25r1.CreateDrawingTest");
            DrawingSheet sheet = d.DrawingSheets.Single();
            AssertFormat(sheet);
            Assert.Equal(new[] { "Title" }, sheet.titleBlock.Select(n => n.Text));
            DrawingView view = sheet.Views.Single();
            Assert.Same(d.MainPart, view.Content);
            Assert.Equal(0.5, view.ViewScale.Scale);
            AssertAt(0.32, 0.197, view);
        }

        [Fact]
        public void CreateDrawingPartUnfoldsTheActivePartAndScalesItsFlatViewByItsLengthThenDrawsTheFlatPattern()
        {
            Document d = Open("<document>" + Bracket + "</document>");
            Part bracket = d.MainPart;
            using (var dialogs = new Dialogs())
            using (new French())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingPart");
                Assert.Empty(dialogs.Shown);
            }
            DrawingSheet sheet = d.DrawingSheets.Single();
            AssertFormat(sheet, "Tolerances", "Rep: 1\r\n" + BracketNote);
            Assert.Equal(new[] { "Title" }, sheet.titleBlock.Select(n => n.Text));
            DrawingView[] views = sheet.Views.ToArray();
            Assert.Same(bracket, views[0].Content);
            AssertAt(0.32, 0.197, views[0]);
            AssertFlat(views[1], bracket);
            AssertAt(0.21, 0.1485, views[1]);
            Assert.Equal(new[] { 0.5, 0.5 }, views.Select(v => v.ViewScale.Scale));
            Note note = sheet.GetChildren<Note>().Last();
            Assert.Equal(0.05, note.Position.U, 9);
            Assert.Equal(new[] { bracket, (object)sheet }, Window.AllWindows.Select(w => w.Scene));
            Assert.Same(sheet, Window.ActiveWindow.Scene);

            // On the window of the flat pattern made above: a sheet of its views and its note.
            Window.Create(views[1].Content.Master, true);
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingPart");
            sheet = d.DrawingSheets.Last();
            Assert.Equal(2, d.DrawingSheets.Count);
            Assert.Same(bracket, sheet.Views.First().Content);
            AssertFlat(sheet.Views.Last(), bracket);
            Assert.Equal("Rep: 1\r\n" + BracketNote, sheet.GetChildren<Note>().Last().Text);

            // A plain main part of one body is not unfolded; a sheet-metal part holding a part
            // without datum planes and one whose plane has no dimension notes draws all three.
            d = Open("<document><part name='Assembly'><body size='0.1 0.1 0.01'/><component part='Cover'/></part>"
                + "<part name='Cover' type='SheetMetal' thickness='0.001'><body size='0.3 0.2 0.001'/><component part='Pin'/><component part='Stud'/></part>"
                + "<part name='Pin'><body size='0.01 0.01 0.02'/></part><part name='Stud'><body size='0.01 0.01 0.03'/><datumPlane name='Top' normal='0 0 1'/></part></document>");
            Command.Execute("Drawing_v25r1.CreateDrawingPart");
            Assert.Same(d.MainPart, d.DrawingSheets.Single().Views.Single().Content);
            Window.Create(PartOf(d, "Cover"), true);
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingPart");
            sheet = d.DrawingSheets.Last();
            Assert.Equal(new[] { "Assembly", "Pin", "Stud", "Cover flat pattern" }, sheet.Views.Select(v => v.Content.Master.Name));
            Assert.Equal(new[] { 1.0, 1.0 }, new[] { sheet.Views.First(), sheet.Views.Last() }.Select(v => v.ViewScale.Scale));
            Assert.Equal(new[] { "Tolerances", "", "", "Rep: 3\r\nNom: Cover\r\nEpaisseur: 1\r\nQuantité: " }, sheet.GetChildren<Note>().Select(n => n.Text));
        }

        [Fact]
        public void CreateDrawingLocationPutsThumbnailsOnTheTopRowAndFlatViewsWithNotes()
        {
            Document d = Assembly();
            Settings.Default.txt_drawing_template = "";
            Settings.Default.checkBoxOpenSheet = true;
            Part bracket = PartOf(d, "Bracket"), block = PartOf(d, "Block");
            Component[] components = d.MainPart.Components.ToArray();
            Select(Face(d, "Bracket"), components[1], components[2]);
            using (var dialogs = new Dialogs())
            using (new French())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingLocation");
                Assert.Equal("|Renseigner un format dans les options", dialogs.All);
                Assert.Empty(d.DrawingSheets);
                Settings.Default.txt_drawing_template = Path.Combine(Path.GetDirectoryName(d.Path), "template.xml");
                Command.Execute("Drawing_v25r1.CreateDrawingLocation");
                Assert.Single(dialogs.Shown);
            }
            DrawingSheet sheet = d.DrawingSheets.Single();
            AssertFormat(sheet, "Tolerances", "Rep: 1\r\n" + BracketNote);
            DrawingView[] views = sheet.Views.ToArray();
            Assert.Equal(new[] { bracket, bracket.Components.Single().Template, block }, views.Select(v => v.Content));
            AssertAt(0.05, 0.277, views[0]);
            AssertFits(views[0]);
            AssertFlat(views[1], bracket);
            AssertAt(0.1, 0, views[1]);
            AssertFits(views[1]);
            AssertAt(0.1 + views[0].Extent.RangeU.Span, 0.277, views[2]);
            AssertFits(views[2]);
            Assert.Equal(0.05, sheet.GetChildren<Note>().Last().Position.U, 9);
            Assert.Same(sheet, Window.ActiveWindow.Scene);
            Assert.Equal(2, Window.AllWindows.Count);

            // Again: the flat pattern exists now, so it is drawn at 0.5 with name and thickness.
            Window.ActiveWindow = Window.AllWindows.First();
            Select(Face(d, "Bracket"), components[2]);
            using (var dialogs = new Dialogs())
            using (new French())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingLocation");
                Assert.Equal("|déplié", dialogs.All);
            }
            sheet = d.DrawingSheets.Last();
            AssertFormat(sheet, "Tolerances", "Nom: Bracket\r\nEpaisseur: 2");
            views = sheet.Views.ToArray();
            AssertFlat(views[1], bracket);
            Assert.Equal(0.5, views[1].ViewScale.Scale);
            AssertAt(0.1, 0, views[1]);
            AssertAt(0.1 + views[0].Extent.RangeU.Span, 0.277, views[2]);

            // A sheet-metal part holding a plain part without datum planes, and one holding two flat
            // patterns, one without a datum plane: each view is fitted on its own, beside the one before.
            d = Open("<document><part name='Assembly'><component part='Cover'/><component part='Box'/></part>"
                + "<part name='Cover' type='SheetMetal' thickness='0.001'><body size='0.3 0.2 0.001'/><component part='Rail'/></part><part name='Rail'><body size='0.25 0.02 0.02'/></part>"
                + "<part name='Box' type='SheetMetal'><body size='0.2 0.1 0.002'/><component part='FlatA'/><component part='FlatB'/></part><part name='FlatA' type='Unfolded'>"
                + "<body size='0.2 0.1 0.002'/><datumPlane name='F' normal='0 0 1'/></part><part name='FlatB' type='Unfolded'><body size='0.15 0.1 0.002'/></part></document>");
            components = d.MainPart.Components.ToArray();
            Select(components[0]);
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingLocation");
            views = d.DrawingSheets.Last().Views.ToArray();
            Assert.Equal(new[] { "Cover", "Rail", "Cover flat pattern" }, views.Select(v => v.Content.Master.Name));
            AssertFits(views[1]);
            AssertFits(views[2]);
            AssertAt(0.1, 0, views[1]);
            AssertAt(0.15 + views[1].Extent.RangeU.Span, 0, views[2]);
            Note[] notes = d.DrawingSheets.Last().GetChildren<Note>().Skip(1).ToArray();
            Assert.Equal(new[] { "", "Rep: 2\r\nNom: Cover\r\nEpaisseur: 1\r\nQuantité: " }, notes.Select(n => n.Text));
            Assert.Equal(0.05, notes[0].Position.U, 9);
            Assert.Equal(0.1 + views[1].Extent.RangeU.Span, notes[1].Position.U, 9);
            Window.ActiveWindow = Window.AllWindows.First();
            Select(components[1]);
            using (new Dialogs())
                Command.Execute("Drawing_v25r1.CreateDrawingLocation");
            views = d.DrawingSheets.Last().Views.ToArray();
            Assert.Equal(new[] { "Box", "FlatA", "FlatB" }, views.Select(v => v.Content.Master.Name));
            AssertAt(0.1, 0, views[1]);
            AssertAt(0.15 + views[1].Extent.RangeU.Span, 0, views[2]);
            Assert.Equal(3, Window.AllWindows.Count);
        }
    
        [Fact]
        public void CreateDrawingTranslateDrawsEachPartOnceOnATitledSheetAndOpensTheSheets()
        {
            Document d = Assembly("<sheet name='Old' width='0.42' height='0.297'><note text='Keep'/></sheet>");
            Settings.Default.checkBoxOpenSheet = true;
            Settings.Default.checkBoxDeleteScale = true;
            Part bracket = PartOf(d, "Bracket"), block = PartOf(d, "Block");
            Command.Execute("Drawing_v25r1.CreateDrawingTranslate");
            DrawingSheet[] sheets = d.DrawingSheets.ToArray();
            DrawingSheet sheet = sheets[1];
            AssertFormat(sheet);
            Assert.Equal(new[] { "Title" }, sheet.titleBlock.Select(n => n.Text));
            Assert.Equal(new[] { "Keep" }, sheets[0].GetChildren<Note>().Select(n => n.Text));
            DrawingView[] views = sheet.Views.ToArray();
            Assert.Equal(new[] { bracket, block }, views.Select(v => v.Content));
            double u = 0.05 + views[0].Extent.RangeU.Span / 2;
            AssertAt(u, 0.247, views[0]);
            AssertAt(u + 0.05 + views[1].Extent.RangeU.Span / 2, 0.247, views[1]);
            AssertFits(views[0]);
            AssertFits(views[1]);
            Assert.Equal(new object[] { d.MainPart, sheets[0], sheet }, Window.AllWindows.Select(w => w.Scene));
            Assert.True(block.DatumPlanes.Single().visibility[sheet]);

            // Selected parts: each view beside the last without overlap, and past 0.37 a new row below the first.
            d = Open("<document><part name='Assembly'>" + string.Concat(Enumerable.Range(1, 5).Select(i => "<component part='P" + i + "'/>")) + "</part>"
                + string.Concat(Enumerable.Range(1, 5).Select(i => "<part name='P" + i + "'><body name='B' size='0.04 0.04 0.03'/></part>")) + "</document>");
            Select(d.MainPart.Components.ToArray<IDocObject>());
            Command.Execute("Drawing_v25r1.CreateDrawingTranslate");
            views = d.DrawingSheets.Single().Views.ToArray();
            Assert.Equal(5, views.Length);
            for (int i = 0; i < 4; i++)
                AssertAt((i + 1) * (0.05 + views[i].Extent.RangeU.Span / 2), 0.247, views[i]);
            AssertAt(0.05, 0.137, views[4]);
        }
    
        [Fact]
        public void CreateDrawingComponentAsksThenReplacesTheSheetsWithOnePerPartAndStopsWithoutQty()
        {
            Document d = Open("<document><part name='Assembly'><component part='Bracket'/><component part='Bracket'/><component part='Block'/><component part='Pin'/></part>"
                + Bracket + Block + "<part name='Pin'><body name='P' size='0.05 0.01 0.01'/></part><sheet name='Old' width='0.42' height='0.297'/></document>");
            Settings.Default.CB_drawing_3dviewText = true;
            Part bracket = PartOf(d, "Bracket"), block = PartOf(d, "Block");
            Func<string[]> contents = () => d.DrawingSheets.Select(s => string.Join(",", s.Views.Select(v => v.Content.Master.Name))).ToArray();
            bracket.CustomProperties["Qty"].Delete();
            string question = "Avertissement|There are drawings in the document. These will be removed. Would you like to continue?";
            using (var dialogs = new Dialogs(DialogResult.No, DialogResult.Yes))
            {
                Command.Execute("Drawing_v25r1.CreateDrawingComponent");
                Assert.Equal("Old", d.DrawingSheets.Single().Name);
                Command.Execute("Drawing_v25r1.CreateDrawingComponent");
                Assert.Equal(new[] { question, question, "|Add the quantity beforehand" }, dialogs.Shown);
                Assert.Empty(d.DrawingSheets);
                CustomPartProperty.Create(bracket, "Qty", "2");
                CustomPartProperty.Create(bracket, "drawing", "yes");
                Command.Execute("Drawing_v25r1.CreateDrawingComponent");
                Assert.Equal(3, dialogs.Shown.Count);
                string[] first = contents();
                Command.Execute("Drawing_v25r1.CreateDrawingComponent");
                Assert.Equal(question, dialogs.Shown.Last());
                Assert.Equal(first, contents());
            }
            DrawingSheet[] sheets = d.DrawingSheets.ToArray();
            Assert.Equal(4, sheets.Length);
            foreach (DrawingSheet sheet in sheets)
                AssertFormat(sheet, "Tolerances");
            Assert.Empty(sheets[0].titleBlock);
            Assert.Equal(new[] { "yes", "yes" }, new[] { bracket, block }.Select(p => p.CustomProperties["drawing"].Value));
            DrawingView overview = sheets[0].Views.Single();
            Assert.Same(d.MainPart, overview.Content);
            Assert.Equal(0.1, overview.ViewScale.Scale);
            AssertAt(0.3, 0.15, overview);
            DrawingView[] views = sheets[1].Views.ToArray();
            Assert.Same(bracket, views[0].Content);
            AssertAt(0.32, 0.197, views[0]);
            AssertFlat(views[1], bracket);
            AssertAt(0.21, 0.1485, views[1]);
            Assert.Equal(new[] { 0.25, 0.25 }, views.Select(v => v.ViewScale.Scale));
            DrawingView view = sheets[2].Views.Single();
            Assert.Same(block, view.Content);
            Assert.Null(view.ViewScale);
            Assert.Same(PartOf(d, "Pin"), sheets[3].Views.Single().Content);
            Assert.Equal(new object[] { d.MainPart }.Concat(sheets), Window.AllWindows.Select(w => w.Scene));
            Assert.Same(sheets[0], Window.ActiveWindow.Scene);
            Assert.True(block.DatumPlanes.Single().visibility[sheets[2]]);
            // A template without a sheet stops the command before any sheet is deleted.
            Settings.Default.txt_drawing_template = Path.Combine(TestHost.NewFolder(), "empty.xml");
            File.WriteAllText(Settings.Default.txt_drawing_template, "<document><part name='T'/></document>");
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingComponent");
                Assert.Equal(new[] { "|Renseigner un format dans les options" }, dialogs.Shown);
            }
            Assert.Equal(sheets, d.DrawingSheets);
            // A 300 mm flat pattern takes scale 1; parts inside the sheet metal part without a datum
            // plane (Pin) or without dimension notes on it (Block) are drawn without a scale.
            d = Open("<document><part name='Assembly'><component part='Bracket'/></part><part name='Bracket' type='SheetMetal' thickness='0.002'><property name='Qty' value='2'/>"
                + "<body name='Plate' size='0.3 0.2 0.002'/><component part='Pin'/><component part='Block'/></part>" + Block + "<part name='Pin'><body name='P' size='0.05 0.01 0.01'/></part></document>");
            Command.Execute("Drawing_v25r1.CreateDrawingComponent");
            views = d.DrawingSheets.ElementAt(1).Views.ToArray();
            Assert.Equal(new[] { "Bracket", "Pin", "Block", "Bracket flat pattern" }, views.Select(v => v.Content.Master.Name));
            Assert.Equal(new double?[] { 1, null, null, 1 }, views.Select(v => v.ViewScale?.Scale));
            Assert.Equal(new object[] { d.MainPart }.Concat(d.DrawingSheets), Window.AllWindows.Select(w => w.Scene));
        }
    
        [Fact]
        public void CreateDrawingComponentNewReplacesTheSheetsWithOneSheetPerPartWithoutViews()
        {
            Document d = Assembly("<sheet name='Old' width='0.42' height='0.297'/>");
            Settings.Default.CB_drawing_3dviewText = false;
            Part bracket = PartOf(d, "Bracket"), block = PartOf(d, "Block");
            Select(d.MainPart.Components.First());
            string question = "Avertissement|There are drawings in the document. These will be removed. Would you like to continue?";
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingComponentNew");
                Command.Execute("Drawing_v25r1.CreateDrawingComponentNew");
                Assert.Equal(new[] { question, "|Bracket", "|3", question, "|3" }, dialogs.Shown);
            }
            DrawingSheet[] sheets = d.DrawingSheets.ToArray();
            Assert.Equal(3, sheets.Length);
            foreach (DrawingSheet sheet in sheets)
            {
                AssertFormat(sheet, "Tolerances");
                Assert.Equal(new[] { "Title" }, sheet.titleBlock.Select(n => n.Text));
            }
            DrawingView overview = sheets[0].Views.Single();
            Assert.Same(d.MainPart, overview.Content);
            Assert.Equal(0.1, overview.ViewScale.Scale);
            AssertAt(0.3, 0.15, overview);
            Assert.Empty(sheets[1].Views);
            Assert.Empty(sheets[2].Views);
            Assert.Empty(bracket.Components);
            Assert.Equal(new[] { "yes", "yes" }, new[] { bracket, block }.Select(p => p.CustomProperties["drawing"].Value));
            Assert.Equal(new object[] { d.MainPart }.Concat(sheets), Window.AllWindows.Select(w => w.Scene));
            Assert.Same(sheets[0], Window.ActiveWindow.Scene);
            // An empty template setting stops the command before any sheet is deleted.
            Settings.Default.txt_drawing_template = "";
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingComponentNew");
                Assert.Equal(new[] { "|Renseigner un format dans les options" }, dialogs.Shown);
            }
            Assert.Equal(sheets, d.DrawingSheets);
        }
    
        [Fact]
        public void CreateDrawingAddViewAddsViewsRightOfTheLastViewOfTheLastSheet()
        {
            Document d = Assembly("<sheet name='First' width='0.42' height='0.297'/><sheet name='Last' width='0.42' height='0.297'><view part='Block' u='0.1' v='0.15' scale='0.5'/></sheet>");
            Part bracket = PartOf(d, "Bracket"), block = PartOf(d, "Block");
            DrawingSheet sheet = d.DrawingSheets.Last();
            double u = 0.15 + sheet.Views.Single().Extent.RangeU.Span;
            for (int run = 1; run <= 2; run++)
            {
                Select(Face(d, "Bracket"), d.MainPart.Components.Last());
                using (new French())
                    Command.Execute("Drawing_v25r1.CreateDrawingAddView");
                Assert.Same(d.MainPart, Window.ActiveWindow.Scene);
                DrawingView[] views = sheet.Views.Skip(3 * run - 2).ToArray();
                Assert.Equal(new[] { bracket, bracket.Components.Single().Template, block }, views.Select(v => v.Content));
                AssertAt(u, 0.15, views[0]);
                AssertFits(views[0]);
                AssertFlat(views[1], bracket);
                AssertAt(0.1, 0, views[1]);
                Assert.Equal(run == 1 ? 1.0 / 16 : 0.5, views[1].ViewScale.Scale, 9);
                u += views[0].Extent.RangeU.Span + 0.05;
                AssertAt(u, 0.15, views[2]);
                AssertFits(views[2]);
                u += views[2].Extent.RangeU.Span + 0.05;
                Note note = sheet.GetChildren<Note>().Last();
                Assert.Equal(run == 1 ? "Rep: 1\r\n" + BracketNote : "Nom: Bracket\r\nEpaisseur: 2", note.Text);
                Assert.Equal(run == 1 ? 0.05 : 0.1, note.Position.U, 9);
                Assert.Equal(0, note.Position.V, 9);
            }
            Assert.Empty(d.DrawingSheets.First().Views);

            // Sub-parts without datum planes are still drawn, side by side, each with its note.
            d = Open("<document><part name='Assembly'><component part='Duct'/><component part='Box'/></part>"
                + "<part name='Duct' type='SheetMetal' thickness='0.002'><body name='Plate' size='0.3 0.2 0.002'/><component part='Pin'/></part><part name='Pin'><body name='P' size='0.05 0.01 0.01'/></part>"
                + "<part name='Box' type='SheetMetal'><body name='W' size='0.2 0.1 0.001'/><component part='A'/><component part='B'/></part><part name='A' type='Unfolded'><body name='A' size='0.2 0.1 0.001'/></part>"
                + "<part name='B' type='Unfolded'><body name='B' size='0.1 0.08 0.001'/><datumPlane name='Flat' normal='0 0 1'/></part><sheet name='S' width='0.42' height='0.297'/></document>");
            sheet = d.DrawingSheets.Single();
            for (int run = 1; run <= 2; run++)
            {
                Select(d.MainPart.Components.ElementAt(run - 1));
                using (run == 1 ? new French() : null)
                    Command.Execute("Drawing_v25r1.CreateDrawingAddView");
                Assert.Same(d.MainPart, Window.ActiveWindow.Scene);
                DrawingView[] views = sheet.Views.Skip(3 * run - 2).Take(2).ToArray();
                Note[] notes = sheet.GetChildren<Note>().Skip(2 * run - 2).ToArray();
                Assert.Equal(run == 1 ? new[] { "Pin", "Duct flat pattern" } : new[] { "A", "B" }, views.Select(v => v.Content.Master.Name));
                AssertAt(0.1, 0, views[0]);
                AssertAt(0.1 + views[0].Extent.RangeU.Span + 0.05, 0, views[1]);
                Assert.Equal(run == 1 ? new[] { "", "Rep: 2\r\nNom: Duct\r\nEpaisseur: 2\r\nQuantité: " } : new[] { "", "" }, notes.Select(n => n.Text));
                for (int i = 0; i < 2; i++)
                    Assert.Equal(views[i].Position.U - (run == 1 ? 0.05 : 0), notes[i].Position.U, 9);
            }
        }
    
        /// <summary>The last two views: the flat pattern of the bracket and the block face-on, each fitted, labelled in red under it.</summary>
        static void AssertSelectionViews(Document d, DrawingSheet sheet, double u, double v)
        {
            DrawingView[] views = sheet.Views.Skip(sheet.Views.Count - 2).ToArray();
            Note[] notes = sheet.GetChildren<Note>().ToArray();
            AssertFlat(views[0], PartOf(d, "Bracket"));
            AssertAt(u, v, views[0]);
            Assert.Same(PartOf(d, "Block"), views[1].Content);
            AssertAt(u + views[0].Extent.RangeU.Span + 0.05, v, views[1]);
            Assert.Equal(0.12 / 0.05, views[1].Extent.RangeU.Span / views[1].Extent.RangeV.Span, 9);
            Assert.Equal(new[] { BracketNote, "Nom: Block\r\nQuantité: " }, notes.Select(n => n.Text));
            for (int i = 0; i < 2; i++)
            {
                AssertFits(views[i]);
                Assert.Equal(views[i].Position.U, notes[i].Position.U, 9);
                Assert.Equal(views[i].Extent.RangeV.Start - 0.01, notes[i].Position.V, 9);
                Assert.Equal(System.Drawing.Color.Red, notes[i].colors[sheet]);
            }
        }

        [Fact]
        public void CreateDrawingSheetMetalSelectionLaysOutALabelledViewPerSelectedFaceOnANewSheet()
        {
            Document d = Assembly();
            Select(Face(d, "Bracket"), Face(d, "Block"), d.MainPart.Components.Last());
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSelection");
            DrawingSheet sheet = d.DrawingSheets.Single();
            Assert.Null(sheet.Format);
            Assert.Empty(sheet.titleBlock);
            Assert.Equal(2, sheet.Views.Count);
            AssertSelectionViews(d, sheet, 0.05, 0.267);
            Assert.Equal(new object[] { d.MainPart, sheet }, Window.AllWindows.Select(w => w.Scene));
            Assert.Same(sheet, Window.ActiveWindow.Scene);
            Assert.True(PartOf(d, "Bracket").Components.Single().Template.DatumPlanes.Single().visibility[sheet]);
        }

        [Fact]
        public void CreateDrawingSheetMetalSelectionAddLaysOutTheViewsRightOfTheLastViewOfTheLastSheet()
        {
            Document d = Assembly();
            Select(Face(d, "Bracket"));
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSelectionAdd");
            Assert.Empty(d.DrawingSheets);
            d = Assembly("<sheet name='First' width='0.42' height='0.297'/><sheet name='Last' width='0.42' height='0.297'><view part='Block' u='0.1' v='0.15' scale='0.5'/></sheet>");
            DrawingSheet sheet = d.DrawingSheets.Last();
            double u = 0.15 + sheet.Views.Single().Extent.RangeU.Span;
            Select(Face(d, "Bracket"), Face(d, "Block"), d.MainPart.Components.Last());
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSelectionAdd");
            Assert.Equal(3, sheet.Views.Count);
            AssertSelectionViews(d, sheet, u, 0.15);
            Assert.Empty(d.DrawingSheets.First().Views);
            Assert.Same(d.MainPart, Window.AllWindows.Single().Scene);
        }
    }
}
