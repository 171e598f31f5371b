using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Examples;
using OblaLio.Api.V241.Examples.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using System.Diagnostics;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Unsupported;
using OblaLio.Api.V241.Examples.UI_Extensions;
using System.Collections.Generic;
using OblaLio.Api.V241.Display;

namespace OblaLio.Api.V241.Examples
{
    public class Drawing_v25r1 : AddIn, IExtensibility, ICommandExtensibility, IRibbonExtensibility
    {
        #region IExtensibility Members

        /// <summary>
        /// This method is called to connect your AddIn to OblaLio.
        /// </summary>
        /// <returns>True if the AddIn has successfully connected;
        /// false if the AddIn is not compatible or requests to be unloaded.</returns>
        /// <remarks>Your AddIn will be unloaded if this method returns false.
        /// If you are testing your AddIn from the Visual Studio project, set the
        /// debug properties for your project appropriately to allow you to run
        /// the OblaLio application you are testing against with OblaLio.exe /ExtensibilityBootstrap.
        /// </remarks>
        public bool Connect()
        {
            Unsupported.JournalMethods.RecordAutoLoadAddIn("Drawing_v25r1.RibbonTab", Resources.AddInManifestInfo);
            return true;
        }

        /// <summary>
        /// This method is called before your AddIn is unloaded. You can use this
        /// method to do any final cleanup.
        /// </summary>
        /// <remarks>
        /// You are required to properly unload your AddIn or OblaLio will not be
        /// able to unload it.
        /// </remarks>
        public void Disconnect()
        {
        }

        /// <summary>
        /// This method will be called after your AddIn is loaded when the OblaLio application
        /// is initialized and ready to run.
        /// This is a good place to do any code that might be fairly time consuming
        /// so you do not slow down the OblaLio load time.
        /// </summary>
        /// <remarks>
        /// This method may be called after the OblaLio application is initialized
        /// and ready to use if your add-in is loaded from the add-ins administration page.
        /// </remarks>
        public void Initialize()
        {
            foreach (CommandCapsule capsule in capsules) capsule.Initialize();
            Application.AddOptionsPage(new Drawing_v25r1OptionsPage());

            // Example of adding a selection handler. Check the OblaLio API Reference Guide for more details.
            Application.AddSelectionHandler<ICylindricalBend>(new BendSelectionHandler());
            Application.AddSelectionHandler<ISheetMetalForm>(new FormSelectionHandler());
        }
        private class BendSelectionHandler : SelectionHandler<ICylindricalBend>
        {
            #region SelectionHandler<ICylindricalBend> Members

            public override ICollection<SelectionResult> CreateSelectionResults(ICylindricalBend selectedObject)
            {
                List<IDocObject> bends = new List<IDocObject>();
                foreach (ICylindricalBend current in selectedObject.Parent.GetChildren<ICylindricalBend>())
                {
                    if (Accuracy.CompareLengths(current.InnerRadius, selectedObject.InnerRadius) <= 0)
                        bends.Add(current);
                }
                if (!bends.Any())
                    return new SelectionResult[0];
                string formattedValue = Window.ActiveWindow.Units.Length.Format(selectedObject.InnerRadius);
                SelectionResult result = SelectionResult.Create($"Bends smaller than or equal to {formattedValue}", bends);

                return new[] { result };
            }

            #endregion
        }
        private class FormSelectionHandler : SelectionHandler<ISheetMetalForm>
        {
            #region SelectionHandler<ISheetMetalForm> Members

            public override ICollection<SelectionResult> CreateSelectionResults(ISheetMetalForm selectedObject)
            {
                List<IDocObject> forms = new List<IDocObject>();
                foreach (ISheetMetalForm current in selectedObject.Parent.GetChildren<ISheetMetalForm>())
                {
                    if (current.GetType() == selectedObject.GetType())
                        forms.Add(current);
                }
                SelectionResult result = SelectionResult.Create("All forms of same type", forms);
                return new[] { result };
            }

            #endregion
        }

        private static void Application_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }
        #endregion

        #region ICommandExtensibility Members

        /// <summary>
        /// This method will be called when OblaLio requests the XML text from a ribbon UI file.
        /// It is called after the Initialize method.
        /// </summary>
        /// <returns>The XML contents of your *.RibbonUI file.</returns>
        public string GetCustomUI()
        {
            return Resources.Ribbon;
        }

        // Declaring the array of capsules in this way is a
        // requirement for the automated localization tool
        // provided with the OblaLio Visual Studio project templates
        readonly CommandCapsule[] capsules = new[] {
        new CommandCapsule("Drawing_v25r1.RibbonTab", Resources.RibbonTabText),
        new CommandCapsule("Drawing_v25r1.DrawingTab", Resources.DrawingTabText),
        new CommandCapsule("Drawing_v25r1.DiversTab", Resources.DiversTabText),
        new CommandCapsule("Drawing_v25r1.radioButton1", Resources.radioButton1Text),
        new CommandCapsule("Drawing_v25r1.radioButton2", Resources.radioButton2Text),
        new CommandCapsule("Drawing_v25r1.groupBox1", Resources.groupBox1Text),
        new CommandCapsule("Drawing_v25r1.groupBox2", Resources.groupBox2Text), 
        new CommandCapsule("Drawing_v25r1.CloseTab", Resources.CloseTabText),
        new CommandCapsule("Drawing_v25r1.InfoTab", Resources.InfoTabText),
        new CommandCapsule("Drawing_v25r1.SheetMetalTab", Resources.SheetMetalTab),
        new CommandCapsule("Drawing_v25r1.Dimensions", Resources.DimensionsText),
        new CommandCapsule("Drawing_v25r1.RenamePrefixe", Resources.RenamePrefixeText),
        new CommandCapsule("Drawing_v25r1.RenameSuffixe", Resources.RenameSuffixeText),
        new CommandCapsule("Drawing_v25r1.RenameOld", Resources.RenameOldText),
        new CommandCapsule("Drawing_v25r1.RenameNew", Resources.RenameNewText),
        new CommandCapsule("Drawing_v25r1.Distance", Resources.DistanceText),
        new CommandCapsule("Drawing_v25r1.Color", Resources.Color),
        new RenameDrawingSheetCapsule(),
        new CreateDrawingSheetMetalCapsule(),
        new CreateDrawingTestCapsule(),
        new CreateDrawingComponentCapsule(),
        new CreateDrawingPartCapsule(),
        new CreateDrawingComponentNewCapsule(),
        new CreateDrawingLocationCapsule(),
        new CreateDrawingSheetCapsule(),
        new CreateDrawingTranslateCapsule(),
        new CreateDrawingSheetMetalSelectionCapsule(),
        new SaveAsDXFCapsule(),
        new CloseAllCapsule(),
        new activationCapsule(),
        new SupportFreshCapsule(),
        new CreateDimensionCapsule(),
        new CloseDrawingCapsule(),
        new CloseOtherCapsule(),
        new CreateCustomComponentPropertiesCapsule(),
        new CreateDrawingAddViewCapsule(),
        new CreateDrawingSheetMetalSelectionAddCapsule(),
        new DrawingNotesCapsule(),
        new DimensionsTestCapsule(),
        new GoToFirstWindowCapsule(), 
        new TestDimensionCapsule(),
        new CreateDrawingSheetMetalSameScaleCapsule(),
        new TestExistingDrawingCapsule(),
        new CreateDrawingSheetMetalSameScaleOnlyWithoutExistingCapsule(),
        new AddDrawingPropertyCapsule(),
        new CheckExternalCapsule(),
        new ExportCapsule(),
        new export_pdfCapsule(),
        new export_dxfCapsule(),
        new export_dwgCapsule() };
        #endregion
    }

    /// <summary>
    /// This demonstrates adding a custom file open handler. This will take over
    /// for the .ban (banana) file format when the user opens a .ban file. You
    /// can convert the banana to valuable geometry data you can import into
    /// the OblaLio application.
    /// </summary>
    class ExportFileOpenHandler : FileOpenHandler
    {
        public ExportFileOpenHandler()
            : base("Banana Files", "ban", "banana")
        {
        }

        public override void OpenFile(string path, Window targetWindow)
        {
            // Here is where you might do the work to convert the banana into
            // something you can use inside the OblaLio document.

        }
    }
    /// <summary>
    /// This demonstrates adding a custom file save handler. This will take over
    /// for the .ban (banana) file format when the user saves a .ban file. You
    /// can convert the OblaLio document to a banana file if you like.
    /// </summary>
    class ExportFileSaveHandler : FileSaveHandler
    {
        public ExportFileSaveHandler()
            : base("Banana Files", "ban")
        {
        }

        public override void SaveFile(string path)
        {
            // Here is where you might do the work to save a banana file from
            // the current OblaLio document
        }
    }
    class Drawing_v25r1OptionsPage : OptionsPage
    {
        Command command;
        public override Command Command
        {
            get
            {
                if (command == null)
                {
                    command = Command.Create("Drawing_v25r1. ToolsOptionsPage");
                    command.Text = Resources.ToolsOptionsText;
                    command.Hint = Resources.ToolsOptionsHint;
                    command.HintImage = Resources.CreateDrawing;
                    Api.KeepAlive(command, true);
                }
                return command;
            }
        }

        public override System.Windows.Forms.Control CreateControl()
        {
            return new ToolsOptionsPageControl();
        }

        public override void OnLoad(System.Windows.Forms.Control pageControl)
        {
            ToolsOptionsPageControl control = (ToolsOptionsPageControl)pageControl;
            control.LoadOptions();
        }

        public override void OnSave(System.Windows.Forms.Control pageControl)
        {
            ToolsOptionsPageControl control = (ToolsOptionsPageControl)pageControl;
            control.SaveOptions();
        }
    }
    // Declaring the class in the same source code that is passed
    // to the host assembly is a requirement for AddinDiscovery

    #region AddinDiscovery

    internal class AreaProperty : ReadOnlyPropertyDisplay
    {
        public AreaProperty()
            : base("Geometry", "Area")
        {
        }

        public override string GetValue(IDocObject obj)
        {
            Debug.Assert(obj != null);
            IDesignCurve designCurve = obj as IDesignCurve;
            if (designCurve != null)
            {
                Circle circle = designCurve.Shape.GetGeometry<Circle>();
                if (circle != null)
                {
                    double area = Math.PI * circle.Radius * circle.Radius;
                    return Window.ActiveWindow.Units.Area.Format(area);
                }
            }
            return null;
        }
    }

    internal class DiameterProperty : SimplePropertyDisplay
    {
        public DiameterProperty()
            : base("Geometry", "Diameter")
        {
        }

        public override string GetValue(IDocObject obj)
        {
            Debug.Assert(obj != null);
            IDesignCurve designCurve = obj as IDesignCurve;
            if (designCurve != null)
            {
                Circle circle = designCurve.Shape.GetGeometry<Circle>();
                if (circle != null)
                {
                    double distance = 2 * circle.Radius;
                    return Window.ActiveWindow.Units.Length.Format(distance);
                }
            }
            return null;
        }

        public override bool SetValue(IDocObject obj, string value)
        {
            Debug.Assert(obj != null);
            Debug.Assert(!string.IsNullOrEmpty(value));
            double distance;
            if (!Window.ActiveWindow.Units.Length.TryParse(value, out distance))
                return false;
            if (!Accuracy.LengthIsPositive(distance))
                return false;
            IDesignCurve designCurve = (IDesignCurve)obj;
            Circle circle = (Circle)designCurve.Shape.Geometry;
            double radius = distance / 2;
            designCurve.Shape = CurveSegment.Create(Circle.Create(circle.Frame, radius));
            return true;
        }
    }
    internal class export_dwgCapsule : CommandCapsule
    {
        public const string CommandName = "Export_v24r2.export_dwg";

        public export_dwgCapsule()
            : base(CommandName, "ExportDWG")
        {
        }

        #region Initialize

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }
        #endregion

        #region Update

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            command.IsEnabled = false;
            // Cryptlex

            try
            {
                // Set the Version Guid and Public Key.
                // Info on retreiving product data: https://cryptlex.com/knowledge-base/electron/product-data/
                // Info on retreiving public key: https://cryptlex.com/knowledge-base/electron/public-key/
                Cryptlex.LexActivator.SetProductData("YOUR_PRODUCT_DATA");

                // Sets the unique identification for your product available in LexActiv  ator.
                Cryptlex.LexActivator.SetProductId("YOUR_PRODUCT_ID", Cryptlex.LexActivator.PermissionFlags.LA_USER);

                int isLicenseGenuine = Cryptlex.LexActivator.IsLicenseGenuine();

                int isTrialGenuine = Cryptlex.LexActivator.IsTrialGenuine();

                if (isLicenseGenuine == 0 || isTrialGenuine == 0)
                {
                    // Enable the app/features.
                    command.IsEnabled = true;
                }
                else
                {
                    command.IsEnabled = false;
                }

            }

            catch (Cryptlex.LexActivatorException e)
            {
                var errormsg = "Error code: " + e.Code + " Error message: " + e.Message;
                System.Windows.Forms.MessageBox.Show((errormsg));
            }

            //fin cryptlex
        }

        #endregion
        #region Execute

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window aw = Window.ActiveWindow;
            if (aw == null)
            {
                return;
            }
            aw.InteractionMode = InteractionMode.Solid;
            Document d = aw.Document;
            Part p = d.MainPart;
            //Get the document path  
            var docPath = Window.ActiveWindow.Document.Path;
            if (Properties.Settings.Default.radioButtonFilePath.Equals(true))
            {
                if (docPath == "")
                {
                    MessageBox.Show(Properties.Resources.MessageSaveText);
                    return;
                }

            }
            string dxf = "";
            if (Properties.Settings.Default.radioButtonFilePath.Equals(true))
            {
                dxf = System.IO.Path.GetDirectoryName(docPath);
            }
            if (Properties.Settings.Default.radioButtonChooseFolder.Equals(true))
            {
                dxf = Properties.Settings.Default.TextBoxPathFolder;
            }
            if (Properties.Settings.Default.checkBoxSubFolder.Equals(true))
            {
                dxf += "\\DXF";
                if (!System.IO.Directory.Exists(dxf))
                {
                    System.IO.Directory.CreateDirectory(dxf);
                }
            }
            Part m = d.MainPart;
            List<Document> doc = new List<Document>();
            List<DrawingSheet> wrong = new List<DrawingSheet>();
            List<Document> docReferenced = new List<Document>();
            List<DrawingSheet> sheetsToExport = new List<DrawingSheet>();
            int compteurFichier = 0;
            ICollection<IDocObject> selection = aw.ActiveContext.Selection;
            List<IComponent> descendants = new List<IComponent>();
            ICollection<DrawingSheet> drawingsheets = d.DrawingSheets;
            if (selection.Count == 0)
            {
                descendants.AddRange(m.GetDescendants<IComponent>());
                foreach (var item in drawingsheets)
                {
                    sheetsToExport.Add(item);
                }

            }
            if (selection.Count > 0)
            {
                foreach (IDocObject item in selection)
                {
                    // if it is a componen,t 
                    if (item.GetType().Name == "Component")
                    {
                        // this is a component not part
                        IComponent component = item as IComponent;
                        m = component.Content.Master;
                        descendants.AddRange(m.GetDescendants<IComponent>());

                        Document t = component.Master.Template.Document;
                        if (t != d)
                        {
                            if (!docReferenced.Contains(t))
                            {
                                docReferenced.Add(t);
                            }
                        }
                        else
                        {
                        }
                    }
                    // if it is a componentGeneral (assembly)
                    if (item.GetType().Name == "ComponentGeneral")
                    {
                        IComponent component = item as IComponent;

                        m = component.Content.Master;
                        descendants.AddRange(m.GetDescendants<IComponent>());
                    }
                }
            }
            foreach (var item in descendants)
            {
                Document mm = item.Content.Master.Document;

                DocObject template1 = item.Content.Instance.Template;
                Document t = template1.Document;
                if (t != d)
                {
                    if (!docReferenced.Contains(mm))
                    {
                        docReferenced.Add(mm);
                    }
                }
            }

            foreach (var item in docReferenced)
            {
                foreach (var item2 in item.DrawingSheets)
                {
                    sheetsToExport.Add(item2);
                }
            }
            int drawingcount = sheetsToExport.Count;
            var limit = double.Parse(Properties.Settings.Default.textBoxWarningNumberSheet);
            if (drawingcount >= limit)
            {
                DialogResult result1WP = MessageBox.Show(Properties.Resources.messageWarningNumberSheet, Properties.Resources.messageAvertissementNbDrawing + drawingcount.ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result1WP is DialogResult.Cancel)
                {
                    return;
                }
            }
            List<string> sheetAlreadyExisting = new List<string>();
            int emptySheets = 0;
            foreach (var ds in sheetsToExport)
            {
                if (ds.Views.Count == 0)
                {
                    emptySheets++;
                    continue;
                }
                else if (sheetAlreadyExisting.Contains(ds.Name).Equals(false))
                {
                    sheetAlreadyExisting.Add(ds.Name);
                }
            }
            if (sheetsToExport.Count - emptySheets > sheetAlreadyExisting.Count)
            {
                DialogResult result = MessageBox.Show(Properties.Resources.messageSameFileName, Properties.Resources.messageAvertissement, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // return number of file .dxf on folder
                    int numDXFFiles = System.IO.Directory.GetFiles(dxf, "*.dxf", System.IO.SearchOption.TopDirectoryOnly).Length;
                    // if there are already some .dxf files, then, exit the method
                    if (numDXFFiles > 0)
                    {

                        MessageBox.Show(Properties.Resources.messageFileAlreadyExisting);
                        return;

                    }
                    foreach (var drawingShett in sheetsToExport)
                    {
                        int i2 = 0;
                        // Get a view of a specific drawing sheet. Check
                        // that there actually is a view (not sure that this
                        // is absolutely necessary).
                        if (drawingShett.Views.Count == 0)
                        {
                            continue;
                        }
                        // if there are some syntax error into the name
                        if (drawingShett.Name.Contains("?") | drawingShett.Name.Contains("\"") | drawingShett.Name.Contains("/") | drawingShett.Name.Contains("|") | drawingShett.Name.Contains(":") | drawingShett.Name.Contains("*") | drawingShett.Name.Contains("<") | drawingShett.Name.Contains(">") | drawingShett.Name.Contains("\\"))
                        {
                            wrong.Add(drawingShett);
                        }
                        else
                        {
                            // Attempt to make this window active by default.
                            // This will work if the drawing sheet is visible
                            // or already opened.
                            Window.Create(drawingShett);
                            string fileName = null;

                            // create the complete name of the file (path+name of file)
                            string fileName2 = dxf + "/" + drawingShett.Name + ".dxf";
                            // check if a file doesn't already exist
                            while (System.IO.File.Exists(fileName2))
                            {
                                i2 = i2 + 1;
                                fileName2 = dxf + "/" + drawingShett.Name + "_" + i2.ToString() + ".dxf";
                            }
                            // create the DXF
                            Window.ActiveWindow.Export(WindowExportFormat.DXF, fileName2);

                            // Close the active window
                            Window.ActiveWindow.Close();

                            // add 1 inside or existing file counter
                            compteurFichier++;
                        }
                    }
                    int numDXFFiles2 = System.IO.Directory.GetFiles(dxf, "*.dxf", System.IO.SearchOption.TopDirectoryOnly).Length;
                    // Little message end to resume the different rules executed
                    var complete = new System.Text.StringBuilder();
                    complete.AppendFormat("{0}\n", Properties.Resources.messageNbDrawing + sheetsToExport.Count.ToString());
                    complete.AppendFormat("{0}\n", Properties.Resources.messageNbExportedFile + compteurFichier.ToString());
                    complete.AppendFormat("{0}\n", Properties.Resources.messageNbFolderFile + numDXFFiles2.ToString());
                    complete.AppendFormat("{0}\n", Properties.Resources.messageNbDrawingSyntaxIssue + wrong.Count.ToString());
                    foreach (var va in wrong)
                    { complete.AppendFormat("{0}\n", va.Name); }
                    MessageBox.Show(Application.MainWindow, complete.ToString(), Properties.Resources.messageExportComplete);

                }
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            if (sheetsToExport.Count - emptySheets == sheetAlreadyExisting.Count)
            {
                foreach (var drawingShett in sheetsToExport)
                {
                    int i2 = 0;
                    // Get a view of a specific drawing sheet. Check
                    // that there actually is a view (not sure that this
                    // is absolutely necessary).
                    if (drawingShett.Views.Count == 0)
                    {
                        continue;
                    }
                    // if there are some syntax error into the name
                    if (drawingShett.Name.Contains("?") | drawingShett.Name.Contains("\"") | drawingShett.Name.Contains("/") | drawingShett.Name.Contains("|") | drawingShett.Name.Contains(":") | drawingShett.Name.Contains("*") | drawingShett.Name.Contains("<") | drawingShett.Name.Contains(">") | drawingShett.Name.Contains("\\"))
                    {
                        wrong.Add(drawingShett);
                    }
                    else
                    {
                        // Attempt to make this window active by default.
                        // This will work if the drawing sheet is visible
                        // or already opened.
                        Window.Create(drawingShett);
                        string fileName = null;

                        // create the complete name of the file (path+name of file)
                        string fileName2 = dxf + "/" + drawingShett.Name + ".dxf";

                        // create the DXF
                        Window.ActiveWindow.Export(WindowExportFormat.DXF, fileName2);

                        // Close the active window
                        Window.ActiveWindow.Close();

                        // add 1 inside or existing file counter
                        compteurFichier++;
                    }
                }
                int numDXFFiles2 = System.IO.Directory.GetFiles(dxf, "*.dxf", System.IO.SearchOption.TopDirectoryOnly).Length;
                // Little message end to resume the different rules executed
                var complete = new System.Text.StringBuilder();
                complete.AppendFormat("{0}\n", Properties.Resources.messageNbDrawing + sheetsToExport.Count.ToString());
                complete.AppendFormat("{0}\n", Properties.Resources.messageNbExportedFile + compteurFichier.ToString());
                complete.AppendFormat("{0}\n", Properties.Resources.messageNbFolderFile + numDXFFiles2.ToString());
                complete.AppendFormat("{0}\n", Properties.Resources.messageNbDrawingSyntaxIssue + wrong.Count.ToString());
                foreach (var va in wrong)
                { complete.AppendFormat("{0}\n", va.Name); }
                MessageBox.Show(Application.MainWindow, complete.ToString(), Properties.Resources.messageExportComplete);
                return;
            }
        }
        #endregion
        #region Helpers
        private static string DocType
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null)
                    return window.Scene.GetType().Name;
                else return null;
            }
        }

        #endregion
    }
    #endregion
}
