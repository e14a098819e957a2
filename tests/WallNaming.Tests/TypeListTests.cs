/*
 * Checks types in the command's window tree and uses the buttons of the first tab on a fresh
 * sample model. It then compares the rule grid, the tree rows and the wall counts per type with
 * what each action should give. Copying renames or splits the checked types according to the rule
 * grid, and direct renaming adds a new type. The delete buttons remove unused types and show a
 * message for each case they refuse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RevitHost;
using Xunit;

namespace WallNaming.Tests
{
    /// <summary>What the type list and the first tab do, run in the window.</summary>
    public class TypeListTests
    {
        private static DataGridView Rules(WallNamingManagementForm form)
        {
            return Ui.Get<DataGridView>(form, "m_RenameGridView");
        }

        [Fact]
        public void CheckingATypeFillsTheRulesAndTheBoxSwitchesTheCategory()
        {
            string[] rules = null;
            object category = null;
            Ui.RunCommand(Program.BuildSampleModel(), form =>
            {
                Ui.CheckTypes(form, "外墙 - 240mm");
                // Each row reads checked|rule|value|last flag. Checking 外墙 - 240mm fills the
                // values from the type and its walls, such as 1F-2F for walls on two levels and 涂料
                // 水泥砂浆 for its two finishes.
                rules = Rules(form).Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
                // Ticking m_CheckNeedDescrip turns the category value into 墙体组合*, the mark that
                // NamingTests shows makes the manager leave a type alone.
                Ui.Get<CheckBox>(form, "m_CheckNeedDescrip").Checked = true;
                category = Rules(form).Rows[0].Cells[2].Value;
            });

            Assert.Equal(new[] { "True|类型拼接|墙体|True", "True|区域|任意|False", "True|标高|1F-2F|True", "True|结构层|砌块|True"
                , "True|结构厚度|240|True", "True|面层|涂料 水泥砂浆|True", "True|面层厚度|20 20|True", "False|后缀编码||False" }, rules);
            Assert.Equal("墙体组合*", category);
        }

        [Fact]
        public void CopyRenamesATypeOnOneLevelInPlaceAndRefreshesTheList()
        {
            Document doc = Program.BuildSampleModel();
            ElementId interiorId = Model.Type(doc, "内墙 - 200mm").Id;
            string[] rows = null;
            Ui.RunCommand(doc, form =>
            {
                // All walls of 内墙 - 200mm are on 2F, so copying gives a single new name. The
                // unchanged ElementId shows the type itself was renamed and kept its two walls.
                Ui.CheckTypes(form, "内墙 - 200mm");
                Ui.Click(form, "m_CopyWallTypeBtn");
                rows = Ui.TreeRows(form);
            });

            const string name = "墙体 任意 2F 混凝土 200 水泥砂浆 水泥砂浆 20 20";
            // Only the first five rows, the basic wall group, are compared, and the renamed type
            // appears after the unused ones.
            Assert.Equal(new[] { "墙 5", "  外墙 - 240mm 3", "  常规 - 300mm 0", "  隔墙 - 100mm 0", "  " + name + " 2" }, rows.Take(5));
            Assert.Equal(interiorId, Model.Type(doc, name).Id);
            Assert.Contains(name + "=2", Model.Counts(doc));
        }

        [Fact]
        public void CopyKeepsATypeAndItsWallsWhenItsNewNameIsTaken()
        {
            Document doc = Program.BuildSampleModel();
            Ui.RunCommand(doc, form =>
            {
                Ui.CheckTypes(form, "内墙 - 200mm", "外墙 - 240mm");
                // Rows 3 to 6 (structure, thickness, finish and finish thickness) are unchecked
                // and row 7 already was, so names are built from category, area and level only.
                for (int row = 3; row < 7; row++) Rules(form).Rows[row].Cells[0].Value = false;
                Ui.Click(form, "m_CopyWallTypeBtn");
            });

            // 外墙 - 240mm splits into 墙体 任意 1F with 2 walls and 墙体 任意 2F with 1 wall, and is gone.
            // 内墙 - 200mm would also be named 墙体 任意 2F, which is taken, so it keeps its name and
            // its two walls.
            Assert.Equal(new[] { "内墙 - 200mm=2", "隔墙 - 100mm=0", "常规 - 300mm=0", "叠层墙 1=1", "幕墙=0", "墙体 任意 1F=2", "墙体 任意 2F=1" }
                , Model.Counts(doc));
        }

        [Fact]
        public void DirectRenameAddsATypeNamedByTheRules()
        {
            Document doc = Program.BuildSampleModel();
            string[] rows = null;
            Ui.RunCommand(doc, form =>
            {
                Ui.CheckTypes(form, "外墙 - 240mm");
                // Row 1 is the area rule, and A区 replaces 任意 in the name.
                Rules(form).Rows[1].Cells[2].Value = "A区";
                Ui.Click(form, "_structDirectReNameBtn");
                rows = Ui.TreeRows(form);
            });

            const string name = "墙体 A区 砌块 240 涂料 水泥砂浆 20 20";
            Assert.Contains("  " + name + " 0", rows);
            // The new type has no walls, and the original 外墙 - 240mm keeps all three of its walls.
            Assert.Equal(new[] { "外墙 - 240mm=3", "内墙 - 200mm=2", "隔墙 - 100mm=0", "常规 - 300mm=0", "叠层墙 1=1", "幕墙=0", name + "=0" }, Model.Counts(doc));
        }

        [Fact]
        public void DeleteSelectedRemovesOnlyTheCheckedTypesThatCanGo()
        {
            Document doc = Program.BuildSampleModel();
            Ui.RunCommand(doc, form =>
            {
                // Of the three checked types only 隔墙 - 100mm goes: 外墙 - 240mm has walls, and 幕墙,
                // though unused, is the model's only curtain type.
                Ui.CheckTypes(form, "隔墙 - 100mm", "外墙 - 240mm", "幕墙");
                Ui.Click(form, "m_DelSelWallTypesBtn");
            });

            Assert.Equal(new[] { "外墙 - 240mm=3", "内墙 - 200mm=2", "常规 - 300mm=0", "叠层墙 1=1", "幕墙=0" }, Model.Counts(doc));
        }

        [Fact]
        public void DeleteAllRemovesEveryUnusedTypeButTheLastOfItsKind()
        {
            Document doc = Program.BuildSampleModel();
            string[] rows = null;
            Ui.RunCommand(doc, form =>
            {
                // No type is checked, yet 隔墙 and 常规 are removed and 幕墙 stays as the only curtain
                // type. The tree drops those two rows and keeps the wall totals of each group.
                Ui.Click(form, "m_DelAllNotUsedWallTypesBtn");
                rows = Ui.TreeRows(form);
            });

            Assert.Equal(new[] { "外墙 - 240mm=3", "内墙 - 200mm=2", "叠层墙 1=1", "幕墙=0" }, Model.Counts(doc));
            Assert.Equal(new[] { "墙 5", "  内墙 - 200mm 2", "  外墙 - 240mm 3", "其他墙 1", "  叠层墙 1 1", "叠层墙面替换 0", "  幕墙 0" }, rows);
        }

        [Fact]
        public void HarmlessMistakesShowTheirMessages()
        {
            Document doc = Program.BuildSampleModel();
            List<string> messages = null;
            Ui.RunCommand(doc, form => messages = Ui.Messages(() =>
            {
                // Each step gives one message: deleting with nothing checked, deleting a checked
                // type that has walls, and copying with every rule row unchecked. Afterward the
                // counts still match a fresh sample model.
                Ui.Click(form, "m_DelSelWallTypesBtn");
                Ui.CheckTypes(form, "外墙 - 240mm");
                Ui.Click(form, "m_DelSelWallTypesBtn");
                foreach (DataGridViewRow row in Rules(form).Rows) row.Cells[0].Value = false;
                Ui.Click(form, "m_CopyWallTypeBtn");
            }));

            Assert.Equal(new[] { "请选择需要删除的墙类型", "选择的类型在模型中都有使用，无法删除", "取名规则都设为不可用，请至少选择一项" }, messages);
            Assert.Equal(Model.Counts(Program.BuildSampleModel()), Model.Counts(doc));
        }
    }
}
