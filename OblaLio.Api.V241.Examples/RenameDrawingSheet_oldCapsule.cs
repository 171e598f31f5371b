/*
 * Renames drawing sheets after the part shown in each sheet's first view, using either its display
 * name or its name depending on checkBoxDispalyName. It first goes through the active document's
 * sheets, then through the sheets in the master document of every descendant component of the main
 * part. A name containing ?, ", / or | is not applied. Such parts are collected and listed by name
 * in a message box at the end. Sheets without views are left as they are.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using System.Collections;
using Cryptlex;
using Application = OblaLio.Api.V241.Application;
using Color = System.Drawing.Color;
using LineStyle = OblaLio.Api.V241.LineStyle;
using Process = System.Diagnostics.Process;
using Rectangle = System.Drawing.Rectangle;

namespace OblaLio.Api.V241.Examples
{
    class RenameDrawingSheet_oldCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.RenameDrawingSheet_old";

        public RenameDrawingSheet_oldCapsule()
            : base(CommandName, Resources.RenameDrawingSheetText, Resources.CreateNotes,
                Resources.RenameDrawingSheetHint)
        {
        }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int genuineLic = LexActivator.IsLicenseGenuine();
                int genuineTrial = LexActivator.IsTrialGenuine();
                if (genuineLic == LexStatusCodes.LA_OK | genuineTrial == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = (window != null);
                }

                if (genuineLic == LexStatusCodes.LA_EXPIRED)
                {
                    command.IsEnabled = false;
                }

            }
            catch (LexActivatorException e)
            {
            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document document = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            Part mainPart = document.MainPart;

            var existingSheets = document.DrawingSheets;
            List<Part> wrongNameParts = new List<Part>();
            ICollection<IComponent> compos;
            
            foreach (DrawingSheet existingSheet in existingSheets)
            {

                var existingViews = existingSheet.Views;
                // A sheet with no views gives no part to take a name from, so it keeps its current
                // name.
                if (existingViews.Count == 0)
                {
                    continue;
                }
                // The name comes only from the master part of the first view, whatever the other
                // views show.
                var rPart = existingViews.ToArray()[0].Content.Master;
                // As for the components' documents below, a name containing ? " / or | is not
                // applied and is collected for the report.
                if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxDispalyName.Equals(true))
                {
                    if (rPart.DisplayName.Contains("?") | rPart.DisplayName.Contains("\"") | rPart.DisplayName.Contains("/") | rPart.DisplayName.Contains("|"))
                    {
                        wrongNameParts.Add(rPart);
                        continue;
                    }
                    existingSheet.Name = rPart.DisplayName;
                }
                // Equals(true) and Equals(false) on the same bool are exclusive, so exactly one
                // naming rule runs for each sheet.
                if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxDispalyName.Equals(false))
                {
                    if (rPart.Name.Contains("?") | rPart.Name.Contains("\"") | rPart.Name.Contains("/") | rPart.Name.Contains("|"))
                    {
                        wrongNameParts.Add(rPart);
                        continue;
                    }
                    existingSheet.Name = rPart.Name;
                }

            }
            // A document shared by several components is visited once for each of them, so its
            // sheets are renamed again and a bad name can be collected more than once.
            compos = mainPart.GetDescendants<IComponent>();
            foreach (IComponent compo in compos)
            {
                Document doc_compo = compo.Content.Master.Document;
                existingSheets = doc_compo.DrawingSheets;
                foreach (DrawingSheet existingSheet in existingSheets)
                {
                    var existingViews = existingSheet.Views;
                    if (existingViews.Count > 0)
                    {
                        var rPart = existingViews.ToArray()[0].Content.Master;
                        if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxDispalyName.Equals(true))
                        {
                            if (rPart.DisplayName.Contains("?") | rPart.DisplayName.Contains("\"") | rPart.DisplayName.Contains("/") | rPart.DisplayName.Contains("|"))
                            {
                                // Only this second pass shows each rejected display name at once,
                                // before the summary.
                                MessageBox.Show(rPart.DisplayName);
                                wrongNameParts.Add(rPart);
                                // The continue moves on to the next sheet of the same component
                                // document.
                                continue;
                            }
                            existingSheet.Name = rPart.DisplayName;

                        }
                        if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxDispalyName.Equals(false))
                        {

                            if (rPart.Name.Contains("?") | rPart.Name.Contains("\"") | rPart.Name.Contains("/") | rPart.Name.Contains("|"))
                            {
                                wrongNameParts.Add(rPart);
                                continue;
                            }
                            existingSheet.Name = rPart.Name;
                        }
                    }
                }

            }
            // The report appears only when at least one part was rejected in either pass.
            if (wrongNameParts.Count != 0) 
            {

                StringBuilder sb = new StringBuilder();
                MessageBox.Show("test");

                foreach (var wrongPart in wrongNameParts)
                {
                    // The report lists each part's Name, one per line, even when it was the
                    // DisplayName that failed the test.
                    sb.AppendFormat("{0}\n", wrongPart.Name);
                }
 
                // The report box is owned by the application's main window and carries its own
                // title.
                MessageBox.Show(Application.MainWindow, sb.ToString(), "Caractères spéciaux");
            }

        }
    }
}
