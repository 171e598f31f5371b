/*
 * Adds a command that puts one fixed custom property on the master content of every component in
 * the active document's main part. OnUpdate enables it only when a LexActivator check passes and a
 * window is active. OnExecute calls CreateProperties. CreateProperties collects the component
 * descendants of the main part and creates the same name and value pair for each one's master.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using Line = OblaLio.Api.V241.Geometry.Line;
using Point = OblaLio.Api.V241.Geometry.Point;
using System.Xml.XPath;
using System.Windows.Forms;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class CreateCustomComponentPropertiesCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.CreateCustomComponentProperties";
        public CreateCustomComponentPropertiesCapsule():
           base(CommandName,
                Resources.CreateCustomComponentPropertiesText,
                Resources.CreateNotes,
                Resources.CreateCustomComponentPropertiesHint)
           
        { }

        protected override void OnInitialize(Command command)
        {
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            Window wind = Window.ActiveWindow;

            command.IsEnabled = false;

            try
            {
                // Passes different product data from the one used by the close commands.
                LexActivator.SetProductData(
                    "PRODUCT_DATA_PLACEHOLDER_A");
                LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER",
                LexActivator.PermissionFlags.LA_USER);
                int isLicenseGenuine = LexActivator.IsLicenseGenuine();
                int isTrialGenuine = LexActivator.IsTrialGenuine();
                if (isLicenseGenuine == 0 | isTrialGenuine == 0)
                {
                    // Even when a check passes, the command stays disabled while no window is
                    // active.
                    command.IsEnabled = wind != null;
                }
            }
            catch (Cryptlex.LexActivatorException e)
            {

                string message = "Error code: " + e.Code.ToString() + " Error message: " + e.Message;
                System.Windows.Forms.MessageBox.Show(message);
            }

        }

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            CreateProperties();
        }

        static void CreateProperties()
        {

            Window wind = Window.ActiveWindow;
            // Returns without changes when no window is active; the next lines read
            // Window.ActiveWindow again rather than reusing wind.
            if (wind == null) return;
            Part mainPart = Window.ActiveWindow.Document.MainPart;
            Document wdoc = Window.ActiveWindow.Document;


            // If the main part has no component descendants, the loop does nothing and no property
            // is created.
            ICollection<IComponent> compList = mainPart.GetDescendants<IComponent>();
            foreach (IComponent comp in compList)
            {
                // The property is created on comp.Content.Master, not on comp itself.
                CustomPartProperty.Create(comp.Content.Master, "Client", "GALVARIO");

            }

        }

        /// <summary>
        /// Gives the faces selected in the active window's context, or an empty array when no
        /// window is active, so the no-window case never yields null.
        /// </summary>
        static ICollection<IDesignFace> SelectedFaces
        {
            get
            {
                Window wind = Window.ActiveWindow;
                if (wind != null)
                    return wind.ActiveContext.GetSelection<IDesignFace>();
                return new IDesignFace[0];
            }
        }

    }
}
