/*
 * Lists, through message boxes, the notes and view contents of the drawing sheet shown in the
 * active window, deleting each note after reporting it. OnUpdate enables the command only when a
 * genuine license or trial is found and a face or component is selected. An expired license always
 * disables it. OnExecute stops when the active window is not showing a drawing sheet. Otherwise it
 * shows the note count, then for each note its type and its DatumFeature child count before
 * deleting it. Finally, for each drawing view, it shows the datum-plane count of the view's
 * content and the annotation-parent collection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Examples.Properties;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class DrawingNotesCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.DrawingNotes";

        public DrawingNotesCapsule()
            : base(
                CommandName,
                "Notes",
                null,
                Resources.CreateDrawingLocationHint)
        { }

        protected override void OnInitialize(Command command)
        {
            // Disabled at start; OnUpdate alone enables it.
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            // Starts disabled, so any exception or failed check leaves it off.
            command.IsEnabled = false;
            try
            {
                // Product data and ID are set before the status queries that read them.
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                int getstatuscode_license = LexActivator.IsLicenseGenuine();
                int getstatuscode_trial = LexActivator.IsTrialGenuine();

                // A genuine license or trial enables the command, but only with at least one face
                // or component selected.
                if ((getstatuscode_license == LexStatusCodes.LA_OK) | (getstatuscode_trial == LexStatusCodes.LA_OK))
                {
                    command.IsEnabled = (SelectedFace.Count >= 1) | (SelectedComponent.Count >= 1);
                }

                // An expired license disables the command even when the trial is genuine.
                if (getstatuscode_license == LexStatusCodes.LA_EXPIRED)
                {
                      command.IsEnabled = false;
                }


            }
            catch (LexActivatorException ex)
            { }

        }


        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            // Switches the window to solid interaction mode before the sheet check.
            window.InteractionMode = InteractionMode.Solid;

            // The cast gives null when the active window does not show a drawing sheet, e.g. a 3D
            // window with a face selected; there are then no sheet notes to report.
            DrawingSheet drafting = window.Scene as DrawingSheet;
            if (drafting == null)
            {
                return;
            }
            // Only notes that are direct children of the sheet are collected, and the first
            // message box shows their count.
            ICollection<INote> notes = drafting.GetChildren<INote>();
            System.Windows.Forms.MessageBox.Show("nb note : " + notes.Count.ToString());
            // For each note, its type and DatumFeature child count are shown before it is deleted.
            // The "DatumFeature" and "dim" messages both show that same count.
            foreach (INote note in notes)
            {
                System.Windows.Forms.MessageBox.Show(note.GetType().ToString());
                ICollection<DatumFeature> datumFeatures = note.GetChildren<DatumFeature>();
                System.Windows.Forms.MessageBox.Show("DatumFeature :" + datumFeatures.Count.ToString());
                System.Windows.Forms.MessageBox.Show("dim :"+ datumFeatures.Count.ToString());
                note.Delete();
            }
            // Views are still read after the notes are deleted. The annotation-parent message
            // shows the collection object's ToString text.
            ICollection<DrawingView> views = drafting.Views;
            foreach (DrawingView view in views){
                ICollection<IDatumPlane> viewDPlane = view.Content.DatumPlanes;
                System.Windows.Forms.MessageBox.Show("mes datumsplanes drawing : "+ viewDPlane.Count.ToString());
                ICollection<IAnnotationParent> annotationParents = view.GetChildren<IAnnotationParent>();
                System.Windows.Forms.MessageBox.Show("annotation parent :"+ annotationParents.ToString());
            }

        }

        /// <summary>
        /// Asks whether the object is visible in the window's scene, used as the appearance
        /// context.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext pWindowAppearance = window.Scene as IAppearanceContext;
            return obj.IsVisible(pWindowAppearance);
        }

        /// <summary>
        /// Returns an empty array without an active window, otherwise the selected design faces,
        /// for OnUpdate.
        /// </summary>
        static ICollection<IDesignFace> SelectedFace
        {
            get
            {
                Window window = Window.ActiveWindow;
                return window == null ? new IDesignFace[0] : window.ActiveContext.GetSelection<IDesignFace>();
            }
        }

        /// <summary>
        /// Same pattern as SelectedFace, for selected components.
        /// </summary>
        static ICollection<IComponent> SelectedComponent
        {
            get
            {
                Window window = Window.ActiveWindow;
                return window == null ? new IComponent[0] : window.ActiveContext.GetSelection<IComponent>();
            }
        }
    }
}
