using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitHost;
using Xunit;

namespace WallNaming.Tests
{
    public class NamingTests
    {
        [Fact]
        public void CopyMakesOneTypePerLevelNamedByTheRulesAndMovesTheWalls()
        {
            Document doc = Program.BuildSampleModel();
            WallNamingManager manager = Model.Manager(doc);
            WallTypeInfo exterior = new WallTypeInfo(Model.Type(doc, "外墙 - 240mm"), "外墙 - 240mm", 3);
            List<NamingRegularInfo> rules = Model.Rules(NamingRegularType.NRT_Categoty, "墙体", NamingRegularType.NRT_Level, "1F-2F"
                , NamingRegularType.NRT_Struct, "砌块", NamingRegularType.NRT_StructThickness, "240");
            List<WallTypeInfo> created = new List<WallTypeInfo>();

            Assert.True(manager.CopyCreateWallType(exterior, rules, manager.GetWallList(), false, ref created));
            Assert.True(manager.DeleteOneType(exterior, ref created));

            Assert.Equal(new[] { "内墙 - 200mm=2", "隔墙 - 100mm=0", "常规 - 300mm=0", "叠层墙 1=1", "幕墙=0", "墙体 1F 砌块 240=2", "墙体 2F 砌块 240=1" }, Model.Counts(doc));
        }
    }
}
