namespace OblaLio.Api.V241 {
    internal class DrawingSheetStatic : RemoteStatic {
        private static DrawingSheetStatic instance;
        public static DrawingSheetStatic Instance {
            get {
                // The instance is built by SingleCall.Create on first access and reused by later
                // calls.
                return instance ?? (instance = SingleCall.Create<DrawingSheetStatic>());
            }
        }
        public DrawingSheet Create(OblaLio.Api.V241.Document doc, double width, double height) {
            // The arguments are checked on the calling thread, so bad input fails before any write
            // access is requested.
            Argument.ObjectIsNotNull("doc", doc);
            Argument.LengthIsPositive("width", width);
            Argument.LengthIsPositive("height", height);
            // The delegate runs on the main thread with write access, and its wrapped sheet is
            // returned to the caller.
            return RemoteObject.Result<DrawingSheet>(RemoteObject.Access.Write, RemoteObject.UseThread.Main, delegate {
                OblaLio.Drawing.Drawing drawing = OblaLio.Drawing.Drawing.DemandDrawing(Design.GetDesign(DocManager.Instance.GetContext(Document.Unwrap("doc", doc))));
                return DrawingSheet.Wrap(OblaLio.Drawing.DrawingSheetFactory.CreateSimpleDrawingSheet(drawing, width, height));
            });
        }
    }
}
