/*
 * Provides a licence-gated command that adds a "drawing" custom property with the value "no" to
 * component master parts that lack it. OnUpdate repeats the Cryptlex licence and trial checks on
 * each update and enables the command only if one of them returns LA_OK. OnExecute walks the
 * selected objects when there is a selection, and otherwise every descendant component of the main
 * part. It records each master template in a list so that a template is handled only once.
 * Ice-type masters, and masters that already carry the property, are left as they are.
 */
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using cl = Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class AddDrawingPropertyCapsule : CommandCapsule
    {
        /// <summary>
        /// Command identifier passed to the base constructor together with the resource text, image
        /// and hint.
        /// </summary>
        public const string CommandName = "Drawing_v25r1.AddDrawingProperty";

        public AddDrawingPropertyCapsule()
            : base(AddDrawingPropertyCapsule.CommandName, Properties.Resources.AddDrawingPropertyText, Properties.Resources.ShowBom, Properties.Resources.AddDrawingPropertyHint)
        {

        }
        protected override void OnInitialize(Command command)
        {
            // Starts disabled; only the licence check in OnUpdate can turn it on.
            command.IsEnabled = false;
        }

        protected override void OnUpdate(Command command)
        {
            // Cleared first so that any failing licence call, which jumps to the catch, leaves the
            // command disabled.
            command.IsEnabled = false;

            try
            {
                //initialize the product data for trial or license checking
                cl.LexActivator.SetProductData("PRODUCT_DATA_PLACEHOLDER");
                //initialize the productId
                cl.LexActivator.SetProductId("PRODUCT_ID_PLACEHOLDER", cl.LexActivator.PermissionFlags.LA_USER);

                //call the function to check for genuine license
                int isGenuine = cl.LexActivator.IsLicenseGenuine();

                //call the function to check for genuine trial license
                int isTrialGen = cl.LexActivator.IsTrialGenuine();


                // Either a genuine licence or a genuine trial is enough; any other status code
                // from both calls keeps the command disabled.
                if (isGenuine == cl.LexStatusCodes.LA_OK || isTrialGen == cl.LexStatusCodes.LA_OK)
                {
                    command.IsEnabled = true;

                }



                else
                {
                    command.IsEnabled = false;

                }


            }
  
            catch (cl.LexActivatorException ex)
            {
                //show the error code
                string errorMessage = "Error code: " + ex.Code.ToString() + " Error message: " + ex.Message;
                // Only shows the code and message; the command stays disabled because it was
                // cleared at the top of this method.
                MessageBox.Show(errorMessage);
            }
            


        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {            
            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;

            Part part = doc.MainPart;

            // Templates already handled. A template is added before the Ice and property checks,
            // so a template skipped for one component is not looked at again for another component
            // that shares it.
            List<Part> allRefMaster = new List<Part> { };

            // Stays null until a selected object of a matching type is seen; selected objects
            // before that are skipped at the null check.
            IComponent selectedComponent = null;

            var selection = Window.ActiveWindow.ActiveContext.Selection;
            if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
            {
                foreach (var selectedObject in selection)
                {

                   
                    // Matches on the runtime type name, so only objects whose class is named
                    // exactly Component or ComponentGeneral are taken.
                    if (selectedObject.GetType().Name == "Component" || selectedObject.GetType().Name == "ComponentGeneral")

                    {
                         selectedComponent = selectedObject as IComponent;
                       

                    }

                    if (selectedComponent == null)
                    {
                        continue;
                    }

                    // Empty branch: a template already in the list is skipped.
                    if (allRefMaster.Contains(selectedComponent.Master.Template))
                    {

                    }

                    else
                    {
                        if (!allRefMaster.Contains(selectedComponent.Master.Template))
                        {
                            allRefMaster.Add(selectedComponent.Master.Template);
                        }
                        // Ice-type masters never get the property.
                        if (selectedComponent.Content.Master.Type == PartType.Ice)
                        {
                            continue;
                        }
                        else
                        {
                            // An existing property is never overwritten, whatever its value; only
                            // a missing one is created, with the value "no".
                            if (selectedComponent.Content.Master.CustomProperties.ContainsKey("drawing"))
                            {
                                if (selectedComponent.Content.Master.CustomProperties["drawing"].Value.ToString() == "no")
                                {
                                    continue;
                                }

                            }
                            else
                            {
                                CustomPartProperty.Create(selectedComponent.Content.Master, "drawing", "no");
                            }
                        }
                    }

                }
            }

            

            // Runs only when the selection is empty, so exactly one of the two loops runs.
            // Example: three components that share one template give one list entry and at most
            // one new property.
            if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)
            {
                ICollection<IComponent> components = part.GetDescendants<IComponent>();
                foreach (IComponent component in components)
                {

                    if (allRefMaster.Contains(component.Master.Template))
                    {

                    }

                    else
                    {
                        if(!allRefMaster.Contains(component.Master.Template))
                        {
                            allRefMaster.Add(component.Master.Template);
                        }
                        if (component.Content.Master.Type == PartType.Ice)
                        {
                        continue;                  
                        }
                        else
                        {
                            if (component.Content.Master.CustomProperties.ContainsKey("drawing"))
                            {
                                if (component.Content.Master.CustomProperties["drawing"].Value.ToString() == "no")
                                {
                                    continue;
                                }

                            }
                            else
                            {
                                CustomPartProperty.Create(component.Content.Master, "drawing", "no");
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Asks the object whether it is visible in the window's scene, using the scene cast as an
        /// appearance context; the as-cast yields null when the scene is not one.
        /// </summary>
        static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }
    }
}
