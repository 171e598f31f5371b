using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Modeler;
using OblaLio.Modeler;
using Xunit;

namespace OblaLio.Tests
{
    public class ApiTests
    {
        const string Doc = "<document><part name='P' type='SheetMetal' thickness='0.002'><body name='B' size='0.2 0.1 0.002'/></part></document>";

        [Fact]
        public void DrawingSheetCreateChecksItsArgumentsThenAddsOneSheetOfThatSize()
        {
            Document doc = TestHost.Open("d.xml", Doc);
            Assert.Throws<ArgumentNullException>(() => DrawingSheet.Create(null, 0.42, 0.297));
            Assert.Throws<ArgumentOutOfRangeException>(() => DrawingSheet.Create(doc, 0, 0.297));
            Assert.Throws<ArgumentOutOfRangeException>(() => DrawingSheet.Create(doc, 0.42, -0.1));
            Assert.Empty(doc.DrawingSheets);

            DrawingSheet sheet = DrawingSheet.Create(doc, 0.42, 0.297);
            Assert.Same(sheet, doc.DrawingSheets.Single());
            Assert.Equal(new[] { 0.42, 0.297 }, new[] { sheet.Width, sheet.Height });
            Assert.Empty(sheet.Views);
        }

        [Fact]
        public void CornerReliefSettingsCheckSizesAndWriteTypeAndSizesIntoUserSettings()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new RectangularReliefSetting(0.002, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new DiagonalReliefSetting(-0.001));
            Assert.Throws<ArgumentOutOfRangeException>(() => new LaserEdgeReliefSetting(0));
            var cases = new Dictionary<CornerReliefSetting, string>
            {
                { new RectangularReliefSetting(0.002, 0.003), "Rectangular 0.002 0.003" },
                { new RectangularReliefSetting(null, 0.003), "Rectangular  0.003" },
                { new OblongReliefSetting(0.004), "Oblong 0.004 0.004" },
                { new DiagonalReliefSetting(0.005), "Diagonal 0.005 " },
                { new LaserEdgeReliefSetting(null), "LaserEdge  " },
                { new LaserSymmetricReliefSetting(0.006), "LaserSymmetric 0.006 0.006" },
                { new WatertightReliefSetting(), "Watertight  " },
            };
            var settings = new UserSettings();
            foreach (var c in cases)
            {
                settings.SheetMetalSettings.DefaultCornerReliefWidth = settings.SheetMetalSettings.DefaultCornerReliefHeight = 0.9;
                c.Key.Set(settings);
                var s = settings.SheetMetalSettings;
                Assert.Equal(c.Key.Type, s.DefaultCornerReliefType);
                Assert.Equal(c.Value, s.DefaultCornerReliefType + " " + s.DefaultCornerReliefWidth + " " + s.DefaultCornerReliefHeight);
            }
        }

        [Fact]
        public void NewBodiesThatNoDesignBodyTookAreDisposedWhenTheWriteEnds()
        {
            Part part = TestHost.Open("d.xml", Doc).MainPart;
            SolidBody loose = null, kept = null;
            WriteBlock.ExecuteTask("bodies", () =>
            {
                loose = SolidBody.Create(OblaLio.Api.V241.Geometry.Point.Create(0, 0, 0), 1, 1, 1);
                kept = SolidBody.Create(OblaLio.Api.V241.Geometry.Point.Create(0, 0, 0), 1, 1, 1);
                new DesignBody(part, "Kept", kept);
            });
            Assert.True(loose.IsDeleted);
            Assert.False(kept.IsDeleted);
            var list = (List<ISolidBody>)typeof(NewBodies).GetField("newBodies", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Empty(list);
        }
    }
}
