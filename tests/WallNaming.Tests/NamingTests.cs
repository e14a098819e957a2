/*
 * Drives WallNamingManager directly on fresh sample models to check how copied types are named.
 * Copying makes one new type per level of the walls, adds a counter such as (1) when a name is
 * already taken, and carries a saved suffix mark. The manager refuses to touch types whose names
 * contain the mark 墙体组合*. The file also sorts WallTypeInfo lists with WallTypeInfoComparer and
 * runs the suffix-mark forms with steps queued through Ui.When.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using HYArchitecture;
using RevitHost;
using Xunit;

namespace WallNaming.Tests
{
    /// <summary>The naming rules that 复制 and 直接重命名 rest on, through WallNamingManager.</summary>
    public class NamingTests
    {
        /// <summary>
        /// The category is fixed to 墙体, and the level, structure material and structure thickness
        /// are left empty, so they come from the type and its walls; for 外墙 - 240mm on 1F this
        /// gives 墙体 1F 砌块 240.
        /// </summary>
        private static readonly List<NamingRegularInfo> s_StructureRules = Model.Rules(NamingRegularType.NRT_Categoty, "墙体"
            , NamingRegularType.NRT_Level, "", NamingRegularType.NRT_Struct, "", NamingRegularType.NRT_StructThickness, "");

        [Fact]
        public void CopyMakesOneTypePerLevelNamedByTheRulesAndMovesTheWalls()
        {
            Document doc = Program.BuildSampleModel();
            WallNamingManager manager = Model.Manager(doc);
            WallTypeInfo exterior = new WallTypeInfo(Model.Type(doc, "外墙 - 240mm"), "外墙 - 240mm", 3);
            List<WallTypeInfo> created = new List<WallTypeInfo>();

            // With the model's walls and false, the three 外墙 walls split by level into two new
            // types, two walls on 1F and one on 2F. DeleteOneType then removes the original, which
            // is why 外墙 - 240mm is missing from the counts.
            Assert.True(manager.CopyCreateWallType(exterior, s_StructureRules, manager.GetWallList(), false, ref created));
            Assert.True(manager.DeleteOneType(exterior, ref created));

            Assert.Equal(new[] { "内墙 - 200mm=2", "隔墙 - 100mm=0", "常规 - 300mm=0", "叠层墙 1=1", "幕墙=0", "墙体 1F 砌块 240=2", "墙体 2F 砌块 240=1" }, Model.Counts(doc));
        }

        [Fact]
        public void ATakenNameGetsTheNextCounter()
        {
            Document doc = Program.BuildSampleModel();
            WallNamingManager manager = Model.Manager(doc);
            WallTypeInfo partition = new WallTypeInfo(Model.Type(doc, "隔墙 - 100mm"), "隔墙 - 100mm", 0);
            List<WallTypeInfo> created = new List<WallTypeInfo>();

            for (int i = 0; i < 3; i++)
            {
                // With no walls and true, the name has no level part, giving 墙体 砌块 100; the second
                // and third copies find that name taken and get (1) and then (2).
                Assert.True(manager.CopyCreateWallType(partition, s_StructureRules, new List<Wall>(), true, ref created));
            }

            Assert.Equal(new[] { "墙体 砌块 100", "墙体 砌块 100(1)", "墙体 砌块 100(2)" }, created.Select(t => t.WallTypeName));
        }

        [Fact]
        public void TypesMarkedByRenamingAreNeitherSplitOverLevelsNorDeleted()
        {
            Document doc = Program.BuildSampleModel();
            WallNamingManager manager = Model.Manager(doc);
            // 墙体组合* is the category value the window gives when its description box is ticked. A
            // type whose name carries it is left alone: no copy, no delete and no change in any
            // count.
            WallTypeInfo exterior = new WallTypeInfo(Model.Rename(doc, "外墙 - 240mm", "墙体组合* 外墙"), "墙体组合* 外墙", 3);
            WallTypeInfo partition = new WallTypeInfo(Model.Rename(doc, "隔墙 - 100mm", "墙体组合* 隔墙"), "墙体组合* 隔墙", 0);
            string[] before = Model.Counts(doc);
            List<WallTypeInfo> created = new List<WallTypeInfo>();

            Assert.False(manager.CopyCreateWallType(exterior, s_StructureRules, manager.GetWallList(), false, ref created));
            Assert.False(manager.DeleteOneUselessType(partition));
            Assert.Empty(created);
            Assert.Equal(before, Model.Counts(doc));
        }

        [Fact]
        public void TypesInUseComeFirstNumberedOnesAtTheTop()
        {
            // The wall counts are 0 for B, 1 for A and 2 for C(1); the types are null, so the
            // comparer works here from names and counts alone.
            List<WallTypeInfo> infos = new[] { "B", "A", "C(1)" }.Select((name, i) => new WallTypeInfo(null, name, i)).ToList();

            infos.Sort(new WallTypeInfoComparer());

            Assert.Equal(new[] { "C(1)", "A", "B" }, infos.Select(t => t.FillName));
        }

        [Fact]
        public void SuffixMarksAreEditedSavedAndCarriedIntoNewNames()
        {
            // The list file in the temp folder is removed before and after the test, so the form
            // starts with no marks and the saved marks do not reach other tests.
            string file = Path.GetTempPath() + "SuffixMarkList.txt";
            File.Delete(file);
            List<string> messages = null;
            try
            {
                Ui.When<SuffixMarkSettingForm>(form =>
                {
                    // -甲 and -乙 are added and -甲 at index 0 is changed to -丙. A second -乙 is
                    // refused with a message, the selected -丙 is deleted and -丁 is added, which
                    // leaves -乙, -丁 for OK to save.
                    SetName(form, "btnAddSuffixMark", "-甲");
                    SetName(form, "btnAddSuffixMark", "-乙");
                    Ui.Get<ListBox>(form, "lbSuffixMarkList").SelectedIndex = 0;
                    SetName(form, "btnModifySuffixMark", "-丙");
                    messages = Ui.Messages(() => SetName(form, "btnAddSuffixMark", "-乙", true));
                    Ui.Click(form, "btnDeleteSuffixMark");
                    SetName(form, "btnAddSuffixMark", "-丁");
                    Ui.Click(form, "btnOK");
                });
                // ShowDialog blocks until the steps queued with Ui.When close the form.
                new SuffixMarkSettingForm().ShowDialog();
                Ui.Check();

                Assert.Equal(new[] { "后缀名称已存在！请重新组合！" }, messages);
                Assert.Equal(new[] { "-乙", "-丁" }, SuffixMarkSettingForm.ReadSuffixMarkList());
                Ui.When<SuffixMarkSettingForm>(form =>
                {
                    // A mark that is added and then cancelled is not saved, so the list read back
                    // stays the same.
                    SetName(form, "btnAddSuffixMark", "-戊");
                    Ui.Click(form, "btnCancel");
                });
                new SuffixMarkSettingForm().ShowDialog();
                Ui.Check();
                Assert.Equal(new[] { "-乙", "-丁" }, SuffixMarkSettingForm.ReadSuffixMarkList());
                Document doc = Program.BuildSampleModel();
                WallNamingManager manager = Model.Manager(doc);
                // After the type is renamed to end in the saved mark -乙, its copy keeps that
                // suffix after the name built by the rules.
                WallTypeInfo partition = new WallTypeInfo(Model.Rename(doc, "隔墙 - 100mm", "隔墙-乙"), "隔墙-乙", 0);
                List<WallTypeInfo> created = new List<WallTypeInfo>();
                Assert.True(manager.CopyCreateWallType(partition, s_StructureRules, new List<Wall>(), true, ref created));
                Assert.Equal("墙体 砌块 100-乙", created.Single().WallTypeName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Clicks the button, types the name in the dialog that opens and clicks OK (then Cancel if refused).</summary>
        private static void SetName(SuffixMarkSettingForm form, string button, string name, bool refused = false)
        {
            // The dialog's steps are queued before the click that opens it. When the name is
            // refused the dialog stays open, so a second queued step cancels it.
            Ui.When<SetSuffixNameForm>(dialog =>
            {
                Ui.Get<TextBox>(dialog, "txtSuffixName").Text = name;
                Ui.Click(dialog, "btnOK");
                if (refused) Ui.When<SetSuffixNameForm>(still => Ui.Click(still, "btnCancel"));
            });
            Ui.Click(form, button);
        }
    }
}
