using System.Linq;
using System.Xml.Linq;
using OblaLio.Api.V241;
using Xunit;

namespace OblaLio.Tests
{
    public class AddInTests
    {
        [Fact]
        public void LoadedAddInRibbonNamesCommandsThatExistWithTheirTexts()
        {
            var addIn = TestHost.Start();
            XElement ribbon = XElement.Parse(addIn.GetCustomUI());
            var commands = ribbon.Descendants().Select(e => (string)e.Attribute("command")).Where(c => c != null).ToList();
            Assert.Contains("Drawing_v25r1.CreateDrawingSheet", commands);
            Assert.Equal(39, commands.Count);
            foreach (string name in commands)
            {
                Command command = Command.Get(name);
                Assert.NotNull(command);
                Assert.False(string.IsNullOrEmpty(command.Text), name);
            }
            Assert.Single(OblaLio.Api.V241.Application.OptionsPages);
            Assert.Equal(2, OblaLio.Api.V241.Application.SelectionHandlers.Count);
        }

        [Fact]
        public void SupportFreshShowsTheSupportMessage()
        {
            TestHost.Start();
            using (var dialogs = new Dialogs())
            {
                Command.Execute("Drawing_v25r1.SupportFresh");
                Assert.Contains("support", dialogs.All);
            }
        }
    }
}
