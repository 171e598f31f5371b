using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using OblaLio.Api.V241;
using OblaLio.Api.V241.Exceptions;
using OblaLio.Api.V241.Examples.Properties;
using OblaLio.Api.V241.Extensibility;

using Color = System.Drawing.Color;
using Debug = System.Diagnostics.Debug;
using FileFilter = OblaLio.Api.V241.FileFilter;
using Path = System.IO.Path;
using Window = OblaLio.Api.V241.Window;
using Cryptlex;

namespace OblaLio.Api.V241.Examples
{
    class TestExistingDrawingCompCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.TestExistingDrawingComp";
        public TestExistingDrawingCompCapsule()
            : base(CommandName, "testExisting", Resources.CreateNotes, Resources.RenameDrawingSheetHint)
        { }
        protected override void OnInitialize(Command command)
        { command.IsEnabled = false; }
        protected override void OnUpdate(Command command)
        {

            Window window = Window.ActiveWindow;


            command.IsEnabled = false;

            try
            {

                LexActivator.SetProductData("YOUR_LEXACTIVATOR_PRODUCT_DATA");

                LexActivator.SetProductId("YOUR_LEXACTIVATOR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int IsLicenseGenuine = LexActivator.IsLicenseGenuine();
                int IsTrialGenuine = LexActivator.IsTrialGenuine();
                if ((IsLicenseGenuine == 0) | (IsTrialGenuine == 0))

                {
                    command.IsEnabled = (window != null);
                }
                if (IsLicenseGenuine == 20) { command.IsEnabled = false; }
            }
            catch (LexActivatorException ex)
            { }
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;//ouvre select surface etc...
            Part mainPart = doc.MainPart;
            IPart activePart = Window.ActiveWindow.ActiveContext.ActivePart;
            ICollection<Part> parts = doc.Parts;
            List<Component> NotExistComp = new List<Component>();
            foreach (IPart part in WalkParts(mainPart))
            {
                Part partMaster = part.Master;
                if (partMaster.Bodies.Count == 0) continue; //pas un compo avec modèle
                if (partMaster.Document == mainPart.Document)
                {

                    MessageBox.Show(partMaster.Name);
                   
                }
                if (part.GetAncestor<Component>() == null) continue;
                NotExistComp.Add(part.GetAncestor<Component>());
            }
            MessageBox.Show(NotExistComp.Count.ToString());
            var sb = new System.Text.StringBuilder();
            foreach (Component comp in NotExistComp)
            { sb.AppendFormat("{0}\n", comp.Content.Master.Name); }
           
            MessageBox.Show(Application.MainWindow, sb.ToString(), "Liste composants");


            ICollection<DrawingSheet> sheets = doc.DrawingSheets;
            List<string> master = new List<string>();
            foreach (DrawingSheet sheet in sheets)
            {
                ICollection<DrawingView> views = sheet.Views;
                if (views.Count == 0) continue;
                Part viewMaster = views.ToArray()[0].Content.Master;
                Component viewComp = NotExistComp.Find(c => c.Content.Master == viewMaster);
                MessageBox.Show(viewMaster.Name);
                if (NotExistComp.Contains(viewComp))
                {
                    MessageBox.Show("le composant : " + viewMaster.Name + " a une mise en plan");
                    NotExistComp.Remove(viewComp);
                }
                master.Add(viewMaster.Name);
            }

            sb = new System.Text.StringBuilder();
            foreach (Component comp in NotExistComp)
            { sb.AppendFormat("{0}\n", comp.Content.Master.Name); }

            MessageBox.Show(Application.MainWindow, sb.ToString(), "Liste des composants sans mise en plan");

            foreach (Component comp in NotExistComp)
            {
                Window.Create(comp.Content.Master, true); ;
                Command.Execute("NewDrawingSheet");
            }




            sb = new System.Text.StringBuilder();
            foreach (string mast in master)
            { sb.AppendFormat("{0}\n", mast); }

            MessageBox.Show(Application.MainWindow, sb.ToString(), "Liste drawing");
            var components = mainPart.GetDescendants<IComponent>();
            var mastercomponent = activePart.GetDescendants<IComponent>();
            if (mastercomponent.Count == 0 & activePart.Master.DisplayName == mainPart.DisplayName)
            {
                MessageBox.Show("Cet outil ne fonctionne pas sur des pièces");
                return;
            }
            var masterMap = new Dictionary<Part, int>();


        }
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }
        private static IEnumerable<IPart> WalkParts(Part part)
        {
            Debug.Assert(part != null);

            yield return part;

            foreach (IPart descendant in part.GetDescendants<IPart>())
                yield return descendant;
        }

        private static string GetPartName(Part partMaster)
        {
            Document doc = partMaster.Document;
            if (partMaster == doc.MainPart)
            {
                string path = doc.Path;
                if (!string.IsNullOrEmpty(path))
                    return Path.GetFileNameWithoutExtension(path);
            }
            return partMaster.Name;
        }

    }

    class TestExistingDrawingCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.TestExistingDrawing";
        public TestExistingDrawingCapsule()
            : base(CommandName, "testExisting", Resources.CreateNotes, Resources.RenameDrawingSheetHint)
        { }
        protected override void OnInitialize(Command command)
        { command.IsEnabled = false; }
        protected override void OnUpdate(Command command)
        {

            Window window = Window.ActiveWindow;


            command.IsEnabled = false;

            try
            {

                LexActivator.SetProductData("YOUR_LEXACTIVATOR_PRODUCT_DATA");

                LexActivator.SetProductId("YOUR_LEXACTIVATOR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int IsLicenseGenuine = LexActivator.IsLicenseGenuine();
                int IsTrialGenuine = LexActivator.IsTrialGenuine();
                if ((IsLicenseGenuine == 0) | (IsTrialGenuine == 0))

                {
                    command.IsEnabled = (window != null);
                }
                if (IsLicenseGenuine == 20) { command.IsEnabled = false; }
            }
            catch (LexActivatorException ex)
            { }
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;//ouvre select surface etc...
            Part mainPart = doc.MainPart;
            IPart activePart = Window.ActiveWindow.ActiveContext.ActivePart;
            ICollection<Part> parts = doc.Parts;
            ICollection<Component> ComponentExist = mainPart.Components;
            List<Part> NotExistComp = new List<Part>();
            foreach (IPart part in WalkParts(mainPart))
            {
                Part partMaster = part.Master;
                if (partMaster.Bodies.Count == 0) continue; //pas un compo avec modèle
                if (partMaster.Document != mainPart.Document)
                {
                    if ((partMaster.Document.DrawingSheets.Count > 0)) continue;

                }
                if (!NotExistComp.Contains(partMaster)) NotExistComp.Add(partMaster);
            }


            ICollection<DrawingSheet> sheets = doc.DrawingSheets;
            List<Part> master = new List<Part>();
            foreach (DrawingSheet sheet in sheets)
            {
                ICollection<DrawingView> views = sheet.Views;
                if (views.Count == 0) continue;
                Part viewMaster = views.ToArray()[0].Content.Master;
                if (NotExistComp.Contains(viewMaster)) { NotExistComp.Remove(viewMaster); }
                master.Add(viewMaster);
            }

            foreach (Part p in NotExistComp)
            {
                Window.Create(p, true);
                Command.Execute("NewDrawingSheet");
                Window.ActiveWindow.Close();
                Window.ActiveWindow.Close();
            }



       
        }
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }
        private static IEnumerable<IPart> WalkParts(Part part)
        {
            Debug.Assert(part != null);

            yield return part;

            foreach (IPart descendant in part.GetDescendants<IPart>())
                yield return descendant;
        }

        private static string GetPartName(Part partMaster)
        {
            Document doc = partMaster.Document;
            if (partMaster == doc.MainPart)
            {
                string path = doc.Path;
                if (!string.IsNullOrEmpty(path))
                    return Path.GetFileNameWithoutExtension(path);
            }
            return partMaster.Name;
        }

    }

#if DEBUG
    class TestDimensionCapsule : CommandCapsule
    {
        public const string CommandName = "Drawing_v25r1.TestDimension";
        public TestDimensionCapsule()
            : base(CommandName, "note", Resources.CreateDrawing,Resources.CreateDrawingSheetMetalHint)
        { }
        protected override void OnInitialize(Command command)
        { command.IsEnabled = false; }
        protected override void OnUpdate(Command command)
        {

            Window window = Window.ActiveWindow;


            command.IsEnabled = false;

            try
            {

                LexActivator.SetProductData("YOUR_LEXACTIVATOR_PRODUCT_DATA");

                LexActivator.SetProductId("YOUR_LEXACTIVATOR_PRODUCT_ID", LexActivator.PermissionFlags.LA_USER);
                int IsLicenseGenuine = LexActivator.IsLicenseGenuine();
                int IsTrialGenuine = LexActivator.IsTrialGenuine();
                if ((IsLicenseGenuine == 0) | (IsTrialGenuine == 0))

                {
                    command.IsEnabled = (window != null);
                }
                if (IsLicenseGenuine == 20) { command.IsEnabled = false; }
            }
            catch (LexActivatorException ex)
            { }
        }
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {

            Window window = Window.ActiveWindow;
            Document doc = window.Document;
            window.InteractionMode = InteractionMode.Solid;//ouvre select surface etc...
            Part mainPart = doc.MainPart;
            DrawingSheet sheet = Window.ActiveWindow.Scene as DrawingSheet;
            if (sheet == null) return;
            AppearanceState keepAlive = AppearanceState.Create(mainPart, "test");

            ICollection<IDocObject> sel = Window.ActiveWindow.ActiveContext.Selection;
            MessageBox.Show("0");
            Command.Execute("ShowDimension");
            MessageBox.Show("test");

        }
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }


    }
#endif
}
