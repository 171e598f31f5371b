/*
 * Adds a command titled "dim" that counts the datum planes directly under the main part and shows
 * the number in a message box. A license and trial check enables it. Two static properties read
 * the active window's selected faces and components, returning empty arrays when no window is
 * open.
 */
using System;
using System.Collections.Generic;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class DimensionsTestCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.DimensionsTest";

        public DimensionsTestCapsule()
            : base(
            CommandName,
            "dim", // Command Text
            null, // Icon
            Properties.Resources.CreateDrawingLocationHint) // Hint
        {
        }

        /// <summary>
        /// Starts disabled; only OnUpdate can turn it on.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
            // Disable by default
            command.IsEnabled = false;
        }

        /// <summary>
        /// Starts disabled on each call. A genuine license or trial enables it when a window is
        /// open, and an expired license disables it again. A caught LexActivatorException leaves it
        /// off.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
            Window window = Window.ActiveWindow;

            // Disable by default
            command.IsEnabled = false;

            try
            {
                // Set the product data
                LexActivator.SetProductData("YOUR_PRODUCT_DATA");

                // Set the product ID
                LexActivator.SetProductId("YOUR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);

                // Check if license is genuine
                int ldisp = LexActivator.IsLicenseGenuine();
                // Check if trial is gnuine
                int tdisp = LexActivator.IsTrialGenuine();
                if (ldisp == LexStatusCodes.LA_OK | tdisp == LexStatusCodes.LA_OK)
                {
                    // Enable the command
                    command.IsEnabled = window != null;
                }
                if (ldisp == LexStatusCodes.LA_EXPIRED)
                {
                    // Disable the command
                    command.IsEnabled = false;
                }
            }
            catch (LexActivatorException)
            {

            }
        }

        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            // Needs an active window, as its Document is read right away.
            Window window = Window.ActiveWindow;
            Document doc = window.Document;

            // Get main part
            Part mainPart = doc.MainPart;

            // Only direct children are gathered, so datum planes deeper in the part are not
            // counted.
            System.Collections.Generic.ICollection<DatumPlane> plans = mainPart.GetChildren<DatumPlane>();
            System.Windows.Forms.MessageBox.Show(Convert.ToString(plans.Count));
            foreach (DatumPlane plan in plans)
            {
                
            }
        }
        /// <summary>
        /// Asks whether obj is visible in the window's scene, passing null when the scene is not an
        /// IAppearanceContext.
        /// </summary>
        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext appearance = window.Scene as IAppearanceContext;
            return obj.IsVisible(appearance);
        }

        /// <summary>
        /// Faces selected in the active window, or an empty array when no window is open, so
        /// callers can iterate without a null check.
        /// </summary>
        private static System.Collections.Generic.ICollection<IDesignFace> SelectedFace
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null) return window.ActiveContext.GetSelection<IDesignFace>(); else return new IDesignFace[0];
            }
        }

        /// <summary>
        /// Components selected in the active window, or an empty array when no window is open.
        /// </summary>
        private static System.Collections.Generic.ICollection<IComponent> SelectedComponent
        {
            get
            {
                Window window = Window.ActiveWindow;
                if (window != null) return window.ActiveContext.GetSelection<IComponent>(); else return new IComponent[0];
            }
        }
    }
}
