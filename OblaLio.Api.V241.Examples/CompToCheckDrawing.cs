/*
 * Holds a part and a name string as two settable properties, with no logic of its own.
 */
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Modeler;
using System.Windows.Forms;


namespace OblaLio.Api.V241.Examples
{
    public class CompToCheckDrawing
    {
        public IPart CompOblaLio { get; set; }
        public string Name { get; set; }
    }
}
