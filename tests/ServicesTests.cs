using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples;
using OblaLio.Api.V241.Extensibility;
using Xunit;
using Settings = OblaLio.Api.V241.Examples.Properties.Settings;

namespace OblaLio.Tests
{
    public class ServicesTests
    {
        const string Part = "<document><part name='P' type='SheetMetal' thickness='0.002'>"
            + "<bend radius='0.002'/><bend radius='0.001'/><bend radius='0.003'/><bend radius='0.002'/>"
            + "<form kind='Louver'/><form kind='Dimple'/><form kind='Louver'/><curve center='0 0 0' radius='0.01'/></part></document>";

        static T Get<T>(Control page, string name) where T : Control
        {
            return (T)page.Controls.Find(name, true).Single();
        }

        static Control OpenPage()
        {
            OptionsPage page = OblaLio.Api.V241.Application.OptionsPages[0];
            Control control = page.CreateControl();
            page.OnLoad(control);
            return control;
        }

        [Fact]
        public void OptionsPageShowsTheStoredSettingsAndStoresWhatChanged()
        {
            TestHost.Start();
            Settings s = Settings.Default;
            s.radioButtonFilePath = true;
            s.radioButtonChooseFolder = false;
            s.TextBoxPathFolder = "/out";
            s.textBoxWarningNumberSheet = "12";
            s.checkBoxAddUnfolNotes = false;
            s.checkBoxSubFolder = true;
            s.txt_drawing_template = "/t.xml";
            string dxf = "/dxf" + Guid.NewGuid().ToString("N");

            Control page = OpenPage();
            TextBox folder = Get<TextBox>(page, "TextBoxPathFolder");
            Assert.Equal("/out", folder.Text);
            Assert.False(folder.Enabled);
            Assert.True(Get<RadioButton>(page, "radioButtonFilePath").Checked);
            Assert.Equal("12", Get<TextBox>(page, "textBoxWarningNumberSheet").Text);
            Assert.True(Get<CheckBox>(page, "checkBoxSubFolder").Checked);
            Assert.Equal("/t.xml", Get<TextBox>(page, "txt_drawing_template").Text);

            Get<RadioButton>(page, "radioButtonChooseFolder").Checked = true;
            Assert.True(folder.Enabled);
            Assert.False(Get<RadioButton>(page, "radioButtonFilePath").Checked);
            folder.Text = dxf;
            Get<CheckBox>(page, "checkBoxAddUnfoldNotes").Checked = true;
            Get<TextBox>(page, "textBoxWarningNumberSheet").Text = "7";
            OblaLio.Api.V241.Application.OptionsPages[0].OnSave(page);
            s.Reload();

            page = OpenPage();
            Assert.Equal(new object[] { false, true, dxf, true, "7" }, new object[] { s.radioButtonFilePath, s.radioButtonChooseFolder, s.TextBoxPathFolder, s.checkBoxAddUnfolNotes, s.textBoxWarningNumberSheet });
            Assert.True(Get<TextBox>(page, "TextBoxPathFolder").Enabled);
            Assert.Equal(dxf, Get<TextBox>(page, "TextBoxPathFolder").Text);
            Assert.True(Get<RadioButton>(page, "radioButtonChooseFolder").Checked);
            Assert.True(Get<CheckBox>(page, "checkBoxAddUnfoldNotes").Checked);

            // the folder browser opened with "..." and cancelled: the chosen folder stays
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form browser = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Browse For Folder");
                if (browser != null)
                    ((Button)browser.CancelButton).PerformClick();
            };
            timer.Start();
            typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Get<Button>(page, "button1"), new object[] { EventArgs.Empty });
            timer.Dispose();
            Assert.Equal(dxf, Get<TextBox>(page, "TextBoxPathFolder").Text);

            Get<RadioButton>(page, "radioButtonFilePath").Checked = true;
            Assert.False(Get<TextBox>(page, "TextBoxPathFolder").Enabled);
            Assert.False(Get<RadioButton>(page, "radioButtonChooseFolder").Checked);
        }

        static List<SelectionResult> Select(IDocObject selected)
        {
            return OblaLio.Api.V241.Application.SelectionHandlers.SelectMany(h => h(selected)).ToList();
        }

        [Fact]
        public void BendHandlerSelectsTheBendsNotLargerThanTheSelectedOne()
        {
            List<ICylindricalBend> bends = TestHost.Open("p.xml", Part).MainPart.GetChildren<ICylindricalBend>().ToList();
            SelectionResult result = Select(bends[0]).Single();
            Assert.Equal("Bends smaller than or equal to 2mm", result.Text);
            Assert.Equal(new[] { bends[0], bends[1], bends[3] }, result.Objects);
        }

        [Fact]
        public void FormHandlerSelectsTheFormsOfTheSameType()
        {
            List<ISheetMetalForm> forms = TestHost.Open("p.xml", Part).MainPart.GetChildren<ISheetMetalForm>().ToList();
            SelectionResult result = Select(forms[2]).Single();
            Assert.Equal("All forms of same type", result.Text);
            Assert.Equal(new[] { forms[0], forms[2] }, result.Objects);
        }

        [Fact]
        public void AreaAndDiameterPropertiesOfACircleAndDiameterEdits()
        {
            IDocObject curve = TestHost.Open("p.xml", Part).MainPart.GetChildren<IDesignCurve>().Single();
            Dictionary<string, ReadOnlyPropertyDisplay> displays = typeof(Drawing_v25r1).Assembly.GetTypes()
                .Where(t => typeof(ReadOnlyPropertyDisplay).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (ReadOnlyPropertyDisplay)Activator.CreateInstance(t)).ToDictionary(d => d.Name);
            var diameter = (SimplePropertyDisplay)displays["Diameter"];
            Assert.Equal("314.159mm²", displays["Area"].GetValue(curve));
            Assert.Equal("20mm", diameter.GetValue(curve));

            Assert.True(diameter.SetValue(curve, "30mm"));
            Assert.Equal("30mm", diameter.GetValue(curve));
            foreach (string refused in new[] { "abc", "0" })
                Assert.False(diameter.SetValue(curve, refused), refused);
            Assert.Equal("30mm", diameter.GetValue(curve));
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

        [Fact]
        public void ActivationFormShowsTheServersRefusalAndTheEmptyKeyError()
        {
            TestHost.Start();
            Command.Execute("Drawing_v25r1.activation");
            Form form = System.Windows.Forms.Application.OpenForms.OfType<ActivationForm>().Single();
            try
            {
                var status = new List<string>();
                foreach (string key in new[] { "ABCD-1234", "" })
                {
                    Get<TextBox>(form, "licenseKeyBox").Text = key;
                    Get<Button>(form, "activateBtn").PerformClick();
                    status.Add(Get<Label>(form, "statusLabel").Text);
                }
                Assert.Equal(new[] { "Activation failed: status 1", "Error code: 54 Error message: No licence key." }, status);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
