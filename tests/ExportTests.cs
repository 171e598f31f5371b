using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples;
using Xunit;
using Settings = OblaLio.Api.V241.Examples.Properties.Settings;

namespace OblaLio.Tests
{
    /// <summary>The review form, the exports and the sheet rename on an assembly of three files.</summary>
    public class ExportTests
    {
        // The assembly's own sheet, then a.xml's (one without views) and b.xml's: "Bracket" twice, and
        // b.xml's part has a name with a "|".
        static readonly string[] Files =
        {
            "asm.xml", "<document><part name='Assembly'><component part='Bolt'/><component file='a.xml'/><component file='b.xml'/></part>"
                + "<part name='Bolt'/><sheet name='Bolt' width='0.42' height='0.297'><view part='Bolt'/></sheet></document>",
            "a.xml", "<document><part name='Bracket' displayName='Bracket plate'><body size='0.2 0.1 0.002'/></part>"
                + "<sheet name='Bracket' width='0.42' height='0.297'><view part='Bracket' u='0.2' v='0.15'/></sheet>"
                + "<sheet name='Empty' width='0.42' height='0.297'/></document>",
            "b.xml", "<document><part name='Cover|2'/><sheet name='Bracket' width='0.42' height='0.297'><view part='Cover|2'/></sheet>"
                + "<sheet name='Cover|2' width='0.42' height='0.297'><view part='Cover|2'/></sheet></document>"
        };

        static string Options(bool documentFolder, bool subFolder, string warning, bool displayName = false)
        {
            Settings s = Settings.Default;
            s.radioButtonFilePath = documentFolder;
            s.radioButtonChooseFolder = !documentFolder;
            s.TextBoxPathFolder = TestHost.NewFolder();
            s.checkBoxSubFolder = subFolder;
            s.textBoxWarningNumberSheet = warning;
            s.checkBoxDispalyName = displayName;
            return s.TextBoxPathFolder;
        }

        static string[] FilesIn(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        static string Summary(int sheets, int exported, int files, params string[] badNames)
        {
            return "Export complete|Number of drawings: " + sheets + "\nNumber of exported files: " + exported + "\nNumber of files in the folder: " + files
                + "\nNumber of drawings with a name syntax issue: " + badNames.Length + "\n" + string.Concat(badNames.Select(n => n + "\n"));
        }

        const string SameName = "Warning|Some drawings have the same name. Export them with numbered file names?";

        /// <summary>Gives the form the input focus, as a window manager does when the user clicks into it.</summary>
        static void Focus(Form form)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            var focus = x11.GetMethod("XSetInputFocus", flags);
            focus.Invoke(null, new[] { x11.GetField("DisplayHandle", flags).GetValue(null), form.Handle, Enum.ToObject(focus.GetParameters()[2].ParameterType, 2), IntPtr.Zero });
        }

        [Fact]
        public void ExportFormCountsSheetsAndItsButtonsRunTheCommands()
        {
            string folder = Options(false, false, "10");
            Document asm = TestHost.Open(Files);
            string[] seen = null;
            Exception error = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Export form = System.Windows.Forms.Application.OpenForms.OfType<Export>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                try
                {
                    Func<string, Control> c = name => form.Controls[name];
                    Func<string, string> items = name => string.Join(",", ((ListBox)c(name)).Items.Cast<object>());
                    var grid = (DataGridView)c("dataGridView1");
                    seen = new[] { c("textBoxNbComp").Text, c("textBoxNbDrawing").Text, c("textBoxNbEmptyDrawing").Text, c("textBoxNbSyntaxIssue").Text,
                        items("listBox1"), items("listBox2"), string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Name"].Value)), null, null, null };
                    ((Button)c("buttonRename")).PerformClick();
                    seen[7] = items("listBox2");
                    if (Window.ActiveWindow.ActiveContext.Selection.Count > 0)
                    {
                        form.Close();
                        return;
                    }
                    ((Button)c("buttonExportPDF")).PerformClick();
                    ((Button)c("buttonExportDXF")).PerformClick();
                    ((Button)c("buttonExportDWG")).PerformClick();
                    var list = (ListBox)c("listBox1");
                    list.SelectedIndex = 0;
                    typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                    seen[9] = ((Part)Window.ActiveWindow.Scene).Name;
                    grid.Rows[0].Selected = true;
                    Focus(form);
                    form.FormClosing += delegate { seen[8] = seen[8] ?? "closed"; };
                    typeof(DataGridView).GetMethod("OnCellContentDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
                    seen[8] = seen[8] ?? "open";
                }
                catch (Exception e)
                {
                    error = e;
                }
                form.Close();
            };
            using (var d = new Dialogs())
            {
                // a part selected, no component: nothing counted, and Rename renames nothing
                Window.ActiveWindow.ActiveContext.Selection = new IDocObject[] { asm.MainPart };
                timer.Start();
                Command.Execute("Drawing_v25r1.Export");
                Assert.Null(error);
                Assert.Equal(new[] { "0", "0", "0", "0", "", "", "", "", null, null }, seen);
                Window.ActiveWindow.ActiveContext.Selection = new IDocObject[0];
                timer.Start();
                Command.Execute("Drawing_v25r1.Export");
                timer.Dispose();
                Assert.Null(error);
                // components, sheets, empty sheets, bad part names (twice, one a sheet), duplicate name, grid rows;
                // after Rename the two sheets of Cover|2 share its name; the grid's double-click closed the form;
                // the double-click on the first bad name opened its part
                Assert.Equal(new[] { "3", "5", "1", "2", "Cover|2,Cover|2", "Bracket", "Cover|2,Cover|2", "Cover|2", "closed", "Cover|2" }, seen);
                string bad = Summary(5, 2, 2, "Cover|2", "Cover|2");
                Assert.Equal(new[] { "Rename complete|Number of drawings with a name syntax issue: 0\n",
                    "Rename complete|Number of drawings with a name syntax issue: 2\nCover|2\nCover|2\n", SameName, bad, SameName, bad, SameName,
                    "|The destination folder already contains files. Empty it and try again." }, d.Shown);
            }
            Assert.Equal(new[] { "Bolt.dxf", "Bolt.pdf", "Bracket.dxf", "Bracket.pdf" }, FilesIn(folder));
            Assert.Equal("Cover|2", ((Part)Window.ActiveWindow.Scene).Name);
        }

        static string Names(string folder, string file)
        {
            return string.Join(",", Document.Load(Path.Combine(folder, file)).DrawingSheets.Select(sheet => sheet.Name));
        }

        // Two external components, the first with an external part of its own; unique sheet names, one sheet without views.
        static readonly string[] Nested =
        {
            "top.xml", "<document><part name='Top'><body size='0.1 0.1 0.1'/><component file='sub.xml'/><component file='plate.xml'/></part></document>",
            "sub.xml", "<document><part name='Sub'><component file='leaf.xml'/></part><sheet name='Sub' width='0.42' height='0.297'><view part='Sub'/></sheet></document>",
            "leaf.xml", "<document><part name='Leaf'/><sheet name='Leaf' width='0.42' height='0.297'><view part='Leaf'/></sheet></document>",
            "plate.xml", "<document><part name='Plate'/><sheet name='Plate' width='0.42' height='0.297'><view part='Plate'/></sheet>"
                + "<sheet name='Blank' width='0.42' height='0.297'/></document>"
        };

        /// <summary>Opens <see cref="Nested"/>, runs the export with both components selected, then with the body alone.</summary>
        static Document ExportNested(string command, params string[] shown)
        {
            Document top = TestHost.Open(Nested);
            using (var d = new Dialogs())
            {
                Window.ActiveWindow.ActiveContext.Selection = top.MainPart.Components.ToArray<IDocObject>();
                Command.Execute(command);
                Window.ActiveWindow.ActiveContext.Selection = top.MainPart.Bodies.ToArray<IDocObject>();
                Command.Execute(command);
                Assert.Equal(shown, d.Shown);
            }
            return top;
        }

        [Fact]
        public void ExportPdfWritesOneNumberedFilePerSheetWithViewsInTheDocumentsPdfFolder()
        {
            Options(true, true, "5");
            string folder = Path.Combine(Path.GetDirectoryName(TestHost.Open(Files).Path), "PDF");
            using (var d = new Dialogs())
            {
                Command.Execute("Export_v24r2.export_pdf");
                Assert.Equal(new[] { "Number of drawings: 5|Many drawings will be processed. Do you want to continue?", SameName, Summary(5, 3, 3, "Cover|2") }, d.Shown);
            }
            Assert.Equal(new[] { "Bolt.pdf", "Bracket.pdf", "Bracket_1.pdf" }, FilesIn(folder));
            Assert.Contains("(Cover|2) Tj", File.ReadAllText(Path.Combine(folder, "Bracket_1.pdf")));

            // two selected components: Sub's own Leaf counts too, and Blank (no views) asks for no numbering;
            // then a body alone: no component, nothing exported
            Document top = ExportNested("Export_v24r2.export_pdf", Summary(4, 3, 3), Summary(0, 0, 3));
            folder = Path.Combine(Path.GetDirectoryName(top.Path), "PDF");
            Assert.Equal(new[] { "Leaf.pdf", "Plate.pdf", "Sub.pdf" }, FilesIn(folder));
        }

        [Fact]
        public void ExportDxfWritesOneNumberedFilePerSheetWithViewsInTheChosenDxfFolder()
        {
            // the threshold as a fresh install has it: 20, so five sheets ask nothing
            string folder = Options(false, true, (string)Settings.Default.Properties["textBoxWarningNumberSheet"].DefaultValue);
            TestHost.Open(Files);
            using (var d = new Dialogs())
            {
                Command.Execute("Export_v24r2.export_dxf");
                Assert.Equal(new[] { SameName, Summary(5, 3, 3, "Cover|2") }, d.Shown);
            }
            Assert.Equal(new[] { "Bolt.dxf", "Bracket.dxf", "Bracket_1.dxf" }, FilesIn(folder + "/DXF"));
            Assert.Contains("\n1\nCover|2\n", File.ReadAllText(folder + "/DXF/Bracket_1.dxf"));

            // two selected components: Sub's own Leaf counts too, and Blank (no views) asks for no numbering;
            // then a body alone: no component, nothing exported
            folder = Options(false, true, "20");
            ExportNested("Export_v24r2.export_dxf", Summary(4, 3, 3), Summary(0, 0, 3));
            Assert.Equal(new[] { "Leaf.dxf", "Plate.dxf", "Sub.dxf" }, FilesIn(folder + "/DXF"));
        }

        [Fact]
        public void ExportDwgWritesTheSheetsOfTheSelectedComponentsDocumentAsDxf()
        {
            string folder = Options(false, false, "1");
            Document asm = TestHost.Open(Files);
            Window.ActiveWindow.ActiveContext.Selection = new IDocObject[] { asm.MainPart.Components.Last() };
            using (var d = new Dialogs())
            {
                Command.Execute("Export_v24r2.export_dwg");
                Assert.Equal(new[] { "Number of drawings: 2|Many drawings will be processed. Do you want to continue?", Summary(2, 1, 1, "Cover|2") }, d.Shown);
            }
            Assert.Equal(new[] { "Bracket.dxf" }, FilesIn(folder));

            // two selected components: Sub's own Leaf counts too, and Blank (no views) asks for no numbering;
            // then a body alone: no component, nothing exported
            folder = Options(false, false, "1");
            ExportNested("Export_v24r2.export_dwg", "Number of drawings: 4|Many drawings will be processed. Do you want to continue?", Summary(4, 3, 3), Summary(0, 0, 3));
            Assert.Equal(new[] { "Leaf.dxf", "Plate.dxf", "Sub.dxf" }, FilesIn(folder));
        }

        [Fact]
        public void SaveAsDxfWritesTheActiveSheetNextToEarlierFiles()
        {
            string folder = Options(false, false, "10");
            Window.Create(TestHost.Open(Files).DrawingSheets.First());
            using (var d = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.SaveAsDXF");
                Command.Execute("Drawing_v25r1.SaveAsDXF");
                Assert.Equal(new[] { "Export complete|" + folder + "/Bolt.dxf", "Export complete|" + folder + "/Bolt_1.dxf" }, d.Shown);
            }
            Assert.Contains("\n1\nBolt\n", File.ReadAllText(folder + "/Bolt_1.dxf"));
        }

        [Fact]
        public void RenameDrawingSheetNamesEachSheetAfterItsFirstViewsPart()
        {
            Options(false, false, "10", true);
            Document asm = TestHost.Open(Files);
            string folder = Path.GetDirectoryName(asm.Path);
            using (var d = new Dialogs())
            {
                // a part selected, no component: nothing renamed
                Window.ActiveWindow.ActiveContext.Selection = new IDocObject[] { asm.MainPart };
                Command.Execute("Drawing_v25r1.RenameDrawingSheet");
                Window.ActiveWindow.ActiveContext.Selection = new IDocObject[0];
                Command.Execute("Drawing_v25r1.RenameDrawingSheet");
                Assert.Equal("Rename complete|Number of drawings with a name syntax issue: 0\n\n---\n"
                    + "Rename complete|Number of drawings with a name syntax issue: 2\nCover|2\nCover|2\n", d.All);
            }
            // display names; the sheet without views keeps its name
            Assert.Equal("Bolt;Bracket plate,Empty;Cover|2,Cover|2", Names(folder, "asm.xml") + ";" + Names(folder, "a.xml") + ";" + Names(folder, "b.xml"));
        }
    }
}
