// Stand-in for Revit, the host program (not rebuilt): it does Revit's part at the start and no more.
// It builds a sample model in the stand-in API, reads the add-in manifest WallNaming.addin from its
// folder, creates the command class that it names, runs it on the model as the active document,
// prints the Result and the message, and then each wall type with its wall count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        [STAThread]
        public static int Main()
        {
            Document doc = BuildSampleModel();
            string message = "";
            Result result = RunCommand(doc, AppDomain.CurrentDomain.BaseDirectory, ref message);
            Console.WriteLine("Result: " + result + (message == "" ? "" : " (" + message + ")"));
            IList<Element> walls = new FilteredElementCollector(doc).OfClass(typeof(Wall)).ToElements();
            foreach (Element wallType in new FilteredElementCollector(doc).OfClass(typeof(WallType)).ToElements())
            {
                Console.WriteLine(wallType.Name + ": " + walls.Count(w => ((Wall)w).WallType.Id == wallType.Id));
            }
            return result == Result.Failed ? 1 : 0;
        }

        /// <summary>Runs the command that the manifest in the folder names, as Revit does.</summary>
        public static Result RunCommand(Document doc, string folder, ref string message)
        {
            // Only the first AddIn entry whose Type is Command is used; Revit loads every entry of
            // the manifest.
            XElement addIn = XDocument.Load(Path.Combine(folder, "WallNaming.addin")).Root.Elements("AddIn")
                .First(a => (string)a.Attribute("Type") == "Command");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
            IExternalCommand command = (IExternalCommand)assembly.CreateInstance((string)addIn.Element("FullClassName"));
            // The ElementSet goes in empty and is never read afterwards; Revit highlights the
            // elements left in it when a command fails.
            return command.Execute(new ExternalCommandData(doc), ref message, new ElementSet());
        }

        /// <summary>
        /// Three levels, four materials, four basic wall types (finishes outside the core, one structure
        /// layer inside), a stacked and a curtain type; walls of one type on two levels, of another on one.
        /// </summary>
        public static Document BuildSampleModel()
        {
            Document doc = new Document();
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("Sample model");
                Level level1 = new Level(doc, "1F", 0);
                Level level2 = new Level(doc, "2F", 3000 / 304.8);
                new Level(doc, "3F", 6000 / 304.8);
                Material concrete = new Material(doc, "混凝土");
                Material block = new Material(doc, "砌块");
                Material paint = new Material(doc, "涂料");
                Material mortar = new Material(doc, "水泥砂浆");
                WallType exterior = BasicWallType(doc, "外墙 - 240mm", paint, block, 240, mortar, 20);
                WallType interior = BasicWallType(doc, "内墙 - 200mm", mortar, concrete, 200, mortar, 20);
                BasicWallType(doc, "隔墙 - 100mm", paint, block, 100, paint, 10);
                BasicWallType(doc, "常规 - 300mm", mortar, concrete, 300, mortar, 20);
                WallType stacked = new WallType(doc, "叠层墙 1", WallKind.Stacked, null);
                new WallType(doc, "幕墙", WallKind.Curtain, null);
                new Wall(doc, exterior, level1);
                new Wall(doc, exterior, level1);
                new Wall(doc, exterior, level2);
                new Wall(doc, interior, level2);
                new Wall(doc, interior, level2);
                new Wall(doc, stacked, level1);
                trans.Commit();
            }
            return doc;
        }

        /// <summary>A basic wall type: exterior finish, core structure, interior finish (thicknesses in mm).</summary>
        public static WallType BasicWallType(Document doc, string name, Material exteriorFinish, Material structure
            , double structureMm, Material interiorFinish, double finishMm)
        {
            CompoundStructure layers = CompoundStructure.CreateSimpleCompoundStructure(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(finishMm / 304.8, MaterialFunctionAssignment.Finish1, exteriorFinish.Id),
                new CompoundStructureLayer(structureMm / 304.8, MaterialFunctionAssignment.Structure, structure.Id),
                new CompoundStructureLayer(finishMm / 304.8, MaterialFunctionAssignment.Finish2, interiorFinish.Id),
            });
            layers.SetNumberOfShellLayers(ShellLayerType.Exterior, 1);
            layers.SetNumberOfShellLayers(ShellLayerType.Interior, 1);
            return new WallType(doc, name, WallKind.Basic, layers);
        }
    }
}
