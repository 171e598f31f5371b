/*
 * Registers a command, enabled whenever a window is active, that opens an ActivationForm when it
 * runs.
 */
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using System.Drawing;
using cl=Cryptlex;


namespace OblaLio.Api.V241.Examples
{
    class activationCapsule: CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.activation";

        public activationCapsule()
            : base(activationCapsule.CommandName, Properties.Resources.activationCommandText, Properties.Resources.activation, Properties.Resources.activationCommandHint)
        {

        }
        protected override void OnUpdate(Command command)
        {
            command.IsEnabled = Window.ActiveWindow != null;
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            
            ActivationForm form1 = new ActivationForm();
            // Show is modeless and returns at once, so each run opens another form.
            form1.Show();

        }
    }
}
