// Stand-in for Revit's API (Autodesk.Revit.UI and ApplicationServices): Revit is the host and is not rebuilt.
// The host makes the command data from the document that it has open.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(Document activeDocument)
        {
            Application = new UIApplication(new UIDocument(activeDocument));
        }

        public UIApplication Application { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
        public UIDocument ActiveUIDocument { get; private set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; private set; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>Revit's application; the add-in only imports its namespace.</summary>
    public class Application { }
}
