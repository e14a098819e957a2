/*
 * Gives the tests one way to look up, count and rename wall types in the sample model, and to
 * build the add-in's manager and naming rules on it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace WallNaming.Tests
{
    /// <summary>Reads the stand-in model and makes the add-in's objects on it.</summary>
    internal static class Model
    {
        public static WallType Type(Document doc, string name)
        {
            // Single throws unless exactly one wall type has this name, so a type that was renamed
            // or deleted can no longer be found by its old name.
            return (WallType)new FilteredElementCollector(doc).OfClass(typeof(WallType)).ToElements().Single(t => t.Name == name);
        }

        /// <summary>Each wall type with its wall count, "name=count" in the model's order.</summary>
        public static string[] Counts(Document doc)
        {
            // Walls are collected once and matched to each type by Id; a type with no walls gives
            // name=0, as 幕墙=0 does in the sample model.
            IList<Element> walls = new FilteredElementCollector(doc).OfClass(typeof(Wall)).ToElements();
            return new FilteredElementCollector(doc).OfClass(typeof(WallType)).ToElements()
                .Select(t => t.Name + "=" + walls.Count(w => ((Wall)w).WallType.Id == t.Id)).ToArray();
        }

        public static WallType Rename(Document doc, string name, string newName)
        {
            using (Transaction trans = new Transaction(doc))
            {
                // The type is looked up after Start, and the same WallType object is returned, so
                // a test can wrap it in a WallTypeInfo under its new name.
                trans.Start("Rename");
                WallType type = Type(doc, name);
                type.Name = newName;
                trans.Commit();
                return type;
            }
        }

        public static WallNamingManager Manager(Document doc)
        {
            return new WallNamingManager(new ExternalCommandData(doc));
        }

        /// <summary>The rules as the grid hands them on: the checked ones, with their values.</summary>
        public static List<NamingRegularInfo> Rules(params object[] typesAndValues)
        {
            List<NamingRegularInfo> rules = new List<NamingRegularInfo>();
            // Arguments come in pairs, a NamingRegularType and then its value string; each rule
            // takes its display name from GetRegularName, and empty values are passed on as they
            // are.
            for (int i = 0; i < typesAndValues.Length; i += 2)
            {
                NamingRegularType type = (NamingRegularType)typesAndValues[i];
                rules.Add(new NamingRegularInfo(type, NamingRegularInfo.GetRegularName(type), (string)typesAndValues[i + 1], true, true, true, true));
            }
            return rules;
        }
    }
}
