// The add-in's load through the host stand-in's start: the add-in connected and initialized as the
// host loads it, its options page and selection handlers registered, and the ribbon built from its
// custom UI, each button named after a command that exists and enabled as its command says.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Host;
using Xunit;
using Application = OblaLio.Api.V241.Application;

namespace OblaLio.Tests
{
    public class HostTests
    {
        [Fact]
        public void StartLoadsAddInAndBuildsItsRibbonBehindTheLicence()
        {
            TestHost.Start();
            int pages = Application.OptionsPages.Count, handlers = Application.SelectionHandlers.Count;
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/samples/assembly.xml");
            try
            {
                using (HostForm form = new HostForm(new[] { file }))
                {
                    Assert.Equal(pages + 1, Application.OptionsPages.Count);
                    Assert.Equal(handlers + 2, Application.SelectionHandlers.Count);
                    XElement ribbon = XElement.Parse(Resources.Ribbon);
                    foreach (string name in ribbon.Descendants().Select(e => (string)e.Attribute("command")).Where(c => c != null))
                        Assert.False(string.IsNullOrEmpty(Command.Get(name).Text), name);
                    Assert.Equal(ribbon.Descendants("button").Select(b => (string)b.Attribute("command")), form.Buttons.Keys);
                    Assert.Equal("Create drawing sheet", form.Buttons["Drawing_v25r1.CreateDrawingSheet"].Text);
                    Assert.False(form.Buttons["Drawing_v25r1.CreateDrawingSheet"].Enabled);
                    Assert.False(form.Buttons["Export_v24r2.export_pdf"].Enabled);
                    Assert.True(form.Buttons["Drawing_v25r1.activation"].Enabled);
                    Assert.True(form.Buttons["Drawing_v25r1.CreateDimension"].Enabled);
                }
            }
            finally
            {
                Application.OptionsPages.RemoveRange(pages, Application.OptionsPages.Count - pages);
                Application.SelectionHandlers.RemoveRange(handlers, Application.SelectionHandlers.Count - handlers);
                TestHost.Start();
            }
        }
    }
}
