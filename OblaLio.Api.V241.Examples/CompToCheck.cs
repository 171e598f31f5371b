/*
 * Pairs a part from the model with a name string, as a plain holder with no behavior of its own.
 */
using Cryptlex;
using OblaLio.Api.V241.Examples.Properties;
using System.Windows.Forms;

namespace OblaLio.Api.V241.Examples
{
    public class CompToCheck
    {

        public IPart CompOblaLio { get; set; }
        public string Name { get; set; }
    }

}
