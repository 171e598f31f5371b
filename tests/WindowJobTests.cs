// Window, note, property and check jobs, run by name on documents made for them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Geometry;
using Xunit;

namespace OblaLio.Tests
{
    public class WindowJobTests
    {
        // An assembly with a drawing sheet, two parts of its own, an ice part and two instances of
        // the main part of b.xml, whose name has a bad character and which holds a part of its own.
        const string A = @"<document><part name='Assembly'><component part='Bracket'/><component part='Block'/>
<component part='Bracket'/><component part='Frost'/><component file='b.xml'/><component file='b.xml'/></part>
<part name='Bracket'/><part name='Block'><property name='drawing' value='yes'/></part><part name='Frost' type='Ice'/>
<sheet name='S1' width='0.42' height='0.297'/></document>";
        const string B = "<document><part name='Co?ver'><component part='Lid'/></part><part name='Lid'/></document>";

        static Document a, b;

        // Windows: a's main part, a's sheet, b's main part, a new sheet of b (b modified, active).
        static Window[] FourWindows()
        {
            a = TestHost.Open("a.xml", A, "b.xml", B);
            b = Document.Load(Path.Combine(Path.GetDirectoryName(a.Path), "b.xml"));
            Window.Create(a.DrawingSheets.First());
            Window.Create(b.MainPart, true);
            Window.Create(DrawingSheet.Create(b, 0.42, 0.297));
            Assert.False(a.IsModified);
            return Window.AllWindows.ToArray();
        }

        static string Property(string part, string name)
        {
            Part p = a.Parts.Concat(b.Parts).First(x => x.Name == part);
            return p.CustomProperties.ContainsKey(name) ? (string)p.CustomProperties[name].Value : null;
        }

        static Dialogs Run(string job, params DialogResult[] answers)
        {
            var d = new Dialogs(answers);
            Command.Execute("Drawing_v25r1." + job);
            d.Dispose();
            return d;
        }

        [Fact]
        public void CloseAllAsksOnceAndNoKeepsEveryWindowYesClosesThem()
        {
            Window[] w = FourWindows();
            Assert.Equal(new[] { "Close|" + CloseText }, Run("CloseAll", DialogResult.No).Shown);
            Assert.Equal(w, Window.AllWindows);
            Assert.Single(Run("CloseAll", DialogResult.Yes).Shown);
            Assert.Empty(Window.AllWindows);
        }

        [Fact]
        public void CloseDrawingClosesTheSheetWindowsAfterAsking()
        {
            Window[] w = FourWindows();
            Assert.Single(Run("CloseDrawing", DialogResult.No).Shown);
            Assert.Equal(4, Window.AllWindows.Count);
            Assert.Equal(new[] { "Close|" + CloseText }, Run("CloseDrawing", DialogResult.Yes).Shown);
            Assert.Equal(new[] { w[0], w[2] }, Window.AllWindows);
            Assert.Same(w[2], Window.ActiveWindow);
        }

        [Fact]
        public void CloseOtherKeepsTheActiveWindowAndAsksForTheOthers()
        {
            Window[] w = FourWindows();
            Window.ActiveWindow = w[1];
            Assert.Single(Run("CloseOther", DialogResult.No).Shown);
            Assert.Equal(w, Window.AllWindows);
            Assert.Equal(new[] { "Close|" + CloseText }, Run("CloseOther", DialogResult.Yes).Shown);
            Assert.Equal(new[] { w[1] }, Window.AllWindows);
            Assert.Same(w[1], Window.ActiveWindow);
        }

        [Fact]
        public void GoToFirstWindowActivatesTheFirstOpened()
        {
            // no window open: nothing to go to
            TestHost.Start();
            Assert.Empty(Run("GoToFirstWindow").Shown);
            Window[] w = FourWindows();
            Assert.Empty(Run("GoToFirstWindow").Shown);
            Assert.Same(w[0], Window.ActiveWindow);
            Assert.Equal(w, Window.AllWindows);
        }

        [Fact]
        public void DrawingNotesReportsTheSheetNotesAndDeletesThem()
        {
            Document d = TestHost.Open("n.xml", @"<document><part name='P'><datumPlane name='T'/></part>
<sheet name='S' width='0.42' height='0.297'><note text='one'/><note text='two'/>
<view part='P'/></sheet></document>");
            DrawingSheet sheet = d.DrawingSheets.First();
            // in the part's 3D window: no sheet, nothing reported
            Assert.Empty(Run("DrawingNotes").Shown);
            Window.Create(sheet);
            string note = "|OblaLio.Api.V241.Note\n---\n|DatumFeature :0\n---\n|dim :0\n---\n";
            Assert.StartsWith("|nb note : 2\n---\n" + note + note + "|mes datumsplanes drawing : 1\n---\n|annotation parent :", Run("DrawingNotes").All);
            Assert.Empty(sheet.GetChildren<INote>());
        }

        [Fact]
        public void DimensionsTestShowsTheMainPartsOwnDatumPlanes()
        {
            TestHost.Open("d.xml", @"<document><part name='P'><datumPlane name='X' normal='1 0 0'/><datumPlane name='Y' normal='0 1 0'/>
<component part='Q'/></part><part name='Q'><datumPlane name='Z'/></part></document>");
            Assert.Equal(new[] { "|2" }, Run("DimensionsTest").Shown);
        }

        [Fact]
        public void CheckExternalCountsComponentsAndDocumentsOfAllOrTheSelection()
        {
            FourWindows();
            Window.ActiveWindow = Window.AllWindows.First();
            string paths = "External path file|" + a.Path + "\n" + b.Path + "\n";
            Assert.Equal(new[] { "|nb composants : = 8", "|nb comp externes = 2", "Composant avec pb syntax|Co?ver\n", paths },
                Run("CheckExternal").Shown);
            // the block and the lid inside the second cover
            List<IComponent> all = a.MainPart.GetDescendants<IComponent>().ToList();
            Window.ActiveWindow.ActiveContext.Selection = new IDocObject[] { all[1], all.Last(), a.MainPart };
            Assert.Equal(new[] { "|sélection", "|nb composants : = 2", "|nb comp externes = 2", paths }, Run("CheckExternal").Shown);
            // two parts of the document itself: the second one's bad name is reported too
            Document c = TestHost.Open("c.xml", "<document><part name='C'><component part='Bracket'/><component part='Bl?ck'/></part><part name='Bracket'/><part name='Bl?ck'/></document>");
            Assert.Equal(new[] { "|nb composants : = 2", "|nb comp externes = 1", "Composant avec pb syntax|Bl?ck\n", "External path file|" + c.Path + "\n" }, Run("CheckExternal").Shown);
        }

        [Fact]
        public void AddDrawingPropertyMarksEachPartWithoutOneButIceParts()
        {
            FourWindows();
            Window.ActiveWindow = Window.AllWindows.First();
            // a part, then the first bracket
            Window.ActiveWindow.ActiveContext.Selection = new IDocObject[] { a.MainPart, a.MainPart.Components.First() };
            Assert.Empty(Run("AddDrawingProperty").Shown);
            Assert.Equal("no", Property("Bracket", "drawing"));
            Assert.Null(Property("Co?ver", "drawing"));
            Window.ActiveWindow.ActiveContext.Selection = new IDocObject[0];
            Run("AddDrawingProperty");
            string[] names = { "Assembly", "Bracket", "Block", "Frost", "Co?ver", "Lid" };
            Assert.Equal(new[] { null, "no", "yes", null, "no", "no" }, names.Select(n => Property(n, "drawing")));
        }

        [Fact]
        public void CreateCustomComponentPropertiesSetsClientOnEveryComponentPart()
        {
            FourWindows();
            Window.ActiveWindow = Window.AllWindows.First();
            Run("CreateCustomComponentProperties");
            string[] names = { "Assembly", "Bracket", "Block", "Frost", "Co?ver", "Lid" };
            Assert.Equal(new[] { null, "GALVARIO", "GALVARIO", "GALVARIO", "GALVARIO", "GALVARIO" }, names.Select(n => Property(n, "Client")));
        }

        [Fact]
        public void CreateDimensionToolPutsADatumPlaneOnTheClickedPlanarFace()
        {
            Part part = TestHost.Open("t.xml", "<document><part name='Block'><body origin='0 0 0' size='0.1 0.05 0.04'/></part></document>").MainPart;
            Window window = Window.ActiveWindow;
            Command command = Command.Get("Drawing_v25r1.CreateDimension");
            Run("CreateDimension");
            command.Update();
            Assert.True(command.IsChecked);
            Tool tool = window.ActiveTool;
            Line down = new Line(Point.Create(0.05, 0.02, 1), -Direction.DirZ);
            IDesignFace top = part.Bodies.Single().Faces.ElementAt(1);
            using (var d = new Dialogs())
            {
                Assert.False(tool.ClickStart(null, System.Drawing.Point.Empty, down));
                Assert.False(tool.ClickStart(part, System.Drawing.Point.Empty, down));
                Assert.Empty(part.DatumPlanes);
                Assert.False(tool.ClickStart(top, System.Drawing.Point.Empty, down));
                Assert.Equal(new[] { "|" + 0.005.ToString(), "|Block" }, d.Shown);
            }
            Frame frame = part.DatumPlanes.Single(p => p.Name == "test").Shape.Geometry.Frame;
            Assert.Equal(new[] { 0, 0, 0.04, 1 }, new[] { frame.Origin.X, frame.Origin.Y, frame.Origin.Z, frame.DirZ.Z });
        }

        static string CloseText { get { return OblaLio.Api.V241.Examples.Properties.Resources.MessageCloseText; } }
    }
}
