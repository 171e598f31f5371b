/*
 * Adds a toggle command that switches the active window to an interactive tool, together with the
 * tool itself. The command is enabled whenever a window is active and is shown checked while that
 * tool is in use. When the user clicks over a preselected face, the tool computes the face's
 * outward plane and checks that the cursor ray hits it. Inside one write task it then shows the
 * face area and the active part's name, and creates a datum plane named "test" on that part.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using Line = OblaLio.Api.V241.Geometry.Line;
using Point = OblaLio.Api.V241.Geometry.Point;

namespace OblaLio.Api.V241.Examples
{
    class CreateDimensionCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateDimension";
        public CreateDimensionCapsule() :
            base(CommandName,
                 Resources.CreateDimensionText,
                 Resources.validate,
                 Resources.CreateDimensionHint)
        { }

        protected override void OnUpdate(Command command)
        {
            Window wind = Window.ActiveWindow;
            command.IsEnabled = wind != null;
            // Tests the tool's type, so any CreateDimension instance marks the button checked, not
            // just one set by this command.
            command.IsChecked = wind != null && wind.ActiveTool is CreateDimension;
        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            Window wind = Window.ActiveWindow;

            // Each execution installs a fresh tool instance; OnUpdate enables the command only
            // while a window exists.
            wind.SetTool(new CreateDimension());
        }

    }


    class CreateDimension : Tool
    {

        IDesignEdge mycurve;
        public CreateDimension() : base(InteractionMode.Solid) { }

        /// <summary>
        /// Clears the stored edge and restores the status text and the default cursor; OnInitialize
        /// calls it once when the tool starts.
        /// </summary>
        void Reset()
        {
            mycurve = null;
            StatusText = "Click-click or drag to create a line.";
            Cursor = null;

        }

        protected override void OnInitialize()
        {
            Reset();
        }

        static Plane GetPlane(Face face)
        {
            Debug.Assert(face != null);

            // Returns null when GetGeometry yields no plane, and OnClickStart then treats the
            // click as unhandled.
            Plane plane = face.GetGeometry<Plane>();
            if (plane == null)
                return null;

            // A reversed Face indicates that its orientation is opposite of the 
            // underlying surface/curve.  Therefore we invert the Plane, because
            // we always want the normal to point to the outside of the face.
            if (face.IsReversed)
            {
                Frame frame = plane.Frame;
                // Example: a reversed face whose plane has origin (0,0,0) and DirZ (0,0,1) gives a
                // plane at the same origin with normal (0,0,-1).
                plane = Plane.Create(Frame.Create(frame.Origin, -frame.DirZ));
            }

            return plane;
        }
        protected override bool OnClickStart(System.Drawing.Point cursorPos, Line cursorRay)
        {

            // Only a preselected DesignFace starts an action; hovering over nothing, or over
            // another kind of object, returns false at once.
            DesignFace designFace = InteractionContext.Preselection as DesignFace;
            if (designFace == null)
                return false;

            Face face = designFace.Shape;

            Plane plane = GetPlane(face);
            if (plane == null)
                return false;

            Point pt;
            // If the cursor ray does not meet the face's plane, nothing is shown or created.
            if (!plane.TryIntersectLine(cursorRay, out pt))
                return false;




            // Both message boxes and the datum creation run inside one write task named "Create
            // Profile", so the model change is made within it.
            WriteBlock.ExecuteTask("Create Profile", () =>
            {

                MessageBox.Show(face.Area.ToString());

                // Targets the master of the active context's part, read from Window.ActiveWindow
                // when the task runs.
                Part part = Window.ActiveWindow.ActiveContext.ActivePart.Master;
                MessageBox.Show(part.DisplayName);
                // The outward-oriented plane, so on reversed faces too the datum normal points out
                // of the face.
                Plane plan_test = plane;
                DatumPlane.Create(part, "test", plan_test);

            });


            // Returns false on every path, including after the datum plane is created.
            return false;
        }
    }
}
