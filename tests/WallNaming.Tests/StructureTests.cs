/*
 * Opens the command's window on a fresh sample model, shows the layers of 外墙 - 240mm in the
 * structure grid, and acts on the grid as a user would. The tests move, copy and delete rows,
 * choose functions and materials, and type thicknesses. The grid shows the type's three layers as
 * five rows, with a disabled core boundary row before and after the core. The checks cover both
 * what the grid then shows and the compound structure saved into the type. The last test calls
 * UpdateStructInfos directly with a bad thickness.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RevitHost;
using WelviVio.Controls;
using Xunit;

namespace WallNaming.Tests
{
    /// <summary>What the structure tab (墙类型自动取名) does, run in the window.</summary>
    public class StructureTests
    {
        /// <summary>
        /// Each row reads function|material|thickness in mm, and boundary rows show - and a
        /// disabled material button. Three layers with one shell layer on each side give these five
        /// rows.
        /// </summary>
        private static readonly string[] s_ExteriorLayers = { "面层1[4]|涂料|20", "核心边界（墙）|开端|-|disabled", "结构[支撑][1]|砌块|240"
            , "核心边界（墙）|结束|-|disabled", "面层2[5]|水泥砂浆|20" };

        private static DataGridView ShowLayers(WallNamingManagementForm form, string typeName)
        {
            Ui.Get<TabControl>(form, "m_TabControl").SelectedIndex = 1;
            // Picks the type's item from under whichever root group holds it; Single fails if the
            // name is missing or appears twice.
            Ui.Get<TreeListView>(form, "m_CoordTreeListView").Items.SelectMany(root => root.Items).Single(i => i.Text == typeName).Selected = true;
            return Ui.Get<DataGridView>(form, "m_StructGridVeiw");
        }

        private static string[] Layers(DataGridView grid)
        {
            // The |disabled tag is added only when column 1 is a DataGridViewDisableButtonCell
            // that is turned off, which is how boundary rows differ from layer rows.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))
                + (r.Cells[1] is DataGridViewDisableButtonCell && !((DataGridViewDisableButtonCell)r.Cells[1]).Enabled ? "|disabled" : "")).ToArray();
        }

        /// <summary>Makes the cell current and raises its click, as a click on it does.</summary>
        private static void ClickCell(DataGridView grid, int row, int column)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            // Setting CurrentCell alone does not raise CellClick in WinForms, so the protected
            // OnCellClick is raised by hand.
            Ui.Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(column, row));
        }

        private static void Press(WallNamingManagementForm form, DataGridView grid, int row, string button)
        {
            grid.CurrentCell = grid.Rows[row].Cells[0];
            Ui.Click(form, button);
        }

        /// <summary>Types the thickness of the row and moves the mouse off the box (or, with OnLeave, commits it by the keyboard).</summary>
        private static void TypeThickness(DataGridView grid, int row, string thickness, string leaveEvent = "OnMouseLeave")
        {
            grid.CurrentCell = grid.Rows[row].Cells[2];
            grid.BeginEdit(true);
            // EditingControl exists only after BeginEdit, so the edit has to start before the text
            // is set.
            grid.EditingControl.Text = thickness;
            Ui.Raise(grid.EditingControl, leaveEvent, System.EventArgs.Empty);
        }

        private static void ChooseFunction(WallNamingManagementForm form, DataGridView grid, int row, string function)
        {
            // A click on the function cell is what shows the combo box. An item text that is not
            // in the list gives index -1, which clears the selection instead of failing.
            ClickCell(grid, row, 0);
            ComboBox functions = Ui.Get<ComboBox>(form, "m_StructLayerSelectComBox");
            Assert.True(functions.Visible);
            functions.SelectedIndex = functions.Items.IndexOf(function);
        }

        [Fact]
        public void TheLayersAreShownWithTheCoreBoundariesAndMoveCopyAndDeleteAct()
        {
            string[] shown = null, edited = null;
            Ui.RunCommand(Program.BuildSampleModel(), form =>
            {
                DataGridView grid = ShowLayers(form, "外墙 - 240mm");
                shown = Layers(grid);
                // Row 0 (面层1) moves below the start boundary into the core and row 4 (面层2) moves
                // above the end boundary. The structure row 2 is then copied below itself and row
                // 1, now 面层1, is deleted. This leaves the boundaries around the two structure rows
                // and 面层2.
                Press(form, grid, 0, "_MoveDownWallStructBtn");
                Press(form, grid, 4, "_MoveUpWallStructBtn");
                Press(form, grid, 2, "_CopyDownWallStructBtn");
                Press(form, grid, 1, "_DelOneWallStructBtn");
                edited = Layers(grid);
            });

            Assert.Equal(s_ExteriorLayers, shown);
            Assert.Equal(new[] { "核心边界（墙）|开端|-|disabled", "结构[支撑][1]|砌块|240", "结构[支撑][1]|砌块|240", "面层2[5]|水泥砂浆|20"
                , "核心边界（墙）|结束|-|disabled" }, edited);
        }

        [Fact]
        public void BoundaryRowsAndTheLastStructureLayerAreKept()
        {
            string[] layers = null;
            List<string> messages = null;
            Ui.RunCommand(Program.BuildSampleModel(), form =>
            {
                DataGridView grid = ShowLayers(form, "外墙 - 240mm");
                messages = Ui.Messages(() =>
                {
                    // Row 1 is the start boundary, row 3 the end boundary and row 2 the only
                    // structure layer. Each refusal gives one message in this order and leaves the
                    // grid as it was first shown.
                    Press(form, grid, 1, "_CopyDownWallStructBtn");
                    Press(form, grid, 3, "_DelOneWallStructBtn");
                    Press(form, grid, 2, "_DelOneWallStructBtn");
                });
                layers = Layers(grid);
            });

            Assert.Equal(new[] { "选择层不支持复制操作！", "选择的层不支持删除！", "至少保留一个结构层！" }, messages);
            Assert.Equal(s_ExteriorLayers, layers);
        }

        [Fact]
        public void TypedThicknessesAreChecked()
        {
            string[] layers = null;
            List<string> messages = null;
            Ui.RunCommand(Program.BuildSampleModel(), form =>
            {
                DataGridView grid = ShowLayers(form, "外墙 - 240mm");
                // Row 4 (面层2) becomes 可变, so its thickness shows 可变 and may only be 0.
                ChooseFunction(form, grid, 4, "可变");
                messages = Ui.Messages(() =>
                {
                    // Three values are typed but only two messages come back: 0 on 面层1 is refused
                    // as not above 0, and 5 on the 可变 row is refused. Row 0 still shows 20 at the
                    // end.
                    TypeThickness(grid, 0, "1.5");
                    TypeThickness(grid, 0, "0");
                    TypeThickness(grid, 4, "5");
                });
                // EndEdit closes the edit that is still open, so the rows read back hold the
                // committed values.
                grid.EndEdit();
                layers = Layers(grid);
            });

            Assert.Equal(new[] { "面层1[4]厚度必须为大于0的数值", "可变，厚度必须为0" }, messages);
            Assert.Equal(s_ExteriorLayers.Take(4).Concat(new[] { "可变|水泥砂浆|可变" }), layers);
        }

        [Fact]
        public void EditedLayersAreSavedIntoTheTypeWithTheirCore()
        {
            Document doc = Program.BuildSampleModel();
            Ui.RunCommand(doc, form =>
            {
                DataGridView grid = ShowLayers(form, "外墙 - 240mm");
                ChooseFunction(form, grid, 0, "层 1 [4]");
                ChooseFunction(form, grid, 2, "面层 2 [5]");
                // The material dialog is queued before ClickCell on row 2's material cell opens
                // it. The saved structure shows row 0 saved as Insulation, while row 2 keeps
                // Structure and takes 混凝土.
                Ui.When<Form>(dialog =>
                {
                    dialog.Controls.OfType<ListBox>().Single().SelectedItem = "混凝土";
                    dialog.AcceptButton.PerformClick();
                }, "材质选择");
                ClickCell(grid, 2, 1);
                // Row 4 is committed by moving the mouse off and row 0 through OnLeave, so both
                // ways of ending an edit reach the saved type, as 30 and 25 mm.
                TypeThickness(grid, 4, "30");
                TypeThickness(grid, 0, "25", "OnLeave");
                grid.EndEdit();
                // Copying row 4 adds a second 30 mm 面层2 after it, outside the end boundary.
                Press(form, grid, 4, "_CopyDownWallStructBtn");
                Ui.Click(form, "m_RenameBtn");
            });

            // Widths are stored in feet, so width × 304.8, rounded, gives mm; 240 / 304.8 ft comes
            // back as 240.
            CompoundStructure saved = Model.Type(doc, "外墙 - 240mm").GetCompoundStructure();
            Assert.Equal(new[] { "Insulation 涂料 25", "Structure 混凝土 240", "Finish2 水泥砂浆 30", "Finish2 水泥砂浆 30" }
                , saved.GetLayers().Select(l => l.Function + " " + doc.GetElement(l.MaterialId).Name + " " + System.Math.Round(l.Width * 304.8)));
            // The four layers have the boundaries around the one structure layer. First core index
            // 1 means one exterior shell layer, and last core index 4 - 1 - 2 = 1 means two
            // interior shell layers.
            Assert.Equal(1, saved.GetFirstCoreLayerIndex());
            Assert.Equal(1, saved.GetLastCoreLayerIndex());
        }

        [Fact]
        public void AnInvalidStructureIsRefusedAndTheGridReloaded()
        {
            Document doc = Program.BuildSampleModel();
            string[] layers = null;
            List<string> messages = null;
            Ui.RunCommand(doc, form =>
            {
                DataGridView grid = ShowLayers(form, "外墙 - 240mm");
                // Moving the structure row up past the start boundary leaves no layer between the
                // boundary rows, and the second move keeps it that way.
                Press(form, grid, 2, "_MoveUpWallStructBtn");
                Press(form, grid, 1, "_MoveUpWallStructBtn");
                // Saving that grid is refused with the no-core message and the grid is loaded
                // again from the type, whose structure keeps its core starting at index 1.
                messages = Ui.Messages(() => Ui.Click(form, "m_RenameBtn"));
                layers = Layers(grid);
            });

            Assert.Equal(new[] { "构造复合结构必须至少包含一个核心层" }, messages);
            Assert.Equal(s_ExteriorLayers, layers);
            Assert.Equal(1, Model.Type(doc, "外墙 - 240mm").GetCompoundStructure().GetFirstCoreLayerIndex());
        }
    
        [Theory]
        [InlineData("0", "构造图层中至少有一个图层宽度为0")]
        [InlineData("-5", "构造图层中至少有一个图层宽度为负值")]
        [InlineData("可变", "创建墙校验出错")]
        public void UpdateStructInfosRefusesAnInvalidLayerAndLeavesTheType(string thickness, string expected)
        {
            Document doc = Program.BuildSampleModel();
            WallNamingManager manager = Model.Manager(doc);
            WallTypeInfo exterior = new WallTypeInfo(Model.Type(doc, "外墙 - 240mm"), "外墙 - 240mm", 3);
            // The layer list comes from the type's own compound structure, and row 0 is its 20 mm
            // exterior finish.
            List<StructLayersInfo> layers = manager.GetWallLayerInfoListByType(exterior.ComStructure);
            layers[0].m_Thickness = thickness;
            string message = "";

            // For each bad value UpdateStructInfos returns false with its message, and the type's
            // first layer stays 20 mm.
            Assert.False(manager.UpdateStructInfos(exterior, layers, ref message));
            Assert.Equal(expected, message);
            Assert.Equal(20, System.Math.Round(exterior.ComStructure.GetLayers()[0].Width * 304.8));
        }
    }
}
