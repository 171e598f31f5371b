// The jobs that open a part in a window and run the host's NewDrawingSheet (and ShowDimension),
// then lay out views, notes and layers on the new sheet.
using System.Collections.Generic;
using System.Linq;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Geometry;
using Xunit;

namespace OblaLio.Tests
{
    public class NewSheetTests
    {
        // An assembly of a sheet-metal bracket (620 x 310 x 2 mm, Qty 2) and two instances of a block.
        const string Parts = "<part name='Bracket' type='SheetMetal' thickness='0.002'><property name='Qty' value='2'/>"
            + "<body name='Plate' size='0.62 0.31 0.002'/></part><part name='Block'><body name='Solid' size='0.1 0.05 0.02'/></part>";
        const string Assembly = "<document><part name='Assembly'><component part='Bracket'/><component part='Block'/>"
            + "<component part='Block'/></part>" + Parts + "</document>";

        static void Set(bool openSheet, bool unfoldNotes = true, bool onlyDrawingProperty = true)
        {
            Settings.Default.checkBoxOpenSheet = openSheet;
            Settings.Default.checkBoxAddUnfolNotes = unfoldNotes;
            Settings.Default.checkBoxOnlyDrawingProperty = onlyDrawingProperty;
        }

        static DrawingSheet Sheet(Document document, string part)
        {
            return document.DrawingSheets.Single(s => s.Views.First().Content.Master.Name == part);
        }

        static string[] Texts(DrawingSheet sheet)
        {
            return sheet.GetChildren<INote>().Select(n => n.Text).ToArray();
        }

        static void AtPosition(double u, double v, DrawingView view)
        {
            Assert.Equal(u, view.Position.U, 6);
            Assert.Equal(v, view.Position.V, 6);
        }

        static bool Shown(Document document, string layer, DrawingSheet sheet)
        {
            bool visible;
            return document.GetLayer(layer).visibility.TryGetValue(sheet, out visible) && visible;
        }

        [Fact]
        public void CreateDrawingSheetMakesOneSheetPerDistinctComponentPart()
        {
            Set(openSheet: true);
            Document document = TestHost.Open("a.xml", Assembly);
            Command.Execute("Drawing_v25r1.CreateDrawingSheet");
            var sheets = document.DrawingSheets.ToList();
            Assert.Equal(new[] { "Bracket", "Block" }, sheets.Select(s => s.Views.First().Content.Master.Name));
            Assert.All(sheets, s => Assert.Equal(3, s.Views.Count));
            Assert.Equal(new object[] { document.MainPart, sheets[0], sheets[1] }, Window.AllWindows.Select(w => w.Scene));
            Assert.Same(sheets[1], Window.ActiveWindow.Scene);

            // An object of another type selected after a component is skipped, not drawn as that component again.
            document = TestHost.Open("b.xml", Assembly);
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject> { document.MainPart.Components.First(), document.MainPart.GetDescendants<IDesignBody>().Last() };
            Command.Execute("Drawing_v25r1.CreateDrawingSheet");
            Assert.Equal(new[] { "Bracket" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
        }

        [Fact]
        public void TestExistingDrawingDrawsEachPartWithBodiesThatHasNoSheet()
        {
            Set(openSheet: true);
            Document document = TestHost.Open(
                "a.xml", "<document><part name='Assembly'><component part='Bracket'/><component part='Block'/><component part='Block'/><component file='cover.xml'/>"
                    + "<component file='lid.xml'/></part>" + Parts + "<sheet name='B' width='0.42' height='0.297'><view part='Bracket'/></sheet></document>",
                "cover.xml", "<document><part name='Cover'><body name='C' size='0.2 0.1 0.01'/></part></document>",
                "lid.xml", "<document><part name='Lid'><body name='L' size='0.2 0.1 0.01'/></part><sheet name='L' width='0.42' height='0.297'><view part='Lid'/></sheet></document>");
            Window main = Window.ActiveWindow;
            Command.Execute("Drawing_v25r1.TestExistingDrawing");
            Assert.Equal(new[] { "Bracket", "Block" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            Document cover = document.MainPart.Components.ElementAt(3).Template.Document, lid = document.MainPart.Components.Last().Template.Document;
            Assert.Equal("Cover", cover.DrawingSheets.Single().Views.First().Content.Master.Name);
            Assert.Single(lid.DrawingSheets);
            Assert.Equal(new[] { main }, Window.AllWindows);
            Assert.Same(main, Window.ActiveWindow);

            // A sheet without views is passed over.
            document = TestHost.Open("e.xml", "<document><part name='Assembly'><component part='Block'/></part>" + Parts + "<sheet name='E' width='0.42' height='0.297'/></document>");
            Command.Execute("Drawing_v25r1.TestExistingDrawing");
            Assert.Equal(new[] { 0, 3 }, document.DrawingSheets.Select(s => s.Views.Count));
        }

        // A free-surface part, and a sheet-metal box holding a block.
        const string SkinAndBox = "<document><part name='Assembly'><component part='Skin'/><component part='Box'/></part>"
            + "<part name='Skin' type='FreeSurface'><body name='S' size='0.2 0.1 0.001'/></part><part name='Box' type='SheetMetal' thickness='0.002'>"
            + "<component part='Block'/><body name='Plate' size='0.62 0.31 0.002'/></part>" + Parts + "</document>";

        [Fact]
        public void CreateDrawingSheetMetalDrawsTheSelectionWithFlatViewNoteAndDimensionsThenEachPartAgain()
        {
            Set(openSheet: true);
            Document document = TestHost.Open("a.xml", Assembly);
            Part main = document.MainPart;
            IDesignFace face = main.GetDescendants<IDesignFace>().First(f => f.GetAncestor<IComponent>().Content.Master.Name == "Bracket");
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject> { main.Components.ElementAt(1), face };
            using (new French())
                Command.Execute("Drawing_v25r1.CreateDrawingSheetMetal");
            Assert.Equal(new[] { "Block", "Bracket" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            DrawingSheet sheet = Sheet(document, "Bracket");
            DrawingView flat = sheet.Views.Last();
            Assert.Equal(4, sheet.Views.Count);
            Assert.Same(main.Components.First().Template, flat.Content.Master.FlatPattern.FoldedPart);
            AtPosition(0.1 + 0.062 + 0.2, 0.1, flat);
            Assert.Equal(1.0 / 16, flat.ViewScale.Scale);
            Assert.True(Shown(document, "Dimension", sheet) && Shown(document, "Cotes de pliage", sheet));
            Assert.Equal(new[] { "Nom: Bracket\r\nEpaisseur: 2\r\nQuantité: 2", "620mm", "310mm" }, Texts(sheet));
            Assert.Empty(Texts(Sheet(document, "Block")));
            Assert.Equal(flat.Content.Master.DatumPlanes, Window.ActiveWindow.ActiveContext.Selection);
            Assert.Equal(new object[] { main, Sheet(document, "Block"), sheet }, Window.AllWindows.Select(w => w.Scene));

            // With nothing selected, each part is drawn again; the flat pattern made above gets no sheet.
            Window.ActiveWindow = Window.AllWindows.First();
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject>();
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetal");
            Assert.Equal(new[] { "Block", "Bracket", "Bracket", "Block" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            Assert.Equal(new[] { main }, Window.AllWindows.Select(w => w.Scene).OfType<Part>());

            // Bodies are skipped; a selected component is unfolded without a face, and a face of the
            // part, once unfolded, is drawn the same way: flat view fitted, note and its own dimensions.
            document = TestHost.Open("b.xml", Assembly);
            main = document.MainPart;
            IDesignBody[] bodies = main.GetDescendants<IDesignBody>().ToArray();
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject> { bodies.Last(), main.Components.First(), main.GetDescendants<IDesignFace>().First(), bodies[0] };
            using (new French())
            using (new Dialogs())
                Command.Execute("Drawing_v25r1.CreateDrawingSheetMetal");
            Assert.Equal(2, document.DrawingSheets.Count);
            Assert.All(document.DrawingSheets, s => Assert.Equal(1.0 / 16, s.Views.Last().ViewScale.Scale));
            Assert.All(document.DrawingSheets, s => Assert.Equal(new[] { "Nom: Bracket\r\nEpaisseur: 2\r\nQuantité: 2", "620mm", "310mm" }, Texts(s)));

            // Nothing selected: the free-surface part gets no sheet; the box is drawn from its flat pattern.
            document = TestHost.Open("c.xml", SkinAndBox);
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetal");
            Assert.Equal(new[] { "Box", "Block" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            Assert.Equal(PartType.Unfolded, Sheet(document, "Box").Views.Last().Content.Type);
        }

        [Fact]
        public void CreateDrawingSheetMetalSameScaleLaysOutEachPartOnceThenRefuses()
        {
            Set(openSheet: false);
            Document document = TestHost.Open("a.xml", Assembly);
            Window main = Window.ActiveWindow;
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScale");
            Assert.Equal(new[] { "Bracket", "Block" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            DrawingSheet sheet = Sheet(document, "Bracket");
            DrawingView[] views = sheet.Views.ToArray();
            Assert.Equal(0.05, sheet.ViewScale.Scale);
            AtPosition(0.05, 0.1, views[0]);
            AtPosition(0.05, 0.2, views[1]);
            AtPosition(0.07, 0.1, views[2]);
            AtPosition(0.3, 0.1, views[3]);
            Assert.Equal(PartType.Unfolded, views[3].Content.Type);
            AtPosition(0.07, 0.2, views[4]);
            Assert.Equal(new[] { "Name : Bracket\r\nThickness : 2\r\nQty : 2" }, Texts(sheet));
            Assert.True(new[] { "Dimension", "Cotes de pliage", "Bend up", "Bend down" }.All(l => Shown(document, l, sheet)));
            Assert.Equal(new[] { main }, Window.AllWindows);
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScale");
                Assert.Equal("|The document already has drawing sheets.", dialogs.All);
            }
            Assert.Equal(2, document.DrawingSheets.Count);

            // A sheet-metal part alone: its note reads the part's own Qty.
            document = TestHost.Open("b.xml", "<document>" + Parts + "</document>");
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScale");
            Assert.Equal(new[] { "Name : Bracket\r\nThickness : 2\r\nQty : 2" }, Texts(document.DrawingSheets.Single()));

            // Selected: objects of another type are skipped; each bracket, not yet unfolded or already
            // unfolded, is laid out with its flat view and note.
            document = TestHost.Open("c.xml", "<document><part name='Assembly'><component part='Bracket'/><component part='Bracket'/>"
                + "<component part='Block'/></part>" + Parts + "</document>");
            Part assembly = document.MainPart;
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject> { assembly.GetDescendants<IDesignBody>().Last(), assembly.Components.First(), assembly.Components.ElementAt(1),
                assembly.GetDescendants<IDesignBody>().First() };
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScale");
            Assert.Equal(2, document.DrawingSheets.Count);
            Assert.All(document.DrawingSheets, s => Assert.Equal(PartType.Unfolded, s.Views.ElementAt(3).Content.Type));
            Assert.All(document.DrawingSheets, s => Assert.Equal(new[] { "Name : Bracket\r\nThickness : 2\r\nQty : 2", "620mm", "310mm" }, Texts(s)));

            // Nothing selected: the free-surface part gets no sheet; the box is drawn from its flat pattern.
            document = TestHost.Open("d.xml", SkinAndBox);
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScale");
            Assert.Equal(new[] { "Box", "Block" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            Assert.Equal(PartType.Unfolded, Sheet(document, "Box").Views.ElementAt(3).Content.Type);
        }

        [Fact]
        public void CreateDrawingSheetMetalSameScaleOnlyWithoutExistingDrawsPartsWithoutSheet()
        {
            Set(openSheet: false);
            Document document = TestHost.Open("a.xml", "<document><part name='Assembly'><component part='Bracket'/><component part='Block'/>"
                + "<component part='Skip'/></part>" + Parts + "<part name='Skip'><property name='drawing' value='no'/><body name='S' size='0.1 0.1 0.1'/></part>"
                + "<sheet name='B' width='0.42' height='0.297'><view part='Block'/></sheet></document>");
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting");
            Assert.Equal(new[] { "Block", "Bracket" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
            DrawingSheet sheet = Sheet(document, "Bracket");
            DrawingView[] views = sheet.Views.ToArray();
            Assert.Equal(0.05, sheet.ViewScale.Scale);
            AtPosition(0.07, 0.1, views[2]);
            AtPosition(0.3, 0.1, views[3]);
            Assert.Equal(DrawingViewStyle.HiddenGray, views[3].Style);
            AtPosition(0.07, 0.2, views[4]);
            Assert.Same(document.MainPart.Components.First().Template, views[4].Content);
            Assert.Equal(new[] { "Name : Bracket\r\nThickness : 2\r\nQty : 2" }, Texts(sheet));
            Assert.True(new[] { "Dimension", "Cotes de pliage", "Bend up", "Bend down" }.All(l => Shown(document, l, sheet)));
            Assert.Single(Window.AllWindows);

            // A sheet-metal part alone: its note reads the part's own Qty.
            document = TestHost.Open("b.xml", "<document>" + Parts + "</document>");
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting");
            Assert.Equal(new[] { "Name : Bracket\r\nThickness : 2\r\nQty : 2" }, Texts(document.DrawingSheets.Single()));

            // A sheet without views is passed over; a sheet-metal part of two bodies (not unfolded) and without Qty
            // is drawn without flat view, its note without quantity; alone too. A part of another type gets no sheet.
            const string bent = "<part name='Bent' type='SheetMetal' thickness='0.002'><body name='W' size='0.3 0.1 0.002'/><body name='F' size='0.3 0.002 0.05'/></part>";
            document = TestHost.Open("c.xml", "<document><part name='Assembly'><component part='Bracket'/><component part='Cold'/><component part='Bent'/></part>" + Parts + bent
                + "<part name='Cold' type='Ice'><body name='C' size='0.1 0.1 0.1'/></part><sheet name='E' width='0.42' height='0.297'/></document>");
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting");
            Assert.Equal(new[] { 0, 5, 4 }, document.DrawingSheets.Select(s => s.Views.Count));
            Assert.Equal(new[] { "Name : Bent\r\nThickness : 2\r\nQty : " }, Texts(document.DrawingSheets.Last()));
            Assert.Single(Window.AllWindows);
            document = TestHost.Open("d.xml", "<document>" + bent + "</document>");
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting");
            Assert.Equal(4, document.DrawingSheets.Single().Views.Count);

            // A selection: an object of no drawn type is skipped; a part whose flat pattern exists, listed after a
            // sub-part, is drawn from that flat pattern; a part without Qty gets no quantity.
            document = TestHost.Open("f.xml", "<document><part name='Assembly'><component part='Bracket'/><component part='Frame'/></part>" + Parts
                + "<part name='Frame' type='SheetMetal' thickness='0.001'><component part='Block'/><body name='F' size='0.3 0.2 0.001'/></part></document>");
            Part frame = document.Parts.Single(p => p.Name == "Frame");
            Part flat = frame.SheetMetal.Unfold(null).GetAncestor<Part>();
            IDesignFace[] faces = document.MainPart.GetDescendants<IDesignFace>().ToArray();
            Window.ActiveWindow.ActiveContext.Selection = new List<IDocObject> { frame.Components.First().Template.Bodies.First(),
                faces.First(f => f.GetAncestor<IComponent>().Content.Master.Name == "Bracket"), faces.First(f => f.GetAncestor<IComponent>().Content == frame) };
            Command.Execute("Drawing_v25r1.CreateDrawingSheetMetalSameScaleOnlyWithoutExisting");
            sheet = Sheet(document, "Frame");
            Assert.Same(flat, sheet.Views.ElementAt(3).Content);
            Assert.Equal(new[] { "Name : Frame\r\nThickness : 1\r\nQty : ", "300mm", "200mm" }, Texts(sheet));
            Assert.Equal(new[] { "Bracket", "Frame" }, document.DrawingSheets.Select(s => s.Views.First().Content.Master.Name));
        }

        [Fact]
        public void TestDimensionShowsTheSelectedPlanesDimensionsOnTheSheet()
        {
            Document document = TestHost.Open("a.xml", "<document>" + Parts + "<sheet name='S' width='0.42' height='0.297'/></document>");
            Part bracket = document.MainPart;
            Part flat = bracket.SheetMetal.Unfold(null).GetAncestor<Part>();
            DrawingSheet sheet = document.DrawingSheets.Single();
            DrawingView.CreateGeneralView(sheet, flat, ViewProjection.Isometric, PointUV.Create(0.2, 0.15));
            Window.Create(sheet).ActiveContext.Selection = flat.DatumPlanes.ToList<IDocObject>();
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.TestDimension");
                Assert.Equal(new[] { "|0", "|test" }, dialogs.Shown);
            }
            Assert.Equal(new[] { "620mm", "310mm" }, Texts(sheet));
            Assert.Equal("test", bracket.appearanceStates.Single().Name);

            // From a model window the command does nothing.
            Window.ActiveWindow = Window.AllWindows.First();
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.TestDimension");
                Assert.Empty(dialogs.Shown);
            }
        }
    }
}
