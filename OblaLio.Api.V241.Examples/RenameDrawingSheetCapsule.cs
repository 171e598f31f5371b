/*
 * Adds a licence-gated command that renames drawing sheets after the part shown in their first
 * view and reports names that hold ?, ", / or |. OnUpdate runs the same Cryptlex checks and needs
 * an open window. OnExecute collects components and sheets from the whole main part or from the
 * selected components. It then adds every sheet of the master documents of components whose
 * template lives in another document, and renames each sheet that has at least one view. A user
 * setting picks the part's DisplayName or Name, and the report lists the parts whose chosen name
 * held a flagged character.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Modeler;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cryptlex;



namespace OblaLio.Api.V241.Examples
{
    class RenameDrawingSheetCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.RenameDrawingSheet";

        public RenameDrawingSheetCapsule()
            : base(CommandName, Properties.Resources.RenameDrawingSheetText, Properties.Resources.CreateNotes, Properties.Resources.RenameDrawingSheetHint)
        {
        }


        /// <summary>
        /// The command starts disabled; only OnUpdate can enable it, after the licence checks.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }
        protected override void OnUpdate(Command command)
        {
            
            Window window = Window.ActiveWindow;
            // Cleared first so that a failing check, or a LexActivatorException swallowed below,
            // leaves the command disabled.
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("<PRODUCT_DATA>");
                LexActivator.SetProductId("<PRODUCT_ID>", LexActivator.PermissionFlags.LA_USER);
               

                int result = LexActivator.IsLicenseGenuine();

                int res = LexActivator.IsTrialGenuine();

                if(result == 0 | res == 0)
                {
                    // Licence is valid
                    command.IsEnabled = ( window != null );
                }
                // Runs after the enable step, so an LA_EXPIRED licence wins even when the trial
                // check returned 0.
                if (result == LexStatusCodes.LA_EXPIRED)
                {
                    
                    // Licence has expired
                    command.IsEnabled = false;
                }


            }
            catch (LexActivatorException)
            {
            }

            
            
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window window = Window.ActiveWindow;
            Document document = window.Document;
            window.InteractionMode = InteractionMode.Solid;

            //récupère les infos sur le document principal
            Part refPart = document.MainPart;

            List<Document> linkDocs= new List<Document>();
            List<Part> wrongNameParts = new List<Part>();
            List<DrawingSheet> drawingSheets = new List<DrawingSheet>();

            var selection = window.ActiveContext.Selection;
            // Stays empty when the selection holds no component, so nothing is renamed for it.
            List<IComponent> sChildren = new List<IComponent>();

            if (selection.Count == 0)
            {
                sChildren.AddRange(refPart.GetDescendants<IComponent>());

                // The open document's own sheets are collected only in this case; with a selection
                // they are not renamed.
                ICollection<DrawingSheet> refDocDrawingsheets = document.DrawingSheets;
                foreach (DrawingSheet drawingSheet in refDocDrawingsheets)
                {
                    drawingSheets.Add(drawingSheet);
                }
            }


            if (selection.Count > 0)
            {
                foreach(IDocObject obj in selection)
                {
                    // Only Component and ComponentGeneral selections count; the descendants of
                    // each one are scanned.
                    if(obj.GetType().Name == "Component")
                    {
                        Component selectedComponent = obj as Component;
                        // refPart is overwritten with the selected component's master part, and
                        // only that part's descendants are scanned, not the selected component
                        // itself.
                        refPart = selectedComponent.Content.Master;
                        sChildren.AddRange(refPart.GetDescendants<IComponent>());
                    }
                    if (obj.GetType().Name == "ComponentGeneral")
                    {
                        IComponent selectedComponent = obj as IComponent;
                        refPart = selectedComponent.Content.Master;
                        sChildren.AddRange(refPart.GetDescendants<IComponent>());
                    }
                }
            }

            foreach (IComponent occurence in sChildren)
            {
                Document masterDoc = occurence.Content.Master.Document;
                DocObject docT = occurence.Content.Instance.Template;
                Document targetDoc = docT.Document;
                // The test uses the template's document but stores the master's document, each one
                // once, so linkDocs holds no duplicates.
                if (targetDoc != document)
                {
                    if (!linkDocs.Contains(masterDoc))
                    {
                        linkDocs.Add(masterDoc);
                    }
                }
            }

            foreach (Document docT in linkDocs)
            {
                // Every sheet of each linked document is appended, whatever part it shows; a
                // document reached through several components adds its sheets once.
                foreach (DrawingSheet sheet in docT.DrawingSheets)
                {
                    drawingSheets.Add(sheet);
                }
            }

            foreach (DrawingSheet sh in drawingSheets)
            {
                ICollection<DrawingView> views = sh.Views;
                // Sheets with no views keep their current name and are not reported.
                if(views.Count >0)
                {
                    // The first view in the Views enumeration decides the name; the sheet's other
                    // views are ignored.
                    DrawingView view1 = views.ToArray()[0];
                    Part rPart = view1.Content.Master;
                    // The two tests check opposite values of one setting, so for true or false
                    // exactly one runs; in either case the sheet is renamed even when the name
                    // holds a flagged character.
                    if (Properties.Settings.Default.checkBoxDispalyName.Equals(true))
                    {
                        if ((rPart.DisplayName.Contains("?")) | (rPart.DisplayName.Contains("\"")) | (rPart.DisplayName.Contains("/")) | (rPart.DisplayName.Contains(@"|")))
                        {
                            // A part shown first on several sheets is added once per sheet, so the
                            // report can list it more than once.
                            wrongNameParts.Add(rPart);
                        }
                        sh.Name = rPart.DisplayName;
                    }
                    if (Properties.Settings.Default.checkBoxDispalyName.Equals(false))
                    {
                        if ((rPart.Name.Contains("?")) | (rPart.Name.Contains("\"")) | (rPart.Name.Contains("/")) | (rPart.Name.Contains(@"|")))
                        {
                            wrongNameParts.Add(rPart);
                        }
                        sh.Name = rPart.Name;
                    }
                }

            }

           
            //create the report
            StringBuilder sb = new StringBuilder();
            // The first line joins the resource text and the count, e.g. two flagged parts give
            // that text followed by 2.
            sb.AppendFormat("{0}\n", Properties.Resources.messageNbDrawingSyntaxIssue + wrongNameParts.Count);

            foreach (Part exp in wrongNameParts)
            {
                // Each part is listed by Name, even when DisplayName was the name checked and
                // used.
                sb.AppendFormat("{0}\n", exp.Name);
            }

            //show report in a message box
            System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), Properties.Resources.messageRenameComplete);

        }
    }

  
}
