// The host stand-in's start: the add-in loaded as the host loads it, the sample document opened,
// the ribbon built from the add-in's custom UI with each button's state from its command.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        public void StartLoadsAddInOpensFileAndBuildsRibbon()
        {
            TestHost.Start();
            int pages = Application.OptionsPages.Count, handlers = Application.SelectionHandlers.Count;
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/samples/assembly.xml");
            try
            {
                using (HostForm form = new HostForm(new[] { file }))
                {
                    Assert.Equal(XElement.Parse(Resources.Ribbon).Descendants("button").Select(b => (string)b.Attribute("command")), form.Buttons.Keys);
                    Assert.Equal("Create drawing sheet", form.Buttons["Drawing_v25r1.CreateDrawingSheet"].Text);
                    Assert.False(form.Buttons["Drawing_v25r1.CreateDrawingSheet"].Enabled);
                    Assert.False(form.Buttons["Export_v24r2.export_pdf"].Enabled);
                    Assert.True(form.Buttons["Drawing_v25r1.activation"].Enabled);
                    Assert.True(form.Buttons["Drawing_v25r1.CreateDimension"].Enabled);
                    Assert.Same(form, Application.MainWindow);
                    Assert.Equal(new[] { "* assembly.xml - Assembly" }, form.Windows.Items.Cast<string>());
                    Assert.Equal(new[] { "Component: Bracket", "Component: Block", "Component: Cover" }, form.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // a face under a component is the face seen through that component
                    IDesignFace face = (IDesignFace)form.Tree.Nodes[0].Nodes[1].Nodes[0].Tag;
                    Assert.Same(form.Tree.Nodes[0].Tag, face.Parent);
                    // the commands are updated and shown anew when a window closes
                    Window.ActiveWindow.Close();
                    Assert.False(form.Buttons["Drawing_v25r1.activation"].Enabled);
                    Assert.Empty(form.Windows.Items);
                    Assert.Empty(form.Tree.Nodes);
                }
                Assert.Null(Application.MainWindow);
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
