/*
 * Adds a public parameterless constructor to the generated Settings class.
 */
namespace OblaLio.Api.V241.Examples.Properties {
    
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// The static Default instance is built through this constructor.
        /// </summary>
        public Settings() {
        }
    }
}
