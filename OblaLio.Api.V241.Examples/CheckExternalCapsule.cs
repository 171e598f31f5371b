/*
 * Adds a command that, once the Cryptlex licence checks pass, scans components of the active
 * document and reports naming problems and the documents their templates belong to. OnUpdate
 * re-runs the licence checks and enables the command only while a window is open. OnExecute
 * gathers components either from the whole main part or from the current selection, then walks
 * them once to fill two lists. One list holds one component per master whose name contains ?, ", /
 * or |. The other holds each distinct template document, and both are shown in message boxes.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Modeler;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Extensibility;
using System.IO;
using System.Collections.Generic;
using Cryptlex;


namespace OblaLio.Api.V241.Examples
{
    class CheckExternalCapsule : CommandCapsule
    {

        public const string CommandName = "Drawing_v25r1.CheckExternal";

        public CheckExternalCapsule()
            : base(CommandName, "CheckExternal", Properties.Resources.CreateNotes, Properties.Resources.RenameDrawingSheetHint)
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
            // leaves the command unavailable.
            command.IsEnabled = false;

            try
            {
                LexActivator.SetProductData("<PRODUCT_DATA>");
                LexActivator.SetProductId("<PRODUCT_ID>", LexActivator.PermissionFlags.LA_USER);


                int result = LexActivator.IsLicenseGenuine();

                int res = LexActivator.IsTrialGenuine();

                // Either check returning 0 enables the command, but only while a window is open;
                // both calls run before this test, so a genuine trial alone is enough.
                if (result == 0 | res == 0)
                {
                    command.IsEnabled = (window != null);
                }
                // Tested after the enable step so it overrides it: a licence reporting LA_EXPIRED
                // disables the command even when the trial check returned 0.
                if (result == LexStatusCodes.LA_EXPIRED)
                {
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

            List<IComponent> wrongrNamecomponents = new List<IComponent>();
            int count = 0;
            List<Document> docExternalFind = new List<Document>();

            var selection = window.ActiveContext.Selection;

            List<IComponent> occurences = new List<IComponent>();
            // With nothing selected, every component that GetDescendants returns for the main part
            // is checked.
            if (selection.Count == 0)
            {
                ICollection<IComponent> sChildren = refPart.GetDescendants<IComponent>();

                foreach (IComponent component in sChildren)
                {
                    occurences.Add(component);
                }
            }

            if (selection.Count > 0)
            {
                MessageBox.Show("sélection");
                // Only objects whose runtime type name is exactly Component or ComponentGeneral
                // are taken; the selected components themselves are checked, not their children,
                // and any other selected object is ignored.
                foreach (IDocObject obj in selection)
                {
                    if (obj.GetType().Name == "Component")
                    {
                        Component selectedComponent = obj as Component;
                        occurences.Add(selectedComponent);
                    }
                    if (obj.GetType().Name == "ComponentGeneral")
                    {
                        IComponent selectedComponent = obj as IComponent;
                        occurences.Add(selectedComponent);
                    }
                }
            }

            MessageBox.Show("nb composants : = " + occurences.Count);

            foreach (IComponent occurence in occurences)
            {
                DocObject docT = occurence.Content.Instance.Template;
                // The document owning the instance's template is the key for the document list
                // built below.
                Document targetDoc = docT.Document;
                // The name of each part is checked once, whichever document holds it; several
                // parts may live in the same template document.
                if (((occurence.Content.Master.Name.Contains("?")) | (occurence.Content.Master.Name.Contains("\"")) | (occurence.Content.Master.Name.Contains("/")) | (occurence.Content.Master.Name.Contains(@"|"))) && !wrongrNamecomponents.Exists(c => c.Content.Master == occurence.Content.Master))
                {
                    wrongrNamecomponents.Add(occurence);
                }
                // Each template document is listed once.
                if (docExternalFind.Contains(targetDoc))
                {
                    continue;
                }
                else {
                    docExternalFind.Add(targetDoc);
                    // count always equals docExternalFind.Count, since both grow together and only
                    // for a document not yet listed.
                    count++;

                }
                
            }

            MessageBox.Show("nb comp externes = " +count);

            // Each report is shown only when its list is not empty.
            if (wrongrNamecomponents.Count != 0)
            {
                //create the report for Name Issue
                StringBuilder sb = new StringBuilder();
                foreach (IComponent exp in wrongrNamecomponents)
                {
                    sb.AppendFormat("{0}\n", exp.Content.Master.Name);
                }

                //show report in a message box
                System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), "Composant avec pb syntax");
            }

            if (docExternalFind.Count != 0)
            {
                //create the report for Name Issue
                StringBuilder sb = new StringBuilder();
                foreach (Document exp in docExternalFind)
                {
                    // Paths follow the order in which documents were first met, and the open
                    // document is listed too when a component's template belongs to it.
                    sb.AppendFormat("{0}\n", exp.Path);
                }

                //show report in a message box
                System.Windows.Forms.MessageBox.Show(Application.MainWindow, sb.ToString(), "External path file");
            }

        }
    }
}
