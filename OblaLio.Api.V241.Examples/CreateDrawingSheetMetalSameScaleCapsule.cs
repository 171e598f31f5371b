/*
 * Builds drawing sheets for sheet-metal parts: each sheet gets a flat-pattern view, an isometric
 * view of the folded part, an optional red note with name, thickness and quantity, and four
 * resource-named layers made visible. OnUpdate enables the command only when a window is open and
 * the Cryptlex license or trial check returns 0, and turns it off when the license is expired.
 * OnExecute stops if the document already has drawing sheets, then takes one of three paths. With
 * a selection, it makes one sheet per selected face or component; without one, it makes one sheet
 * per distinct template among the main part's components; with no components, it works on the main
 * part itself. Each path runs NewDrawingSheet, places views relative to the sheet's second and
 * third default views, halves the sheet scale, and closes windows according to the
 * checkBoxOpenSheet setting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Extensibility;
using OblaLio.Api.V241.Geometry;
using OblaLio.Api.V241.Modeler;

namespace OblaLio.Api.V241.Examples
{
    /// <summary>
    /// Ribbon command whose label, image and hint come from the project resources; its enabled
    /// state is recomputed by OnUpdate and its work is done entirely in OnExecute.
    /// </summary>
    internal class CreateDrawingSheetMetalSameScaleCapsule : CommandCapsule
    {
        // delete this if your add-in doesn't need a ribbon command
        public const string CommandName = "Drawing_v25r1.CreateDrawingSheetMetalSameScale";
        /// <summary>
        /// Registers the command under CommandName with the display text, icon and hint taken from
        /// Properties.Resources.
        /// </summary>
        public CreateDrawingSheetMetalSameScaleCapsule()
            : base(CommandName, Properties.Resources.CreateDrawingSheetMetalText, Properties.Resources.CreateDrawing, Properties.Resources.CreateDrawingSheetMetalHint)
        {
        }
        /// <summary>
        /// Starts disabled so the button cannot be used until OnUpdate has run the license check at
        /// least once.
        /// </summary>
        protected override void OnInitialize(Command command)
        {
          // OnUpdate re-evaluates this value, so the button stays disabled until then.
          command.IsEnabled = false;
        }


        /// <summary>
        /// Runs on every UI refresh to set whether the command can be clicked; the default is
        /// disabled, and only a successful license or trial check with an open window enables it.
        /// </summary>
        protected override void OnUpdate(Command command)
        {
          // Captured before the license calls so the enable test below can depend on whether any
          // window is open.
          Window myWindow = Window.ActiveWindow;
          // Reset first so that any failure path, including an exception from the license library,
          // leaves the command disabled.
          command.IsEnabled = false;

    try
    {

        // Product data and id must be set before the genuineness checks below; the order of these
        // two calls and the checks matters.
        Cryptlex.LexActivator.SetProductData("YOUR_PRODUCT_DATA");   //Value taken from Lexactivator
        Cryptlex.LexActivator.SetProductId("YOUR_PRODUCT_ID", Cryptlex.LexActivator.PermissionFlags.LA_USER);


        // Both status codes are read up front; either one returning 0 is enough to enable the
        // command.
        int licence_state = Cryptlex.LexActivator.IsLicenseGenuine();
        int Trial_State = Cryptlex.LexActivator.IsTrialGenuine();

                // Example: a failed license check but a trial check returning 0 still enables the
                // button, as long as a window exists.
                if (licence_state == 0 || Trial_State == 0)
                {
                  command.IsEnabled = (myWindow != null);
                }

                // An expired license overrides the result above and disables the command even if
                // the trial check passed.
                if (licence_state == Cryptlex.LexStatusCodes.LA_EXPIRED)            
                {
                  command.IsEnabled = false;
                }
    }
    catch (Cryptlex.LexActivatorException)
    {
    }
        }

        /// <summary>
        /// Creates the drawing sheets; which of the three paths runs depends on whether anything is
        /// selected and whether the main part has components, and every path assumes the document
        /// starts with no drawing sheets.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
              // This window is used later for its HomeProjection as the starting orientation of
              // flat views, even after other windows have become active.
              Window myWindow = Window.ActiveWindow;
              Document currentDoc = myWindow.Document;
              // Switches the active window to solid interaction before any part windows or sheets
              // are opened.
              myWindow.InteractionMode = InteractionMode.Solid;

           //----------------------------------------Main Part De la main----------------------------------------
              Part mainPart = currentDoc.MainPart;

              // Any existing sheet blocks the whole run; the user sees the resource message and
              // nothing is created.
              ICollection<DrawingSheet> drawingSheet = currentDoc.DrawingSheets;
              if (drawingSheet.Count != 0)
              {
                  MessageBox.Show(Properties.Resources.DrawingText);
                  return;
              }

              // Set only when a selected item is a face; used to find the owning component.
              IDesignFace selectedFace = null;

              // Reset for each selected item so a component from an earlier iteration is never
              // reused.
              IComponent component = null;
              // Templates already processed in the no-selection path, so components sharing a
              // template yield only one sheet.
              List<Part> templateList = new List<Part>();
              // Snapshot of the selection taken before any part windows are opened, because
              // opening windows and running commands changes the active context.
              ICollection<IDocObject> pickedObj1 = (Window.ActiveWindow.ActiveContext.Selection);
              // Datum planes that the ShowDimension command will act on; filled while building
              // each sheet.
              List<IDocObject> planesToShow = new List<IDocObject>();
              PointUV flatViewPosition = PointUV.Create(0, 0);
              PointUV isometricViewPosition = PointUV.Create(0, 0);
              // Note text and quantity are shared across iterations and rebuilt for each part
              // before use.
              string txt = "";
              string qty = "";
              Note noteP = null;
              PointUV notePosition = PointUV.Create(0, 0);
              DrawingView isometricView = null;

              // Holds the third default view and the new isometric view so both can be shifted
              // together.
              ICollection<DrawingView> viewList = null;
              IPart flatPart = null;

    //----------------------------------------Version Selection d'une piece----------------------------------------
              //IF ESSAIE DE VERSION AVEC LA SELECTION EN COURS

              if (Window.ActiveWindow.ActiveContext.Selection.Count() != 0)
              {
                  // Each selected object is handled on its own; objects that are neither faces nor
                  // components are skipped by the component check below.
                  foreach (IDocObject obj in pickedObj1)
                  {
                      component = null;
                      // The match uses the runtime class name, so only objects whose concrete type
                      // is named exactly DesignFaceGeneral count as faces.
                      if (obj.GetType().Name == "DesignFaceGeneral")
                      {
                          selectedFace = obj as IDesignFace;
                          // A face is mapped to the component that owns it; that component's
                          // master part is what gets drawn.
                          component = selectedFace.GetAncestor<IComponent>();
                      }

                      if (obj.GetType().Name == "Component" || obj.GetType().Name == "ComponentGeneral")
                      {
                          // A directly selected component is used as is, and the face stays null
                          // so the unfold later runs without a face.
                          component = obj as IComponent;
                      }
                      // Items that resolved to no component are skipped without opening a window
                      // or creating a sheet.
                      if (component == null)
                      {
                          continue;
                      }
                      // Only the datum planes drawn on this item's sheet are shown by ShowDimension.
                      planesToShow.Clear();

                      // Each selected face or component gets its own part window and its own
                      // drawing sheet.
                      Window.Create(component.Content.Master, true);
                      // Kept so this part window can be closed after the sheet is built, even
                      // though the new sheet window becomes active next.
                      Window partWindow = Window.ActiveWindow;

                      // NewDrawingSheet makes the new sheet window active, so the Scene read on
                      // the next line is that sheet.
                      Command.Execute("NewDrawingSheet");
                      // A hard cast: if the active scene is not a drawing sheet, this throws
                      // instead of returning null.
                      DrawingSheet sheet = (DrawingSheet)Window.ActiveWindow.Scene;
                      int i = 1;
                      // Starts empty, so the first position calculation adds the span of an empty
                      // box; the real extent is read after the flat view exists.
                      BoxUV flatViewExtent = BoxUV.Empty;

                      // Only sheet-metal masters get views and notes; other types still get a
                      // blank sheet, the ShowDimension call, and window closing.
                      if (component.Content.Master.Type == PartType.SheetMetal)
                      {
                          double maxx = 0.020;
                          double vOffset = 0.020;
                          ;
                          int marge = 0;

                          // Later code reads indexes 1 and 2 of this collection, so the new sheet
                          // needs at least three default views or the indexing throws.
                          ICollection<DrawingView> sheetViews = sheet.Views;

                          isometricViewPosition = PointUV.Create(sheetViews.ToArray()[1].Extent.Center.U, sheetViews.ToArray()[2].Extent.Center.V);
                          flatViewPosition = PointUV.Create(sheetViews.ToArray()[2].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, sheetViews.ToArray()[2].Extent.Center.V);
                          List<IPart> partList = new List<IPart>();

                          // I get all part and store all couple because my choice it's their couple
                          ICollection<IPart> allPart = component.Content.Master.GetDescendants<IPart>();
                          // Both loops run over the same collection, so each unfolded part is
                          // added once for every part in allPart; this branch only checks whether
                          // the count is zero.
                          foreach (IPart part in allPart)
                          {
                              foreach (IPart part2 in allPart)
                              {
                                  if (part2.Master.Type == PartType.Unfolded)
                                  {
                                      partList.Add(part2);
                                  }
                              }
                          }

                          if (partList.Count() == 0) // If no solid body  |  With only Plane We Create The First View
                          {
                              // This path unfolds from the selected face, or without a face when a
                              // component is selected.
                              IDesignFace designFace = obj as IDesignFace;

                              // Unfolds the sheet-metal master, using the selected face's master
                              // as the reference face when there is one; the flat part is then
                              // found as the ancestor of the returned object.
                              IDocObject unfoldResult = component.Content.Master.SheetMetal.Unfold(designFace == null ? null : designFace.Master);
                              flatPart = unfoldResult.GetAncestor<Part>();
                              ICollection<DatumPlane> datumPlaneList = flatPart.Master.DatumPlanes;

                              DatumPlane datumPlane = null;

                              // Leaves the last datum plane of the flat part in datumPlane; if
                              // there are none, it stays null and the next step throws.
                              foreach (DatumPlane datumPlane2 in datumPlaneList)
                              {
                                  datumPlane = datumPlane2;
                              }

                              Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                              // Orients the part window to look along the datum plane so that its
                              // projection can be copied as the flat view's rotation below.
                              Window.ActiveWindow.SetProjection(planeFrame, 0.1);
                              Window.ActiveWindow.ZoomExtents();
                              Matrix planeProjection = Window.ActiveWindow.Projection;
                              Matrix isometric = ViewProjection.Isometric;
                              DrawingViewScale viewScale = null;
                              // The flat view is placed to the right of the second default view's
                              // center, at the height of the third view's center.
                              flatViewPosition = PointUV.Create(sheetViews.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, sheetViews.ToArray()[2].Extent.Center.V);
                              DrawingView flatView = DrawingView.CreateGeneralView(sheet, flatPart.Master, isometric, flatViewPosition);
                              // The view is created with the isometric matrix and then immediately
                              // given the rotation from the plane-facing window, so the flat
                              // pattern is seen face-on.
                              flatView.Projection = planeProjection.Rotation;
                              flatViewExtent = flatView.Extent;
                              // Makes the plane visible on this sheet and queues it for
                              // ShowDimension.
                              datumPlane.SetVisibility(sheet, true);
                              planesToShow.Add(datumPlane);

                              double scaleView = sheet.ViewScale.Scale;

                              // Halves the sheet's current scale; for example, 0.5 becomes 0.25.
                              // It is applied only after all the views have been moved.
                              DecimalViewScale newScale = new DecimalViewScale(scaleView / 2);

                              // Moves every view on the sheet, including the new flat view, 0.05
                              // to the left.
                              sheet.TranslateViews(sheetViews, VectorUV.Create(-0.05, 0));

                              //------------------------------------------------Sheet Metal View------------------------------------------------
                              isometricViewPosition = PointUV.Create(sheetViews.ToArray()[2].Extent.Center.U, sheetViews.ToArray()[1].Extent.Center.V);
                              isometricView = DrawingView.CreateGeneralView(sheet, component.Content.Master, ViewProjection.Isometric, isometricViewPosition);

                              viewList = new List<DrawingView>();
                              viewList.Add(sheetViews.ToArray()[2]);
                              viewList.Add(isometricView);
                              // The third default view and the isometric view move another 0.1
                              // left, so they end up 0.15 left of where they started in total.
                              sheet.TranslateViews(viewList, VectorUV.Create(-0.1, 0));
                              sheet.ViewScale = newScale;
                              // Re-read after the scale change, because the note position below
                              // depends on the view's final height.
                              flatViewExtent = flatView.Extent;

                              ICollection<Note> lstNote = datumPlane.Notes;
                              // The four layers are looked up by names from the resources and
                              // turned on only for this sheet.
                              Layer layerCote = currentDoc.GetLayer(Properties.Resources.LayerNameDimensionText);
                              Layer layerInterCote = currentDoc.GetLayer(Properties.Resources.LayerNameCotePliageText);
                              Layer layerFoldUp = currentDoc.GetLayer(Properties.Resources.LayerNameBendUpText);
                              Layer layerFoldDown = currentDoc.GetLayer(Properties.Resources.LayerNameBendDownText);

                              layerCote.SetVisible(sheet, true);
                              layerInterCote.SetVisible(sheet, true);
                              layerFoldDown.SetVisible(sheet, true);
                              layerFoldUp.SetVisible(sheet, true);

                              // Cleared for each component, so a part without a Qty custom
                              // property shows an empty quantity instead of the previous part's
                              // value.
                              qty = "";
                              if (component.Content.Master.CustomProperties.ContainsKey("Qty"))
                              {
                                  qty = component.Content.Master.CustomProperties["Qty"].Value.ToString();
                              }

                              string nameT = Properties.Resources.NameText + " : " + component.Content.Master.Name.ToString();
                              // Thickness is multiplied by 1000 and rounded to two decimals; for
                              // example, 0.0015 becomes 1.5.
                              string thcknessT = Properties.Resources.ThicknessText + " : " + Math.Round(component.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                              string qtyT = Properties.Resources.QtyText + " : " + qty;

                              // Three lines of text (name, thickness, quantity) joined with CRLF.
                              txt = nameT + "\r\n" + thcknessT + "\r\n" + qtyT;

                              // The note's bottom center sits 0.025 below the flat view's lower
                              // edge; for example, a center V of 0.15 and a height of 0.1 give
                              // 0.15 − 0.05 − 0.025 = 0.075.
                              notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - flatViewExtent.RangeV.Span / 2 - 0.025);
                              // The note has a text height of 0.004 and is colored red on this
                              // sheet only; in this branch it is always added, regardless of
                              // checkBoxAddUnfolNotes.
                              noteP = Note.Create(sheet, notePosition, LocationPoint.BottomCenter, 0.004, txt);
                              noteP.SetColor(sheet, Color.Red);
                          }
                          // Here the flat view uses the unfolded descendant part of the master
                          // rather than a part found from the unfold result.
                          if (partList.Count() != 0)  // If there is at least one solid body
                          {
                              IDesignFace designFace = obj as IDesignFace;

                              IDocObject unfoldResult = component.Content.Master.SheetMetal.Unfold(designFace == null ? null : designFace.Master);
                              // First throws if no unfolded descendant exists; this branch runs
                              // only when partList already found one.
                              flatPart = component.Content.Master.GetDescendants<IPart>().First(part => part.Master.Type == PartType.Unfolded);
                              ICollection<DatumPlane> datumPlaneList = flatPart.Master.DatumPlanes;

                              DatumPlane datumPlane = null;

                              // As in the other branch, the last datum plane wins, and a flat part
                              // with no datum planes makes the next line throw.
                              foreach (DatumPlane datumPlane2 in datumPlaneList)
                              {
                                  datumPlane = datumPlane2;
                              }

                              Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                              Window.ActiveWindow.SetProjection(planeFrame, 0.1);
                              Window.ActiveWindow.ZoomExtents();
                              Matrix planeProjection = Window.ActiveWindow.Projection;
                              Matrix isometric = ViewProjection.Isometric;
                              DrawingViewScale viewScale = null;
                              flatViewPosition = PointUV.Create(sheetViews.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, sheetViews.ToArray()[2].Extent.Center.V);
                              DrawingView flatView = DrawingView.CreateGeneralView(sheet, flatPart.Master, isometric, flatViewPosition);
                              flatView.Projection = planeProjection.Rotation;
                              flatViewExtent = flatView.Extent;
                              datumPlane.SetVisibility(sheet, true);
                              planesToShow.Add(datumPlane);

                              double scaleView = sheet.ViewScale.Scale;

                              DecimalViewScale newScale = new DecimalViewScale(scaleView / 2);

                              sheet.TranslateViews(sheetViews, VectorUV.Create(-0.05, 0));

                              //------------------------------------------------Sheet Metal View------------------------------------------------
                              isometricViewPosition = PointUV.Create(sheetViews.ToArray()[2].Extent.Center.U, sheetViews.ToArray()[1].Extent.Center.V);
                              isometricView = DrawingView.CreateGeneralView(sheet, component.Content.Master, ViewProjection.Isometric, isometricViewPosition);

                              viewList = new List<DrawingView>();
                              viewList.Add(sheetViews.ToArray()[2]);
                              viewList.Add(isometricView);
                              sheet.TranslateViews(viewList, VectorUV.Create(-0.1, 0));
                              sheet.ViewScale = newScale;
                              flatViewExtent = flatView.Extent;

                              ICollection<Note> lstNote = datumPlane.Notes;
                              Layer layerCote = currentDoc.GetLayer(Properties.Resources.LayerNameDimensionText);
                              Layer layerInterCote = currentDoc.GetLayer(Properties.Resources.LayerNameCotePliageText);
                              Layer layerFoldUp = currentDoc.GetLayer(Properties.Resources.LayerNameBendUpText);
                              Layer layerFoldDown = currentDoc.GetLayer(Properties.Resources.LayerNameBendDownText);

                              layerCote.SetVisible(sheet, true);
                              layerInterCote.SetVisible(sheet, true);
                              layerFoldDown.SetVisible(sheet, true);
                              layerFoldUp.SetVisible(sheet, true);

                              qty = "";
                              if (component.Content.Master.CustomProperties.ContainsKey("Qty"))
                              {
                                  qty = component.Content.Master.CustomProperties["Qty"].Value.ToString();
                              }

                              // Unlike the branch above, the note here depends on the
                              // checkBoxAddUnfolNotes user setting.
                              if (Properties.Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                              {
                                  string nameT = Properties.Resources.NameText + " : " + component.Content.Master.Name.ToString();
                                  string thcknessT = Properties.Resources.ThicknessText + " : " + Math.Round(component.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                                  string qtyT = Properties.Resources.QtyText + " : " + qty;

                                  txt = nameT + "\r\n" + thcknessT + "\r\n" + qtyT;

                                  notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - flatViewExtent.RangeV.Span / 2 - 0.025);
                                  noteP = Note.Create(sheet, notePosition, LocationPoint.BottomCenter, 0.004, txt);
                                  noteP.SetColor(sheet, Color.Red);
                              }
                          }
                      }
                      // Taken before the selection change and ShowDimension, so it is the sheet
                      // window that may be closed below.
                      Window sheetWindow = Window.ActiveWindow;

                      // The selection on the sheet becomes exactly the planes queued for this
                      // item, which is why the list is cleared at the start of each iteration.
                      Window.ActiveWindow.ActiveContext.Selection = planesToShow;
                      // ShowDimension acts on the selection just set, so it must run after the
                      // planes are selected.
                      Command.Execute("ShowDimension");
                      // The part window opened for this item is always closed; the sheet window
                      // stays open only when checkBoxOpenSheet is true.
                      partWindow.Close();
                      if (Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                      {
                          sheetWindow.Close();
                      }
                  }
              }

    //----------------------------------------Version 3D Part les trucs ram des design----------------------------------------

              else if (Window.ActiveWindow.ActiveContext.Selection.Count() == 0)
              {
                  // Every component under the main part at any depth is considered, and each
                  // distinct template is processed only once.
                  ICollection<IComponent> components = mainPart.GetDescendants<IComponent>();

                  if (components.Count >= 1)
                  {
                      foreach (IComponent comp in components)
                      {
                          // The first component found with a given template decides that
                          // template's sheet; later components with the same template are skipped.
                          if (templateList.Contains(comp.Master.Template))
                          {
                              continue;
                          }
                          if (!templateList.Contains(comp.Master.Template))
                          {
                              // The template is recorded before the unfolded-type check, so a
                              // template first seen on a flat-pattern component is also blocked
                              // for later components.
                              templateList.Add(comp.Master.Template);
                          }
                          // Flat-pattern parts are skipped and get no sheet.
                          if (comp.Content.Master.Type == PartType.Unfolded)
                          {
                              continue;
                          }

                          // The component's master opens in its own window, which becomes active
                          // and is used by NewDrawingSheet and the projection calls below.
                          Window.Create(comp.Content.Master, true);
                          Window partWindow = Window.ActiveWindow;
                          IDocObject unfoldResult = null;
                          if (comp.Content.Master.Type == PartType.SheetMetal)
                          {
                              List<IPart> partList = new List<IPart>();
                              ICollection<IPart> allPart = comp.Content.Master.GetDescendants<IPart>();
                              // Collects the existing flat-pattern parts under this master; when
                              // there are none, one is produced by unfolding below.
                              foreach (IPart part in allPart)
                              {
                                  if (part.Master.Type == PartType.Unfolded)
                                  {
                                      partList.Add(part);
                                  }
                              }

                              if (partList.Count() == 0)  // If no solid body
                              {
                                  // The active part of the newly opened part window, which is the
                                  // component's master.
                                  IPart activePart = Window.ActiveWindow.ActiveContext.ActivePart;
                                  DesignFace myface = null;

                                  ICollection<IDesignBody> bodies = activePart.Bodies;
                                  // The automatic unfold runs only when the part has exactly one
                                  // body; otherwise no unfold happens here, and the First call
                                  // below throws if there is still no unfolded part.
                                  if (bodies.Count == 1)
                                  {
                                      foreach (IDesignBody bod in bodies)
                                      {
                                          ICollection<IDesignFace> faces = bod.Faces;
                                          if (myface == null)
                                          {
                                              double maxArea = 0;
                                              IDesignFace iface = null;
                                              ICollection<IDocObject> selFaces = new List<IDocObject>();
                                              // Picks the face with the strictly largest area; on
                                              // a tie the earlier face is kept, and faces with
                                              // zero area are never chosen.
                                              foreach (IDesignFace face in faces)
                                              {
                                                  double area = face.Area;
                                                  if (area > maxArea)
                                                  {
                                                      selFaces.Clear();
                                                      iface = face;
                                                      maxArea = area;
                                                      selFaces.Add(face);
                                                  }
                                              }
                                              // The chosen face is passed through the window
                                              // selection and read back as a DesignFace; if the
                                              // selection does not yield one, myface is null and
                                              // Unfold gets null.
                                              if (selFaces.Count > 0) Window.ActiveWindow.ActiveContext.Selection = selFaces;
                                              myface = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                          }
                                          IPart pp = bod.Parent;
                                          // Unfolds using the largest face as the reference, which
                                          // gives the flat-pattern part that the First lookup
                                          // below relies on.
                                          unfoldResult = pp.Master.SheetMetal.Unfold(myface);
                                      }
                                  }
                              }

                              Command.Execute("NewDrawingSheet");
                              // NewDrawingSheet has made the sheet window active, so the cast
                              // reads the new sheet; it throws if the scene is something else.
                              DrawingSheet sheet = (DrawingSheet)Window.ActiveWindow.Scene;

                              BoxUV flatViewExtent = BoxUV.Empty;

                              ICollection<DrawingView> sheetViews = sheet.Views;

                              // The flat view uses the unfolded descendant part and its first datum
                              // plane, so both have to exist.
                              flatPart = comp.Content.Master.GetDescendants<IPart>().First(part => part.Master.Type == PartType.Unfolded);
                              flatViewPosition = PointUV.Create(sheetViews.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, sheetViews.ToArray()[2].Extent.Center.V);
                              // Starts from the home projection of the window that was active when
                              // the command began; the plane-facing rotation replaces it a few
                              // lines later.
                              DrawingView flatView = DrawingView.CreateGeneralView(sheet, flatPart.Master, myWindow.HomeProjection, flatViewPosition);
                              flatView.Style = DrawingViewStyle.ShadedWithEdges;
                              // Unlike the selection path, this takes the first datum plane of the
                              // flat part; an empty list throws here.
                              DatumPlane datumPlane = flatPart.Master.DatumPlanes.ToArray()[0];

                              Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                              // Turns the part window to face the datum plane, so its projection
                              // can become the flat view's rotation.
                              Window.ActiveWindow.SetProjection(planeFrame, 0.1);
                              Window.ActiveWindow.ZoomExtents();
                              Matrix planeProjection = Window.ActiveWindow.Projection;
                              Matrix isometric = ViewProjection.Isometric;
                              flatView.Projection = planeProjection.Rotation;
                              double scaleView = sheet.ViewScale.Scale;

                              DecimalViewScale newScale = new DecimalViewScale(scaleView / 2);

                              // Shifts every view 0.05 left, then the third default view and the
                              // isometric view another 0.1, before the scale is halved.
                              sheet.TranslateViews(sheetViews, VectorUV.Create(-0.05, 0));
                              isometricViewPosition = PointUV.Create(sheetViews.ToArray()[2].Extent.Center.U, sheetViews.ToArray()[1].Extent.Center.V);
                              isometricView = DrawingView.CreateGeneralView(sheet, comp.Content.Master, ViewProjection.Isometric, isometricViewPosition);

                              viewList = new List<DrawingView>();
                              viewList.Add(sheetViews.ToArray()[2]);
                              viewList.Add(isometricView);
                              sheet.TranslateViews(viewList, VectorUV.Create(-0.1, 0));
                              sheet.ViewScale = newScale;
                              // Re-read after the scale change so the note sits under the view at
                              // its final size.
                              flatViewExtent = flatView.Extent;

                              datumPlane.SetVisibility(sheet, true);
                              planesToShow.Add(datumPlane);

                              // Computed even when notes are off; the bottom center is 0.025 below
                              // the flat view's lower edge.
                              notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - flatViewExtent.RangeV.Span / 2 - 0.025);
                              if (Properties.Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                              {
                                  string nameT = Properties.Resources.NameText + " : " + comp.Content.Master.Name.ToString();
                                  string thcknessT = Properties.Resources.ThicknessText + " : " + Math.Round(comp.Content.Master.SheetMetal.Thickness * 1000, 2).ToString();
                                  // Reset for each component so that a missing Qty property shows
                                  // an empty value rather than one carried over from an earlier
                                  // component.
                                  qty = "";
                                  if (comp.Content.Master.CustomProperties.ContainsKey("Qty"))
                                  {
                                      qty = comp.Content.Master.CustomProperties["Qty"].Value.ToString();
                                  }
                                  string qtyT = Properties.Resources.QtyText + " : " + qty;

                                  txt = nameT + "\r\n" + thcknessT + "\r\n" + qtyT;

                                  noteP = Note.Create(sheet, notePosition, LocationPoint.BottomCenter, 0.004, txt);
                                  noteP.SetColor(sheet, Color.Red);
                              }

                              // The same four layers as in the selection path are made visible on
                              // this sheet only.
                              Layer layerCote = currentDoc.GetLayer(Properties.Resources.LayerNameDimensionText);
                              Layer layerInterCote = currentDoc.GetLayer(Properties.Resources.LayerNameCotePliageText);
                              Layer layerFoldUp = currentDoc.GetLayer(Properties.Resources.LayerNameBendUpText);
                              Layer layerFoldDown = currentDoc.GetLayer(Properties.Resources.LayerNameBendDownText);

                              layerCote.SetVisible(sheet, true);
                              layerInterCote.SetVisible(sheet, true);
                              layerFoldDown.SetVisible(sheet, true);
                              layerFoldUp.SetVisible(sheet, true);
                          }
                          // Standard parts get an empty sheet with no views or notes.
                          if (comp.Content.Master.Type == PartType.Standard) // If Drawing We Add New Sheet
                          {
                              Command.Execute("NewDrawingSheet");
                          }

                          DrawingSheet sheet2 = Window.ActiveWindow.Scene as DrawingSheet;

                          // The active window at this point is the new sheet when one was created
                          // above.
                          Window sheetWindow = Window.ActiveWindow;

                          // The component's part window is always closed; the sheet is kept open
                          // only when checkBoxOpenSheet is true.
                          partWindow.Close();
                          if (Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                          {
                              sheetWindow.Close();
                          }
                      }
                  }

    //----------------------------------------Version 3D Part < 2 on essaye avec Ram fonctionne----------------------------------------IF ESSAIE DE VERSION SANS LA SELECTION EN COURS NE SELECTIONNE QUE LA TOLE PLEINE VUE DU DESSUS
                  if (components.Count == 0)
                  {
                      // When the main part is a flat pattern with no components, nothing is
                      // drawn.
                      if (mainPart.Type == PartType.Unfolded)
                      {
                          return;
                      }
                      // Filled by the automatic unfold below when the main part has no flat
                      // pattern yet.
                      IDocObject unfoldResult = null;

                      if (mainPart.Type == PartType.SheetMetal) // If Sheet Part
                      {
                          List<IPart> partList = new List<IPart>();
                          // Collects any flat-pattern parts that already exist under the main
                          // part.
                          ICollection<IPart> allPart = mainPart.GetDescendants<IPart>();
                          foreach (IPart part in allPart)
                          {
                              if (part.Master.Type == PartType.Unfolded)
                              {
                                  partList.Add(part);
                              }
                          }

                          if (partList.Count() == 0)  // If no solid body
                          {
                              // Uses the active part of the current window, which here is the main
                              // part's own window because no other window was opened.
                              IPart activePart = Window.ActiveWindow.ActiveContext.ActivePart;
                              DesignFace myface = null;

                              ICollection<IDesignBody> bodies = activePart.Bodies;
                              // The largest-face unfold runs only for a single-body part; with
                              // zero or several bodies, nothing is unfolded here.
                              if (bodies.Count == 1)
                              {
                                  foreach (IDesignBody bod in bodies)
                                  {
                                      ICollection<IDesignFace> faces = bod.Faces;
                                      if (myface == null)
                                      {
                                          double maxArea = 0;
                                          IDesignFace iface = null;
                                          ICollection<IDocObject> selFaces = new List<IDocObject>();
                                          // Keeps the face with the strictly largest area, the
                                          // first one on a tie; that face becomes the unfold
                                          // reference.
                                          foreach (IDesignFace face in faces)
                                          {
                                              double area = face.Area;
                                              if (area > maxArea)
                                              {
                                                  selFaces.Clear();
                                                  iface = face;
                                                  maxArea = area;
                                                  selFaces.Add(face);
                                              }
                                          }
                                          // The face is selected and then read back as a
                                          // DesignFace, which is null if the selection does not
                                          // resolve to one.
                                          if (selFaces.Count > 0) Window.ActiveWindow.ActiveContext.Selection = selFaces;
                                          myface = Window.ActiveWindow.ActiveContext.SingleSelection as DesignFace;
                                      }
                                      IPart pp = bod.Parent;
                                      unfoldResult = pp.Master.SheetMetal.Unfold(myface);
                                  }
                              }
                          }

                          Command.Execute("NewDrawingSheet");
                          DrawingSheet sheet = (DrawingSheet)Window.ActiveWindow.Scene;

                          BoxUV flatViewExtent = BoxUV.Empty;

                          ICollection<DrawingView> sheetViews = sheet.Views;

                          // Takes the first descendant part without checking its type, so the flat
                          // view shows whichever descendant comes first; an empty collection
                          // throws.
                          flatPart = mainPart.GetDescendants<IPart>().ToArray()[0];
                          flatViewPosition = PointUV.Create(sheetViews.ToArray()[1].Extent.Center.U + flatViewExtent.RangeU.Span + 0.2, sheetViews.ToArray()[2].Extent.Center.V);
                          DrawingView flatView = DrawingView.CreateGeneralView(sheet, flatPart.Master, myWindow.HomeProjection, flatViewPosition);
                          flatView.Style = DrawingViewStyle.ShadedWithEdges;
                          // The first datum plane of that part orients the flat view; a part
                          // without datum planes throws here.
                          DatumPlane datumPlane = flatPart.Master.DatumPlanes.ToArray()[0];

                          Frame planeFrame = datumPlane.Shape.Geometry.Frame;
                          // Rotates the active window to face the datum plane so the flat view can
                          // copy its rotation.
                          Window.ActiveWindow.SetProjection(planeFrame, 0.1);
                          Window.ActiveWindow.ZoomExtents();
                          Matrix planeProjection = Window.ActiveWindow.Projection;
                          Matrix isometric = ViewProjection.Isometric;
                          flatView.Projection = planeProjection.Rotation;
                          double scaleView = sheet.ViewScale.Scale;

                          DecimalViewScale newScale = new DecimalViewScale(scaleView / 2);

                          // Same layout as the component path: everything shifts 0.05 left, the
                          // third default view and the isometric view another 0.1, and the scale
                          // is halved.
                          sheet.TranslateViews(sheetViews, VectorUV.Create(-0.05, 0));
                          isometricViewPosition = PointUV.Create(sheetViews.ToArray()[2].Extent.Center.U, sheetViews.ToArray()[1].Extent.Center.V);
                          // The isometric view shows the main part itself rather than a component
                          // master.
                          isometricView = DrawingView.CreateGeneralView(sheet, mainPart, ViewProjection.Isometric, isometricViewPosition);

                          viewList = new List<DrawingView>();
                          viewList.Add(sheetViews.ToArray()[2]);
                          viewList.Add(isometricView);
                          sheet.TranslateViews(viewList, VectorUV.Create(-0.1, 0));
                          sheet.ViewScale = newScale;
                          flatViewExtent = flatView.Extent;

                          datumPlane.SetVisibility(sheet, true);
                          planesToShow.Add(datumPlane);

                          // The note anchor is 0.025 below the flat view's lower edge, using the
                          // extent read after the scale change.
                          notePosition = PointUV.Create(flatViewPosition.U, flatViewPosition.V - flatViewExtent.RangeV.Span / 2 - 0.025);
                          if (Properties.Settings.Default.checkBoxAddUnfolNotes.Equals(true))
                          {
                              string nameT = Properties.Resources.NameText + " : " + mainPart.Name.ToString();
                              string thcknessT = Properties.Resources.ThicknessText + " : " + Math.Round(mainPart.SheetMetal.Thickness * 1000, 2).ToString();
                              // Without a Qty property, qty keeps its starting empty value,
                              // because this path builds a note at most once per run.
                              if (mainPart.CustomProperties.ContainsKey("Qty"))
                              {
                                  qty = mainPart.CustomProperties["Qty"].Value.ToString();
                              }
                              string qtyT = Properties.Resources.QtyText + " : " + qty;

                              txt = nameT + "\r\n" + thcknessT + "\r\n" + qtyT;

                              noteP = Note.Create(sheet, notePosition, LocationPoint.BottomCenter, 0.004, txt);
                              noteP.SetColor(sheet, Color.Red);
                          }

                          Layer layerCote = currentDoc.GetLayer(Properties.Resources.LayerNameDimensionText);
                          Layer layerInterCote = currentDoc.GetLayer(Properties.Resources.LayerNameCotePliageText);
                          Layer layerFoldUp = currentDoc.GetLayer(Properties.Resources.LayerNameBendUpText);
                          Layer layerFoldDown = currentDoc.GetLayer(Properties.Resources.LayerNameBendDownText);

                          layerCote.SetVisible(sheet, true);
                          layerInterCote.SetVisible(sheet, true);
                          layerFoldDown.SetVisible(sheet, true);
                          layerFoldUp.SetVisible(sheet, true);
                      }
                      // A standard main part gets one empty sheet.
                      if (mainPart.Type == PartType.Standard) // If Drawing We Add New Sheet
                      {
                          Command.Execute("NewDrawingSheet");
                      }

                      DrawingSheet sheet2 = (DrawingSheet)Window.ActiveWindow.Scene;

                      // Closes whatever window is active when checkBoxOpenSheet is false; after a
                      // sheet is created, that is the sheet window.
                      Window window = Window.ActiveWindow;

                      if (Properties.Settings.Default.checkBoxOpenSheet.Equals(false))
                      {
                          window.Close();
                      }
                  }
              }
        }

        /// <summary>
        /// Reports whether an object is visible in a window's scene; the scene is cast with as, so
        /// a scene that is not an appearance context passes null to IsVisible.
        /// </summary>
        private static bool IsVisible(IHasVisibility obj, Window window)
        {
            IAppearanceContext context = window.Scene as IAppearanceContext;
            return obj.IsVisible(context);
        }
    }
}
