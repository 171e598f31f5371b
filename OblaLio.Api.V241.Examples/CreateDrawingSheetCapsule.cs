/*
 * Adds a command that makes one drawing sheet for each selected face or component, or for each
 * distinct template among the main part's components when nothing is selected. OnUpdate enables
 * the command only when a licence or trial passes the LexActivator check and a window is active.
 * For each component, OnExecute opens a window on the component's master part and runs the host's
 * NewDrawingSheet command in it. It then closes the part window. The settings flag
 * checkBoxOpenSheet decides whether each new sheet's window stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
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
    class CreateDrawingSheetCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDrawingSheet";

        public CreateDrawingSheetCapsule()
            : base(CommandName, Resources.CreateDrawingSheetText, Resources.CreateDrawing,
                Resources.CreateDrawingSheetHint)
        {
        }

        /// <summary>
        /// The command starts disabled, and only OnUpdate can enable it once the licence check
        /// passes.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;
            // Disabling before the try means that a LexActivatorException, which is caught and
            // ignored below, leaves the command disabled.
            command.IsEnabled = false;
            try
            {
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int genuineLic = LexActivator.IsLicenseGenuine();
                int genuineTrial = LexActivator.IsTrialGenuine();
                // Either a genuine licence or a genuine trial is enough, and even then the command
                // is enabled only while a window is active.
                if (genuineLic == LexStatusCodes.LA_OK | genuineTrial == LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = (window != null);
                }

                // This test runs after the OR above, so an expired licence disables the command
                // even when the trial is genuine.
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

            // This needs an active window, because window.Document would throw without one, and
            // OnUpdate keeps the command disabled in that case.
            Window window = Window.ActiveWindow;
            Document document = window.Document;
            window.InteractionMode = InteractionMode.Solid;
            Part mainPart = document.MainPart;
            ICollection<IComponent> compos = mainPart.GetDescendants<IComponent>();
            IDesignFace selected_Face = null;
            IComponent compo_ = null;
            List<Part> recordedTemplates = new List<Part>();
            var selected_objects = Window.ActiveWindow.ActiveContext.Selection;

            // With a selection, each selected face or component gets a sheet, with no check for
            // duplicates. With no selection, each distinct template among the main part's
            // descendants gets one.
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (IDocObject selected_object in selected_objects)
                {
                    compo_ = null;
                    if (selected_object.GetType().Name == "DesignFaceGeneral")
                    {
                        selected_Face = selected_object as IDesignFace;
                        compo_ = selected_Face.GetAncestor<IComponent>();
                    }
                    if (selected_object.GetType().Name == "Component" | selected_object.GetType().Name == "ComponentGeneral")
                    {
                        compo_ = selected_object as IComponent;
                    }
                    // An object of any other type leaves compo_ null and is skipped.
                    if (compo_ == null)
                    {
                        continue;
                    }
                    // The next lines rely on this new window becoming active, so that
                    // NewDrawingSheet acts on the component's master part.
                    Window.Create(compo_.Content.Master, true);
                    var windowUsed = Window.ActiveWindow;
                    Command.Execute("NewDrawingSheet");
                    // The cast throws InvalidCastException if the scene that is active after
                    // NewDrawingSheet is not a drawing sheet.
                    var activeSheet = (DrawingSheet)Window.ActiveWindow.Scene;
                    var nextwindow = Window.ActiveWindow;
                    // The part window is closed once the sheet exists, and the sheet window is
                    // closed too when checkBoxOpenSheet is false.
                    windowUsed.Close();
                    if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        nextwindow.Close();
                    }


                }
            }
            else if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)
            {
                    foreach (var compo in compos)
                {
                    // Components that share a template yield a single sheet; for example, three
                    // components built on two templates give two sheets.
                    if (recordedTemplates.Contains(compo.Master.Template))
                    {
                        continue;
                    }
                    if (!recordedTemplates.Contains(compo.Master.Template))
                    {
                        recordedTemplates.Add(compo.Master.Template);
                    }
                    Window.Create(compo.Content.Master, true);
                    var windowUsed = Window.ActiveWindow;
                    Command.Execute("NewDrawingSheet");
                    var activeSheet = (DrawingSheet)Window.ActiveWindow.Scene;
                    var nextwindow = Window.ActiveWindow;
                    windowUsed.Close();
                    if (OblaLio.Api.V241.Examples.Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                    {
                        nextwindow.Close();
                    }
                }


            }

                }
    }
}
