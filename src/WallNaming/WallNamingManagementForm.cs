/*
 * Lets the user review, delete, rename and restructure the wall types of a Revit document through
 * a dialog backed by a WallNamingManager. The left tree lists each WallTypeInfo under one of three
 * roots, and each child's Tag holds its index in m_WallTypeInfoList, so every change to that list
 * is followed by a tree rebuild. Checked tree items drive the first tab, where naming rules are
 * derived from the checked types and used to copy or rename them. The single highlighted item
 * drives the second tab, where its layers are edited in m_StructLayerInfoList and saved back
 * through the manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using WelviVio.Controls;
using HYArchMethodLibrary.Utils.SelectMaterial;
using System.Collections;
using System.Linq;
using HYArchMethodLibrary;
using Form = System.Windows.Forms.Form;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
namespace WallNaming
{
    public class WallNamingManagementForm : Form
    {
        #region 公共成员

        /// <summary>
        /// Keeps the caller's list object itself rather than a copy, so deletions and additions
        /// made here are visible to whoever passed it in.
        /// </summary>
        public WallNamingManagementForm(WallNamingManager namingManager, List<WallTypeInfo> wallTypeInfoList)
        {
            // Created before the controls are built so that handlers reading the layer list see an
            // empty list rather than null before any type is chosen.
            m_StructLayerInfoList = new List<StructLayersInfo>();

            m_NamingManager = namingManager;
            m_WallTypeInfoList = wallTypeInfoList;

            InitializeComponent();
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// Runs once when the form is shown: fills the tree from m_WallTypeInfoList and starts on
        /// the naming tab with the layer-name combo box hidden.
        /// </summary>
        private void OnFormLoad(Object sender, EventArgs e)
        {
            Icon = WelviVio.LIB.Resource.WelviVioIcon;

            // Index 0 is tabPage2, the naming-rule tab, because InitializeComponent adds tabPage2
            // to the tab control before tabPage1.
            m_TabControl.SelectedIndex = 0;

            m_StructLayerSelectComBox.Visible = false;

            // 查找墙类型
            UpdateExistWallTypes();
        }

        /// <summary>
        /// The layer tab (index 1) follows the highlighted tree item, so highlight changes only
        /// matter there; check changes are handled separately for the naming tab.
        /// </summary>
        private void OnCoordTreeListViewSelectionChanged(Object sender, EventArgs e)
        {
            if (m_TabControl.SelectedIndex == 1)
            {
                UpdateStructList();
            }
        }

        /// <summary>
        /// The naming tab (index 0) is driven by checked items, so only check changes refresh it.
        /// </summary>
        private void OnCoordTreeListViewItemCheck(Object sender, ItemCheckedEventArgs e)
        {
            if (m_TabControl.SelectedIndex == 0)
            {
                UpdateStructList();
            }
        }

        /// <summary>
        /// Deletes the checked types that no wall instance uses; types with a nonzero ElementsCount
        /// are skipped without a message of their own.
        /// </summary>
        private void OnDelOneWallType(Object sender, EventArgs e)
        {
            // 判断模型中是否在使用
            List<int> SelContainter = _GetSelectWallIndex();
            if (SelContainter.Count == 0)
            {
                HYMessageBox.Show("请选择需要删除的墙类型");
                return;
            }

            // Descending order keeps pending indexes valid: with checked indexes 2 and 5, removing
            // 5 first leaves index 2 pointing at the same entry.
            SelContainter.Sort();
            SelContainter.Reverse(); // 由于是索引，需要反向删除

            int DeleteCount = 0;
            foreach (int Index in SelContainter)
            {
                // A type still placed in the model is left alone; ElementsCount is the per-type
                // instance count shown in the tree.
                if (m_WallTypeInfoList[Index].ElementsCount > 0)
                {
                    continue;
                }

                // The list entry is removed only when the manager reports success, so the list
                // keeps matching the document.
                if (m_NamingManager.DeleteOneUselessType(m_WallTypeInfoList[Index]))
                {
                    m_WallTypeInfoList.RemoveAt(Index);
                    DeleteCount++;
                }
            }

            // Reached when every checked type was skipped or the manager refused all of them; the
            // tree is then left as it was.
            if (DeleteCount == 0 && SelContainter.Count > 0)
            {
                HYMessageBox.Show("选择的类型在模型中都有使用，无法删除");
                return;
            }

            // 更新类型组
            UpdateExistWallTypes();
        }

        /// <summary>
        /// Lets the manager remove every unused type in one pass; it receives the field by
        /// reference, so it may shrink or replace the list, and success is judged only by the
        /// change in Count.
        /// </summary>
        private void OnDelNotUsedWallTypes(Object sender, EventArgs e)
        {
            // 判断模型中是否在使用
            int delFrontNum = m_WallTypeInfoList.Count;

            m_NamingManager.DeleteAllUselessType(ref m_WallTypeInfoList);

            int delAfterNum = m_WallTypeInfoList.Count;

            // Equal counts mean nothing was removed, e.g. 12 types before and 12 after, so the
            // tree is not rebuilt.
            if (delAfterNum == delFrontNum)
            {
                HYMessageBox.Show("选择的类型在模型中都有使用，无法删除");
                return;
            }

            // 更新类型组
            UpdateExistWallTypes();
        }

        /// <summary>
        /// Saves the edited layer list of the one highlighted type through the manager; a
        /// highlighted root with several children yields several indexes and is ignored.
        /// </summary>
        private void OnChangeStructInfo(Object sender, EventArgs e)
        {
            // 判断是否有选中项
            List<int> listSelsectedIndex = _GetSelectedIndexsOfStruct();

            if (listSelsectedIndex.Count != 1)
            {
                return;
            }

            int SIndex = listSelsectedIndex[0];

            string strError = "";
            // m_StructLayerInfoList holds the user's edits from the layer grid; on failure the
            // grid is reloaded from the type's stored structure, discarding those edits.
            if (!m_NamingManager.UpdateStructInfos(m_WallTypeInfoList[SIndex], m_StructLayerInfoList, ref strError))
            {
                HYMessageBox.Show(strError);

                _UpdateStructWalls(SIndex);
            }

            // Hidden on both paths so the floating combo box cannot stay over a row that no longer
            // matches.
            m_StructLayerSelectComBox.Visible = false;
        }

        /// <summary>
        /// Creates new rule-named types from each checked type, removes each original the manager
        /// confirms it deleted, then appends the new types.
        /// </summary>
        private void OnCopyCreateNewWallType(Object sender, EventArgs e)
        {
            // 判断是否有选中项
            List<int> SelContainter = _GetSelectWallIndex();
            if (SelContainter.Count == 0)
            {
                return;
            }

            // Descending order matters because originals are removed by index inside the loop.
            SelContainter.Sort();
            SelContainter.Reverse(); // 由于是索引，需要反向删除

            // Every wall in the model is handed to CopyCreateWallType here; OnDirectRename passes
            // an empty list instead.
            List<Wall> _WallList = m_NamingManager.GetWallList();       // 获取模型中所有墙列表
            #region 获取取名规则
            // _GetNamingRegulars returns only checked rows, so this count is zero exactly when no
            // rule row is checked.
            List<NamingRegularInfo> _NamingConditions = _GetNamingRegulars();
            int namingRegularNum = 0;
            foreach (NamingRegularInfo regularInfoTemp in _NamingConditions)
            {
                if (regularInfoTemp.m_Checked)
                {
                    namingRegularNum++;
                }
            }
            if (namingRegularNum == 0)
            {
                HYMessageBox.Show("取名规则都设为不可用，请至少选择一项");

                return;
            }
            #endregion

            // 遍历每个要转换的类型列表
            List<WallTypeInfo> typesCreated = new List<WallTypeInfo>();
            // typesCreated is one list shared across iterations and filled by reference, so after
            // any earlier success its Count stays above zero for later types as well.
            foreach (int Index in SelContainter)
            {
                bool isCreated = m_NamingManager.CopyCreateWallType(m_WallTypeInfoList[Index], _NamingConditions, _WallList, false, ref typesCreated);

                if (isCreated && typesCreated.Count > 0)
                {
                    // The original leaves the list only when the manager confirms it deleted that
                    // type; the manager also receives typesCreated by reference.
                    if (m_NamingManager.DeleteOneType(m_WallTypeInfoList[Index], ref typesCreated))
                    {
                        m_WallTypeInfoList.RemoveAt(Index);
                    }
                }
            }

            // 更新类型组
            m_WallTypeInfoList.AddRange(typesCreated);

            // New types are appended after the loop, so they never shift the descending removals;
            // the rebuild then assigns fresh Tag indexes.
            UpdateExistWallTypes();
        }

        /// <summary>
        /// Rebuilds the tree from scratch so that each child's Tag equals its current index in
        /// m_WallTypeInfoList; the selection helpers turn Tags back into indexes, so this must run
        /// after any change to that list.
        /// </summary>
        private void UpdateExistWallTypes()
        {
            m_CoordTreeListView.Items.Clear();

            TreeListViewItem itemRoot1 = TreeListViewEditor.AddRootItem("墙", 0, m_CoordTreeListView);

            TreeListViewItem itemRoot2 = TreeListViewEditor.AddRootItem("其他墙", 0, m_CoordTreeListView);

            TreeListViewItem itemRoot3 = TreeListViewEditor.AddRootItem("叠层墙面替换", 0, m_CoordTreeListView);

            int itemChidNum1 = 0;
            int itemChidNum2 = 0;
            int itemChidNum3 = 0;
            for (int j = 0; j < m_WallTypeInfoList.Count; j++)
            {
                WallTypeInfo wallTypeInfo = m_WallTypeInfoList[j];

                // Basic types go under the first root, Stacked under the second, and every other
                // kind under the third.
                TreeListViewItem itemRootTemp = itemRoot3;
                if (wallTypeInfo.TheWallKind == WallKind.Basic)
                {
                    itemRootTemp = itemRoot1;
                    // Each root sums ElementsCount of its children; e.g. Basic types with 3 and 0
                    // instances give the first root a count of 3.
                    itemChidNum1 += wallTypeInfo.ElementsCount;
                }
                else if (wallTypeInfo.TheWallKind == WallKind.Stacked)
                {
                    itemRootTemp = itemRoot2;
                    itemChidNum2 += wallTypeInfo.ElementsCount;
                }
                else
                {
                    itemChidNum3 += wallTypeInfo.ElementsCount;
                }

                TreeListViewItem itemChild = TreeListViewEditor.AddItem(wallTypeInfo.FillName, 1, itemRootTemp);

                TreeListViewEditor.AddColumnItem(wallTypeInfo.ElementsCount.ToString(), itemChild);
                // The list index, not the type id, is stored; it is only valid until the list next
                // changes.
                itemChild.Tag = j;
            }

            TreeListViewEditor.AddColumnItem(itemChidNum1.ToString(), itemRoot1);
            // A root whose children have no instances at all switches to image 1, the image used
            // for child items.
            if (itemChidNum1 == 0)
            {
                itemRoot1.ImageIndex = 1;
            }

            TreeListViewEditor.AddColumnItem(itemChidNum2.ToString(), itemRoot2);
            if (itemChidNum2 == 0)
            {
                itemRoot2.ImageIndex = 1;
            }

            TreeListViewEditor.AddColumnItem(itemChidNum3.ToString(), itemRoot3);
            if (itemChidNum3 == 0)
            {
                itemRoot3.ImageIndex = 1;
            }
        }

        /// <summary>
        /// Switching tabs changes which tree state drives the right-hand panel, so that panel is
        /// refreshed.
        /// </summary>
        private void OnChangeTabs(Object sender, EventArgs e)
        {
            UpdateStructList();
        }

        /// <summary>
        /// Refreshes the visible tab: the naming tab from the checked types, the layer tab from the
        /// single highlighted type.
        /// </summary>
        private void UpdateStructList()
        {
            if (m_TabControl.SelectedIndex == 0)
            {
                List<int> listOfIndex = _GetSelectWallIndex();
                _UpdateRenameSetting(listOfIndex);
            }
            else
            {
                // Any open layer-name combo box belongs to the old selection, so it is hidden
                // first.
                m_StructLayerSelectComBox.Visible = false;

                List<int> listSelsectedIndex = _GetSelectedIndexsOfStruct();
                // -1 disables the layer grid and the save button when zero or several types are
                // highlighted.
                if (listSelsectedIndex.Count != 1)
                {
                    _UpdateStructWalls(-1);
                    return;
                }
                int SIndex = listSelsectedIndex[0];

                _UpdateStructWalls(SIndex);
            }
        }

        /// <summary>
        /// Derives the default rule values for the checked types; Containter must hold at least one
        /// index. The first type seeds each value and every further type is compared field by
        /// field, a mismatch replacing that value with a fixed literal. A non-Basic type ends the
        /// work early, leaving the values gathered so far and the caller's empty strings for the
        /// rest.
        /// </summary>
        private void _UpdateRenameSetting(List<int> Containter, ref string strCategory, ref string strLevels, ref string strMaterial, ref string strThickness, ref string strFinish, ref string strFinishThickness)
        {
            // Set before any early return, so the category value is filled even when the first
            // type is not Basic.
            strCategory = (false == m_CheckNeedDescrip.Checked) ? "墙体" : "墙体组合*";

            List<Wall> walls = m_NamingManager.GetWallList();
            // Only Basic types have a compound structure to read here.
            if (m_WallTypeInfoList[Containter[0]].TheWallKind != WallKind.Basic)
            {
                return;
            }
            strLevels = Levels2Str(m_NamingManager.GetLevelsInfo(m_WallTypeInfoList[Containter[0]].WallTypeId, walls));

            // Thickness is the width of the layer the manager picks, in millimetres, or empty when
            // it returns null.
            CompoundStructureLayer structureTemp = m_NamingManager.GetWallStructLayerInfo(m_WallTypeInfoList[Containter[0]].ComStructure);
            strMaterial = m_NamingManager.GetMaterialName(structureTemp);
            strThickness = "";
            if (structureTemp != null)
            {
                // Revit stores widths in feet; e.g. a width of 0.5 gives 152.4, formatted as
                // "152.4".
                strThickness = FeetToMillimeter(structureTemp.Width).ToString();
            }

            m_NamingManager.GetWallFinishLayerInfo(m_WallTypeInfoList[Containter[0]].ComStructure, ref strFinish, ref strFinishThickness);

            // Starts at 1 because index 0 seeded the values.
            for (int i = 1; i < Containter.Count; i++)
            {
                if (m_WallTypeInfoList[Containter[i]].TheWallKind != WallKind.Basic)
                {
                    return;
                }

                CompoundStructureLayer structureTemp2 = m_NamingManager.GetWallStructLayerInfo(m_WallTypeInfoList[Containter[i]].ComStructure);
                string strMaterialTemp = m_NamingManager.GetMaterialName(structureTemp2);
                // Values are compared as exact strings, so thicknesses of 152.4 and 152.40001 mm
                // count as different.
                if (strMaterial.CompareTo(strMaterialTemp) != 0)
                {
                    strMaterial = "混凝土";
                }

                string strThicknessTemp = "";
                if (structureTemp2 != null)
                {
                    strThicknessTemp = FeetToMillimeter(structureTemp2.Width).ToString();
                }
                if (strThickness.CompareTo(strThicknessTemp) != 0)
                {
                    strThickness = "混凝土";
                }

                string strFinishTemp = "";
                string strFinishThicknessTemp = "";
                m_NamingManager.GetWallFinishLayerInfo(m_WallTypeInfoList[Containter[i]].ComStructure, ref strFinishTemp, ref strFinishThicknessTemp);
                if (strFinish.CompareTo(strFinishTemp) != 0)
                {
                    strFinish = "混凝土";
                }
                if (strFinishThickness.CompareTo(strFinishThicknessTemp) != 0)
                {
                    strFinishThickness = "混凝土";
                }

                // Levels are compared as the joined string, so the same levels returned in another
                // order count as a mismatch.
                string strLevelsTemp = Levels2Str(m_NamingManager.GetLevelsInfo(m_WallTypeInfoList[Containter[i]].WallTypeId, walls));
                if (strLevels.CompareTo(strLevelsTemp) != 0)
                {
                    strLevels = "混凝土";
                }
            }
        }

        /// <summary>
        /// Joins level names with hyphens in list order, e.g. levels named 1F and 2F give "1F-2F";
        /// an empty list gives an empty string.
        /// </summary>
        private string Levels2Str(List<Level> levels)
        {
            string strReturn = "";

            int i = 0;
            foreach (Level l in levels)
            {
                if (i == 0)
                {
                    strReturn = l.Name;
                }
                else
                {
                    strReturn = strReturn + "-" + l.Name;
                }
                i++;
            }

            return strReturn;
        }

        /// <summary>
        /// Converts Revit's internal feet to millimetres; 1 ft is exactly 304.8 mm, so 0.25 ft
        /// becomes 76.2.
        /// </summary>
        private double FeetToMillimeter(double valueInFeet)
        {
            return valueInFeet * 304.8;     // 1英尺=304.8毫米
        }

        /// <summary>
        /// Rebuilds the naming-rule grid for the checked types, one row per rule in a fixed order.
        /// _GetNamingRegulars turns each row's position back into a NamingRegularType, so the row
        /// order here must follow that enum's numeric order, and the category row must stay first
        /// for OnChangeNeedDescrip.
        /// </summary>
        private void _UpdateRenameSetting(List<int> Containter)
        {
            m_RenameGridView.Rows.Clear();
            // With nothing checked the grid stays empty, which also keeps _UpdateRenameSetting
            // from reading Containter[0].
            if (Containter.Count == 0)
            {
                return;
            }

            string strCatergory = "";
            string strLevels = "";
            string strMaterial = "";
            string strThickness = "";
            string strFinish = "";
            string strFinishThickness = "";


            // Fills the six strings; any left empty come from a non-Basic type ending that method
            // early.
            _UpdateRenameSetting(Containter, ref strCatergory, ref strLevels, ref strMaterial, ref strThickness, ref strFinish, ref strFinishThickness);


            List<NamingRegularInfo> namingRegularInfoList = new List<NamingRegularInfo>();

            /*
             * 族类型
             */
            string namingRegularName = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Categoty);
            NamingRegularInfo namingRegularInfoTemp = new NamingRegularInfo(NamingRegularType.NRT_Categoty, namingRegularName, strCatergory, true, true, true, true);
            namingRegularInfoList.Add(namingRegularInfoTemp);

            /*
             * 区间
             */
            string namingRegularName2 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Region);
            NamingRegularInfo namingRegularInfoTemp2 = new NamingRegularInfo(NamingRegularType.NRT_Region, namingRegularName2, "任意", true, false, false, true);
            namingRegularInfoList.Add(namingRegularInfoTemp2);

            /*
             * 层名称
             */
            string namingRegularName3 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Level);
            // An empty level string, such as for a non-Basic first type, makes the level row start
            // unchecked.
            bool canUse = true;
            if (strLevels.CompareTo("") == 0)
            {
                canUse = false;
            }
            NamingRegularInfo namingRegularInfoTemp3 = new NamingRegularInfo(NamingRegularType.NRT_Level, namingRegularName3, strLevels, canUse, true, true, true);
            namingRegularInfoList.Add(namingRegularInfoTemp3);

            /*
             * 结构材质
             */
            string namingRegularName4 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Struct);
            NamingRegularInfo namingRegularInfoTemp4 = new NamingRegularInfo(NamingRegularType.NRT_Struct, namingRegularName4, strMaterial, true, true, true, true);
            namingRegularInfoList.Add(namingRegularInfoTemp4);

            /*
             * 结构厚度
             */
            string namingRegularName5 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_StructThickness);
            NamingRegularInfo namingRegularInfoTemp5 = new NamingRegularInfo(NamingRegularType.NRT_StructThickness, namingRegularName5, strThickness, true, true, true, true);
            namingRegularInfoList.Add(namingRegularInfoTemp5);

            /*
             * 面层名称
             */
            canUse = true;
            // Without a finish layer string both finish rows start unchecked.
            if (strFinish.CompareTo("") == 0)
            {
                canUse = false;
            }
            string namingRegularName6 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Finish);
            NamingRegularInfo namingRegularInfoTemp6 = new NamingRegularInfo(NamingRegularType.NRT_Finish, namingRegularName6, strFinish, canUse, false, canUse, false);
            namingRegularInfoList.Add(namingRegularInfoTemp6);

            /*
             * 面层厚度
             */
            canUse = true;
            if (strFinishThickness.CompareTo("") == 0)
            {
                canUse = false;
            }
            string namingRegularName7 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_FinishThickness);
            NamingRegularInfo namingRegularInfoTemp7 = new NamingRegularInfo(NamingRegularType.NRT_FinishThickness, namingRegularName7, strFinishThickness, canUse, false, canUse, false);
            namingRegularInfoList.Add(namingRegularInfoTemp7);

            /*
             * 后缀名称
             */
            string namingRegularName8 = NamingRegularInfo.GetRegularName(NamingRegularType.NRT_Suffix);
            // The suffix row starts unchecked with an empty value.
            NamingRegularInfo namingRegularInfoTemp8 = new NamingRegularInfo(NamingRegularType.NRT_Suffix, namingRegularName8, "", false, false, false, true);
            namingRegularInfoList.Add(namingRegularInfoTemp8);

            // Each row gets four cells in the grid's column order: the participate checkbox, the
            // rule name, the value and the auto checkbox; read-only cells are greyed.
            foreach (NamingRegularInfo namingRegularInfo in namingRegularInfoList)
            {
                DataGridViewRow rowTemp = new DataGridViewRow();

                DataGridViewCheckBoxCell checkCellTemp = new DataGridViewCheckBoxCell();
                checkCellTemp.Value = namingRegularInfo.m_Checked;
                rowTemp.Cells.Add(checkCellTemp);

                DataGridViewTextBoxCell nameCellTemp = new DataGridViewTextBoxCell();
                nameCellTemp.Value = namingRegularInfo.m_RegularName;
                rowTemp.Cells.Add(nameCellTemp);
                rowTemp.Cells[1].Style.BackColor = Color.Gainsboro;

                DataGridViewTextBoxCell valueCellTemp = new DataGridViewTextBoxCell();
                valueCellTemp.Value = namingRegularInfo.m_RegularValue;
                rowTemp.Cells.Add(valueCellTemp);
                // Value and auto cells are locked per rule using the flags stored on the
                // NamingRegularInfo.
                rowTemp.Cells[2].ReadOnly = namingRegularInfo.m_ValueReadOnly;
                if (namingRegularInfo.m_ValueReadOnly)
                {
                    rowTemp.Cells[2].Style.BackColor = Color.Gainsboro;
                }

                DataGridViewCheckBoxCell autoCheckCellTemp = new DataGridViewCheckBoxCell();
                autoCheckCellTemp.Value = namingRegularInfo.m_AutoName;
                rowTemp.Cells.Add(autoCheckCellTemp);
                rowTemp.Cells[3].ReadOnly = namingRegularInfo.m_AutoNameReadOnly;
                if (namingRegularInfo.m_AutoNameReadOnly)
                {
                    rowTemp.Cells[3].Style.BackColor = Color.Gainsboro;
                }

                m_RenameGridView.Rows.Add(rowTemp);
            }
        }

        /// <summary>
        /// Shows the layers of one type in the layer grid, or disables the grid and the save button
        /// for index -1 or a non-Basic type.
        /// </summary>
        private void _UpdateStructWalls(int index)
        {
            if (index == -1)
            {
                m_StructGridVeiw.Enabled = false;
                m_RenameBtn.Enabled = false;
                m_StructGridVeiw.Rows.Clear();
                return;
            }

            if (m_WallTypeInfoList[index].TheWallKind == WallKind.Basic)
            {
                m_StructGridVeiw.Enabled = true;
                m_RenameBtn.Enabled = true;
            }
            else
            {
                m_StructGridVeiw.Enabled = false;
                m_RenameBtn.Enabled = false;
                m_StructGridVeiw.Rows.Clear();
                return;
            }

            // Replaced with a fresh list from the manager; grid rows map to this list one-to-one
            // by index from here on.
            m_StructLayerInfoList.Clear();
            // 更新结构层列表
            m_StructLayerInfoList = m_NamingManager.GetWallLayerInfoListByType(m_WallTypeInfoList[index].ComStructure);

            // Row 0 is preselected so the move, copy and delete buttons have a target straight
            // away.
            _UpdateStructWallsDetail(0);
        }

        /// <summary>
        /// Redraws every layer row from m_StructLayerInfoList, then selects the first cell of row
        /// index if that row exists.
        /// </summary>
        private void _UpdateStructWallsDetail(int index)
        {
            m_StructGridVeiw.Rows.Clear();
            // 更新所有的结构层列表
            foreach (StructLayersInfo structLayersInfoTemp in m_StructLayerInfoList)
            {
                DataGridViewRow rowTemp = new DataGridViewRow();

                DataGridViewTextBoxCell nameCellTemp = new DataGridViewTextBoxCell();
                nameCellTemp.Value = structLayersInfoTemp.m_Name;
                rowTemp.Cells.Add(nameCellTemp);


                DataGridViewButtonCell buttonCellTemp = null;
                // Entries with no CompoundStructureLayer get a disabled material button and a
                // read-only grey row; copy and delete also refuse them.
                if (structLayersInfoTemp.m_StructureLayer == null)
                {
                    buttonCellTemp = new DataGridViewDisableButtonCell();
                    (buttonCellTemp as DataGridViewDisableButtonCell).Enabled = false;
                }
                else
                {
                    buttonCellTemp = new DataGridViewButtonCell();
                }
                buttonCellTemp.Value = structLayersInfoTemp.m_MaterialName;
                rowTemp.Cells.Add(buttonCellTemp);

                DataGridViewTextBoxCell thicknessCellTemp = new DataGridViewTextBoxCell();
                thicknessCellTemp.Value = structLayersInfoTemp.m_Thickness;
                rowTemp.Cells.Add(thicknessCellTemp);

                if (structLayersInfoTemp.m_StructureLayer == null)
                {
                    rowTemp.ReadOnly = true;
                    rowTemp.DefaultCellStyle.BackColor = Color.LightGray;
                }

                m_StructGridVeiw.Rows.Add(rowTemp);
            }

            // Out-of-range indexes select nothing, e.g. after deleting the last row the index
            // equals RowCount.
            if (index > -1 && index < m_StructGridVeiw.RowCount)
            {
                m_StructGridVeiw.Rows[index].Cells[0].Selected = true;
            }
        }

        /// <summary>
        /// Returns the list indexes of the checked child items in the order CheckedItems reports
        /// them; root items are skipped.
        /// </summary>
        private List<int> _GetSelectWallIndex()
        {
            List<int> Container = new List<int>();

            if (m_CoordTreeListView.CheckedItems.Count() == 0)
            {
                return Container;
            }

            foreach (TreeListViewItem item in m_CoordTreeListView.CheckedItems)
            {
                if (item.Level == 0)
                {
                    continue;
                }

                // Tag holds the index written by UpdateExistWallTypes.
                int Index = Convert.ToInt32(item.Tag.ToString());
                Container.Add(Index);
            }

            return Container;
        }

        /// <summary>
        /// Returns list indexes for the highlighted tree item: a child gives its own index, a root
        /// gives every child's index, and duplicates are dropped. The tree allows one highlighted
        /// item, so a root with two children yields two indexes and callers needing exactly one
        /// reject it, while a root with one child counts as that child.
        /// </summary>
        private List<int> _GetSelectedIndexsOfStruct()
        {
            List<int> Container = new List<int>();

            if (m_CoordTreeListView.SelectedItems.Count == 0)
            {
                return Container;
            }

            foreach (TreeListViewItem item in m_CoordTreeListView.SelectedItems)
            {
                if (item.Level == 0)
                {
                    foreach (TreeListViewItem temp in item.Items)
                    {
                        int indexOfTemp = Convert.ToInt32(temp.Tag.ToString());

                        int existIndex = Container.FindIndex(o => o == indexOfTemp);
                        if (existIndex == -1)
                        {
                            Container.Add(indexOfTemp);
                        }
                    }
                }
                else
                {
                    int indexOfTemp = Convert.ToInt32(item.Tag.ToString());

                    int existIndex = Container.FindIndex(o => o == indexOfTemp);
                    if (existIndex == -1)
                    {
                        Container.Add(indexOfTemp);
                    }
                }
            }

            return Container;
        }

        /// <summary>
        /// CellClick handler; each helper checks the column itself, so a click opens either the
        /// material picker (column 1) or the layer-name combo box (column 0).
        /// </summary>
        private void OnChangeMatertialName(Object sender, DataGridViewCellEventArgs e)
        {
            _OpenMaterialSelect(sender, e);
            _OpenStructSelectCombox(sender, e);
        }

        private void _OpenMaterialSelect(Object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 1)
            {
                return;
            }

            // RowIndex -1 is the header row.
            if (e.RowIndex == -1)
            {
                return;
            }

            // Cells whose text contains this literal are not opened in the picker.
            string oldStrMaterialName = m_StructGridVeiw.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            if (oldStrMaterialName.IndexOf("水平打开材质类型对话框") != -1)
            {
                return;
            }

            // The picker runs inside a transaction so whatever it changes in the document is
            // committed on success or rolled back on cancel or exception.
            Document theDoc = m_NamingManager.CmdData.Application.ActiveUIDocument.Document;
            using (Transaction transaction = new Transaction(theDoc))
            {
                transaction.Start("材质选择");
                try
                {
                    // 打开系统材质选择窗口
                    string strMaterialName = "";
                    // A false return means no material was chosen; the transaction is rolled back
                    // and the grid is left unchanged.
                    if (!MaterialSelectManager.MaterialSelect(theDoc, oldStrMaterialName, ref strMaterialName))
                    {
                        if (null != transaction && transaction.HasStarted() && !transaction.HasEnded())
                        {
                            transaction.RollBack();
                        }
                        return;
                    }

                    // 设置材质名称
                    m_StructGridVeiw.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = strMaterialName;
                    // Both the grid cell and the layer list are updated so a later save uses the
                    // new name; row and list entry share the same index.
                    m_StructLayerInfoList[e.RowIndex].m_MaterialName = strMaterialName;

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    string strMessage = ex.Message;

                    // 还原事务
                    if (null != transaction && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }
                    HYMessageBox.Show(strMessage);
                }
            }
        }

        /// <summary>
        /// Overlays the layer-name combo box on a clicked name cell so the layer's function can be
        /// changed.
        /// </summary>
        private void _OpenStructSelectCombox(Object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 0)
            {
                return;
            }

            if (e.RowIndex == -1)
            {
                return;
            }

            DataGridViewCell cell = m_StructGridVeiw.Rows[e.RowIndex].Cells[e.ColumnIndex];

            // Cells containing this literal do not open the combo box.
            if (cell.Value.ToString().IndexOf("点击重命名") != -1)
            {
                return;
            }

            // The cell rectangle is relative to the grid, so the grid's location is added; both
            // controls sit on the same tab page.
            Rectangle rectangleRel = m_StructGridVeiw.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);

            //显示出来comboBox
            m_StructLayerSelectComBox.Location = new Point(m_StructGridVeiw.Location.X + rectangleRel.X, m_StructGridVeiw.Location.Y + rectangleRel.Y);
            m_StructLayerSelectComBox.Size = rectangleRel.Size;

            // FindString matches by prefix and returns -1 when nothing matches. The index is set
            // before the box is shown because assigning it raises SelectedIndexChanged, whose
            // handler hides the box when the name is unchanged.
            m_StructLayerSelectComBox.SelectedIndex = m_StructLayerSelectComBox.FindString(cell.Value.ToString());

            m_StructLayerSelectComBox.Visible = true;
            m_StructLayerSelectComBox.BringToFront();
        }

        /// <summary>
        /// Applies the name picked in the combo box to the current layer row and gives the layer a
        /// matching MaterialFunctionAssignment.
        /// </summary>
        private void Cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            int SIndex = m_StructGridVeiw.CurrentCell.RowIndex;
            StructLayersInfo structLayerInfo = m_StructLayerInfoList[SIndex];
            // Layers without a CompoundStructureLayer cannot change, and -1 means no item is
            // chosen.
            if (structLayerInfo.m_StructureLayer == null || m_StructLayerSelectComBox.SelectedIndex == -1)
            {
                m_StructLayerSelectComBox.Visible = false;
                return;
            }

            // 判断是否有内容变化
            string strName = m_StructLayerSelectComBox.Items[m_StructLayerSelectComBox.SelectedIndex].ToString();
            // Choosing the current name again only closes the box.
            if (strName.CompareTo(structLayerInfo.m_Name) == 0)
            {
                m_StructLayerSelectComBox.Visible = false;
                return;
            }

            m_StructLayerSelectComBox.Visible = false;
            m_StructLayerInfoList[SIndex].m_Name = strName;

            // Each listed item text maps to one function value; any other text, including the
            // first item in the list, keeps Structure.
            MaterialFunctionAssignment function = MaterialFunctionAssignment.Structure;
            if (strName == "核心边界层 外部 [2]")
            {
                function = MaterialFunctionAssignment.Substrate;
            }
            else if (strName == "层 1 [4]")
            {
                function = MaterialFunctionAssignment.Insulation;
            }
            else if (strName == "面层 1 [1]")
            {
                function = MaterialFunctionAssignment.Finish1;
            }
            else if (strName == "结构 [3]")
            {
                function = MaterialFunctionAssignment.Finish2;
            }
            else if (strName == "可变")
            {
                function = MaterialFunctionAssignment.Membrane;
            }

            // The layer is copied before its Function is set, so the change stays in this list
            // until it is saved.
            CompoundStructureLayer structTemp = new CompoundStructureLayer(m_StructLayerInfoList[SIndex].m_StructureLayer);
            structTemp.Function = function;

            // This item also sets the thickness text to the same literal, and the thickness check
            // requires 0 for a row with this name.
            if (strName == "可变")
            {
                m_StructLayerInfoList[SIndex].m_Thickness = "可变";
            }
            m_StructLayerInfoList[SIndex].m_StructureLayer = structTemp;

            // Redraws with the edited row selected.
            _UpdateStructWallsDetail(SIndex);
        }

        /// <summary>
        /// The grid reuses its editing TextBox, so each handler is removed before being added to
        /// keep one subscription per event; leaving the box or moving the mouse off it both trigger
        /// the thickness check.
        /// </summary>
        private void OnEditingTextBoxExitEvent(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox temp = e.Control as TextBox;
            if (null != temp)
            {
                temp.MouseLeave -= OnEditingTextBoxLoseFocus;
                temp.MouseLeave += OnEditingTextBoxLoseFocus;
                temp.Leave -= OnEditingTextBoxLoseFocus;
                temp.Leave += OnEditingTextBoxLoseFocus;
            }
        }

        /// <summary>
        /// Validates a thickness typed into column 2 of the layer grid and stores it as an integer
        /// string in the layer list; invalid input puts the old text back.
        /// </summary>
        private void OnEditingTextBoxLoseFocus(object sender, EventArgs e)
        {
            // 离开需要判断是否为厚度
            List<int> listSelsectedIndex = _GetSelectedIndexsOfStruct();

            // Edits are kept only while exactly one type is highlighted.
            if (listSelsectedIndex.Count != 1)
            {
                return;
            }
            int sColumIndex = 2;

            if (m_StructGridVeiw.CurrentCell.ColumnIndex == sColumIndex)
            {
                int SIndex = m_StructGridVeiw.CurrentCell.RowIndex;

                // 更改厚度名称
                TextBox temp = sender as TextBox;
                string strNewThick = temp.Text;
                string strOldThick = m_StructLayerInfoList[SIndex].m_Thickness;

                int thickNum = 0;
                try
                {
                    // Only whole numbers pass; e.g. "12.5" or "abc" throws and restores the old
                    // text.
                    thickNum = Convert.ToInt32(strNewThick);
                }
                catch (Exception)
                {
                    temp.Text = strOldThick;
                    return;
                }

                string strName = m_StructGridVeiw.Rows[SIndex].Cells[0].Value.ToString();
                // The row with this name must stay 0; every other row needs a positive value, so
                // "0" or "-5" is rejected there.
                if (strName.CompareTo("可变") == 0)
                {
                    if (thickNum != 0)
                    {
                        temp.Text = strOldThick;
                        HYMessageBox.Show(strName + "，厚度必须为0");
                        return;
                    }
                }
                else
                {
                    if (thickNum <= 0)
                    {
                        temp.Text = strOldThick;
                        HYMessageBox.Show(strName + "厚度必须为大于0的数值");
                        return;
                    }
                }

                // 更改厚度
                m_StructLayerInfoList[SIndex].m_Thickness = thickNum.ToString();
            }
        }

        /// <summary>
        /// Rewrites the value of row 0, the category row, with the same two literals
        /// _UpdateRenameSetting chooses from.
        /// </summary>
        private void OnChangeNeedDescrip(object sender, EventArgs e)
        {
            if (m_RenameGridView.Rows.Count == 0)
            {
                return;
            }

            if (m_CheckNeedDescrip.Checked)
            {
                m_RenameGridView.Rows[0].Cells[2].Value = "墙体组合*";
            }
            else
            {
                m_RenameGridView.Rows[0].Cells[2].Value = "墙体";
            }
        }

        /// <summary>
        /// Like OnCopyCreateNewWallType, but passes true and an empty wall list to
        /// CopyCreateWallType and never deletes the originals; any types it reports back are
        /// appended.
        /// </summary>
        private void OnDirectRename(object sender, EventArgs e)
        {
            List<int> SelContainter = _GetSelectWallIndex();
            if (SelContainter.Count == 0)
            {
                return;
            }

            SelContainter.Sort();
            SelContainter.Reverse(); // 由于是索引，需要反向删除

            List<Wall> _WallList = new List<Wall>();
            #region 获取取名规则
            List<NamingRegularInfo> _NamingConditions = _GetNamingRegulars();
            int namingRegularNum = 0;
            foreach (NamingRegularInfo regularInfoTemp in _NamingConditions)
            {
                if (regularInfoTemp.m_Checked)
                {
                    namingRegularNum++;
                }
            }
            if (namingRegularNum == 0)
            {
                HYMessageBox.Show("取名规则都设为不可用，请至少选择一项");

                return;
            }
            #endregion

            // 遍历每个要转换的类型列表
            List<WallTypeInfo> typesCreated = new List<WallTypeInfo>();
            foreach (int Index in SelContainter)
            {
                m_NamingManager.CopyCreateWallType(m_WallTypeInfoList[Index], _NamingConditions, _WallList, true, ref typesCreated);
            }

            m_WallTypeInfoList.AddRange(typesCreated);

            // 更新类型组
            UpdateExistWallTypes();
        }

        /// <summary>
        /// Reads the checked rule rows back into NamingRegularInfo objects. Unchecked rows are
        /// omitted, but each kept row's type is still its row index cast to NamingRegularType, so
        /// row 2 always becomes enum value 2.
        /// </summary>
        private List<NamingRegularInfo> _GetNamingRegulars()
        {
            List<NamingRegularInfo> namingRegulars = new List<NamingRegularInfo>();

            for (int i = 0; i < m_RenameGridView.RowCount; i++)
            {
                DataGridViewRow row = m_RenameGridView.Rows[i];

                bool isChecked = Convert.ToBoolean(row.Cells[0].Value.ToString());
                if (isChecked)
                {
                    string regularName = row.Cells[1].Value.ToString();

                    string regularValue = "";
                    // An empty value cell may hold null, which becomes an empty string.
                    if (row.Cells[2].Value != null)
                    {
                        regularValue = row.Cells[2].Value.ToString();
                    }

                    bool autoNameChecked = Convert.ToBoolean(row.Cells[3].Value.ToString());
                    bool autoNameReadOnly = row.Cells[3].ReadOnly;

                    // The checked flag is always true because only checked rows reach this point.
                    NamingRegularInfo namingRegularTemp = new NamingRegularInfo((NamingRegularType)i, regularName, regularValue, isChecked, true, autoNameChecked, autoNameReadOnly);
                    namingRegulars.Add(namingRegularTemp);
                }
            }

            return namingRegulars;
        }

        /// <summary>
        /// Shows the suffix settings dialog modally and disposes it once it closes; its button is
        /// hidden in InitializeComponent.
        /// </summary>
        private void OnClickSuffixSetting(object sender, EventArgs e)
        {
            // 弹出层命名设置
            SuffixMarkSettingForm suffiSettingForm = new SuffixMarkSettingForm();
            suffiSettingForm.ShowDialog();   // 显示设置窗体
            suffiSettingForm.Dispose();
        }

        /// <summary>
        /// Moves the selected layer up by one by insert-then-remove: for [A, B, C] with C selected,
        /// inserting at 1 gives [A, C, B, C] and removing index 3 leaves [A, C, B].
        /// </summary>
        private void _OnMoveUpWallStruct(object sender, EventArgs e)
        {
            if (m_StructGridVeiw.SelectedCells.Count != 1)
            {
                return;
            }

            int SIndex = m_StructGridVeiw.SelectedCells[0].RowIndex;
            if (SIndex == 0)
            {
                return;
            }

            // 判断向上移之后是否会影响层级顺序
            if (!_JudgeSequenceFromTop(m_StructLayerInfoList[SIndex - 1], m_StructLayerInfoList[SIndex]))
            {
                return;
            }

            m_StructLayerInfoList.Insert(SIndex - 1, m_StructLayerInfoList[SIndex]);
            m_StructLayerInfoList.RemoveAt(SIndex + 1);

            _UpdateStructWallsDetail(SIndex - 1);

            m_StructLayerSelectComBox.Visible = false;
        }

        /// <summary>
        /// Moves the selected layer down by one: for [A, B, C] with A selected, inserting at 2
        /// gives [A, B, A, C] and removing index 0 leaves [B, A, C]. The last-row guard keeps
        /// SIndex + 2 within the list.
        /// </summary>
        private void _OnMoveDownWallStruct(object sender, EventArgs e)
        {
            if (m_StructGridVeiw.SelectedCells.Count != 1)
            {
                return;
            }

            int SIndex = m_StructGridVeiw.SelectedCells[0].RowIndex;
            if (SIndex == m_StructGridVeiw.RowCount - 1)
            {
                return;
            }
            // 判断向下移之后是否会影响层级顺序
            if (!_JudgeSequenceFromTop(m_StructLayerInfoList[SIndex], m_StructLayerInfoList[SIndex + 1]))
            {
                return;
            }

            m_StructLayerInfoList.Insert(SIndex + 2, m_StructLayerInfoList[SIndex]);
            m_StructLayerInfoList.RemoveAt(SIndex);

            _UpdateStructWallsDetail(SIndex + 1);

            m_StructLayerSelectComBox.Visible = false;
        }

        /// <summary>
        /// Inserts a copy of the selected layer right after it; the CompoundStructureLayer is
        /// copied so edits to one row do not reach the other, and the original row stays selected.
        /// </summary>
        private void _OnCopyOneWallStruct(object sender, EventArgs e)
        {
            if (m_StructGridVeiw.SelectedCells.Count != 1)
            {
                return;
            }

            int SIndex = m_StructGridVeiw.SelectedCells[0].RowIndex;

            StructLayersInfo structTemp = m_StructLayerInfoList[SIndex];
            if (structTemp.m_StructureLayer == null)
            {
                HYMessageBox.Show("选择层不支持复制操作！");
                return;
            }

            StructLayersInfo structInfoTemp = new StructLayersInfo(new CompoundStructureLayer(structTemp.m_StructureLayer)
                , structTemp.m_Name
                , structTemp.m_LayerId
                , structTemp.m_MaterialName
                , structTemp.m_Thickness);

            // On the last row Add appends, which matches Insert at SIndex + 1.
            if (SIndex == m_StructGridVeiw.RowCount - 1)
            {
                m_StructLayerInfoList.Add(structInfoTemp);
            }
            else
            {
                m_StructLayerInfoList.Insert(SIndex + 1, structInfoTemp);
            }

            _UpdateStructWallsDetail(SIndex);

            m_StructLayerSelectComBox.Visible = false;
        }

        /// <summary>
        /// Removes the selected layer unless it has no CompoundStructureLayer or it is the only
        /// Structure layer.
        /// </summary>
        private void _OnDeleteOneWallStruct(object sender, EventArgs e)
        {
            if (m_StructGridVeiw.SelectedCells.Count != 1)
            {
                return;
            }

            int SIndex = m_StructGridVeiw.SelectedCells[0].RowIndex;

            StructLayersInfo structTemp = m_StructLayerInfoList[SIndex];
            if (structTemp.m_StructureLayer == null)
            {
                HYMessageBox.Show("选择的层不支持删除！");
                return;
            }

            // 至少保留一个结构层
            if (structTemp.m_StructureLayer.Function == MaterialFunctionAssignment.Structure)
            {
                // Counts Structure layers among entries that have one; e.g. with two Structure
                // layers the count is 2 and the delete goes ahead.
                int structNum = 0;
                foreach (StructLayersInfo structLayersInfoTemp in m_StructLayerInfoList)
                {
                    if (structLayersInfoTemp.m_StructureLayer == null)
                    {
                        continue;
                    }

                    if (structLayersInfoTemp.m_StructureLayer.Function == MaterialFunctionAssignment.Structure)
                    {
                        structNum++;
                    }
                }

                if (structNum == 1)
                {
                    HYMessageBox.Show("至少保留一个结构层！");
                    return;
                }
            }

            // 删除
            m_StructLayerInfoList.RemoveAt(SIndex);

            // Reselects the same position, which now holds the next layer; deleting the last row
            // leaves nothing selected.
            _UpdateStructWallsDetail(SIndex);

            m_StructLayerSelectComBox.Visible = false;

        }

        /// <summary>
        /// Always returns true, so the move handlers never refuse a move.
        /// </summary>
        private bool _JudgeSequenceFromTop(StructLayersInfo structLayerTop, StructLayersInfo structTemp2)
        {
            // 不做处理，直接返回比较好
            return true;
        }

        /// <summary>
        /// When column 2 of the naming grid, the rule value, starts editing, its TextBox gets the
        /// Hangul IME mode.
        /// </summary>
        private void OnAllowHanZiInput(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (m_RenameGridView.CurrentCell.ColumnIndex == 2)
            {
                TextBox temp = e.Control as TextBox;
                if (null != temp)
                {
                    temp.ImeMode = ImeMode.Hangul;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. tabPage2 (naming rules) is added before tabPage1
        /// (layers), which fixes the tab indexes used throughout. The layer grid's columns are
        /// name, material button and thickness, matching the cells _UpdateStructWallsDetail adds.
        /// The two bottom-right buttons carry a DialogResult, so a modal display closes on either,
        /// and Esc acts as the close button.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WallNamingManagementForm));
            m_StructGridVeiw = new DataGridView();
            m_CoordTreeListView = new System.Windows.Forms.TreeListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            m_ImageList = new System.Windows.Forms.ImageList(components);
            m_RenameBtn = new Button();
            m_CloseBtn = new Button();
            m_RefreshBtn = new Button();
            m_DelSelWallTypesBtn = new Button();
            m_DelAllNotUsedWallTypesBtn = new Button();
            m_TabControl = new TabControl();
            tabPage2 = new TabPage();
            m_SuffixSettingBtn = new Button();
            _structDirectReNameBtn = new Button();
            m_CheckNeedDescrip = new CheckBox();
            m_CopyWallTypeBtn = new Button();
            m_RenameGridView = new DataGridView();
            tabPage1 = new TabPage();
            _CopyDownWallStructBtn = new Button();
            m_StructLayerSelectComBox = new ComboBox();
            _DelOneWallStructBtn = new Button();
            _MoveUpWallStructBtn = new Button();
            _MoveDownWallStructBtn = new Button();
            Column2 = new DataGridViewButtonColumn();
            Column5 = new DataGridViewCheckBoxColumn();
            Column1_Copy = new DataGridViewTextBoxColumn();
            Column3_Copy = new DataGridViewButtonColumn();
            Column4_Copy = new DataGridViewCheckBoxColumn();
            Column2_Result = new DataGridViewTextBoxColumn();
            Column3_Result = new DataGridViewTextBoxColumn();
            Column1_Index = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)m_StructGridVeiw).BeginInit();
            m_TabControl.SuspendLayout();
            tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_RenameGridView).BeginInit();
            tabPage1.SuspendLayout();
            SuspendLayout();
            // 
            // m_StructGridVeiw
            // 
            m_StructGridVeiw.AllowUserToAddRows = false;
            m_StructGridVeiw.AllowUserToDeleteRows = false;
            m_StructGridVeiw.AllowUserToResizeColumns = false;
            m_StructGridVeiw.AllowUserToResizeRows = false;
            m_StructGridVeiw.BackgroundColor = SystemColors.Window;
            m_StructGridVeiw.BorderStyle = BorderStyle.Fixed3D;
            m_StructGridVeiw.ColumnHeadersHeight = 24;
            m_StructGridVeiw.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            m_StructGridVeiw.Columns.AddRange(new DataGridViewColumn[] { Column1_Copy, Column3_Copy, Column1_Index });
            m_StructGridVeiw.EditMode = DataGridViewEditMode.EditOnEnter;
            m_StructGridVeiw.GridColor = SystemColors.ControlLight;
            m_StructGridVeiw.Location = new Point(3, 5);
            m_StructGridVeiw.Margin = new Padding(4);
            m_StructGridVeiw.MultiSelect = false;
            m_StructGridVeiw.Name = "m_StructGridVeiw";
            m_StructGridVeiw.RowHeadersVisible = false;
            m_StructGridVeiw.RowTemplate.Height = 20;
            m_StructGridVeiw.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_StructGridVeiw.Size = new Size(441, 354);
            m_StructGridVeiw.StandardTab = true;
            m_StructGridVeiw.TabIndex = 20;
            m_StructGridVeiw.CellClick += OnChangeMatertialName;
            m_StructGridVeiw.EditingControlShowing += OnEditingTextBoxExitEvent;
            // 
            // m_CoordTreeListView
            // 
            m_CoordTreeListView.CheckBoxes = System.Windows.Forms.CheckBoxesTypes.Recursive;
            m_CoordTreeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, columnHeader2 });
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.None;
            m_CoordTreeListView.Comparer = treeListViewItemCollectionComparer1;
            m_CoordTreeListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            m_CoordTreeListView.HideSelection = false;
            m_CoordTreeListView.Location = new Point(9, 12);
            m_CoordTreeListView.Margin = new Padding(4);
            m_CoordTreeListView.MultiSelect = false;
            m_CoordTreeListView.Name = "m_CoordTreeListView";
            m_CoordTreeListView.Size = new Size(508, 426);
            m_CoordTreeListView.SmallImageList = m_ImageList;
            m_CoordTreeListView.Sorting = System.Windows.Forms.SortOrder.None;
            m_CoordTreeListView.TabIndex = 19;
            m_CoordTreeListView.UseCompatibleStateImageBehavior = false;
            m_CoordTreeListView.ItemChecked += OnCoordTreeListViewItemCheck;
            m_CoordTreeListView.SelectedIndexChanged += OnCoordTreeListViewSelectionChanged;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "族类型";
            columnHeader1.Width = 310;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "数量";
            columnHeader2.Width = 50;
            // 
            // m_ImageList
            // 
            m_ImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("m_ImageList.ImageStream");
            m_ImageList.TransparentColor = Color.Transparent;
            m_ImageList.Images.SetKeyName(0, "1.ico");
            m_ImageList.Images.SetKeyName(1, "2.ico");
            // 
            // m_RenameBtn
            // 
            m_RenameBtn.Location = new Point(345, 362);
            m_RenameBtn.Margin = new Padding(4);
            m_RenameBtn.Name = "m_RenameBtn";
            m_RenameBtn.Size = new Size(100, 29);
            m_RenameBtn.TabIndex = 18;
            m_RenameBtn.Text = "另存为新类型";
            m_RenameBtn.UseVisualStyleBackColor = true;
            m_RenameBtn.Click += OnChangeStructInfo;
            // 
            // m_CloseBtn
            // 
            m_CloseBtn.DialogResult = DialogResult.Cancel;
            m_CloseBtn.Location = new Point(885, 448);
            m_CloseBtn.Margin = new Padding(4);
            m_CloseBtn.Name = "m_CloseBtn";
            m_CloseBtn.Size = new Size(100, 29);
            m_CloseBtn.TabIndex = 17;
            m_CloseBtn.Text = "关闭";
            m_CloseBtn.UseVisualStyleBackColor = true;
            // 
            // m_RefreshBtn
            // 
            m_RefreshBtn.DialogResult = DialogResult.OK;
            m_RefreshBtn.Location = new Point(764, 448);
            m_RefreshBtn.Margin = new Padding(4);
            m_RefreshBtn.Name = "m_RefreshBtn";
            m_RefreshBtn.Size = new Size(100, 29);
            m_RefreshBtn.TabIndex = 16;
            m_RefreshBtn.Text = "刷新列表";
            m_RefreshBtn.UseVisualStyleBackColor = true;
            // 
            // m_DelSelWallTypesBtn
            // 
            m_DelSelWallTypesBtn.Location = new Point(8, 448);
            m_DelSelWallTypesBtn.Margin = new Padding(4);
            m_DelSelWallTypesBtn.Name = "m_DelSelWallTypesBtn";
            m_DelSelWallTypesBtn.Size = new Size(147, 29);
            m_DelSelWallTypesBtn.TabIndex = 21;
            m_DelSelWallTypesBtn.Tag = "";
            m_DelSelWallTypesBtn.Text = "删除无用的选择类型";
            m_DelSelWallTypesBtn.UseVisualStyleBackColor = true;
            m_DelSelWallTypesBtn.Click += OnDelOneWallType;
            // 
            // m_DelAllNotUsedWallTypesBtn
            // 
            m_DelAllNotUsedWallTypesBtn.Location = new Point(175, 448);
            m_DelAllNotUsedWallTypesBtn.Margin = new Padding(4);
            m_DelAllNotUsedWallTypesBtn.Name = "m_DelAllNotUsedWallTypesBtn";
            m_DelAllNotUsedWallTypesBtn.Size = new Size(147, 29);
            m_DelAllNotUsedWallTypesBtn.TabIndex = 22;
            m_DelAllNotUsedWallTypesBtn.Text = "删除所有无用的类型";
            m_DelAllNotUsedWallTypesBtn.UseVisualStyleBackColor = true;
            m_DelAllNotUsedWallTypesBtn.Click += OnDelNotUsedWallTypes;
            // 
            // m_TabControl
            // 
            m_TabControl.Controls.Add(tabPage2);
            m_TabControl.Controls.Add(tabPage1);
            m_TabControl.Location = new Point(524, 12);
            m_TabControl.Margin = new Padding(4);
            m_TabControl.Name = "m_TabControl";
            m_TabControl.SelectedIndex = 0;
            m_TabControl.Size = new Size(463, 428);
            m_TabControl.TabIndex = 23;
            m_TabControl.SelectedIndexChanged += OnChangeTabs;
            // 
            // tabPage2
            // 
            tabPage2.BackColor = SystemColors.Control;
            tabPage2.Controls.Add(m_SuffixSettingBtn);
            tabPage2.Controls.Add(_structDirectReNameBtn);
            tabPage2.Controls.Add(m_CheckNeedDescrip);
            tabPage2.Controls.Add(m_CopyWallTypeBtn);
            tabPage2.Controls.Add(m_RenameGridView);
            tabPage2.Location = new Point(4, 25);
            tabPage2.Margin = new Padding(4);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(4);
            tabPage2.Size = new Size(455, 399);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "墙结构组合";
            // 
            // m_SuffixSettingBtn
            // 
            m_SuffixSettingBtn.Location = new Point(125, 362);
            m_SuffixSettingBtn.Margin = new Padding(4);
            m_SuffixSettingBtn.Name = "m_SuffixSettingBtn";
            m_SuffixSettingBtn.Size = new Size(100, 29);
            m_SuffixSettingBtn.TabIndex = 29;
            m_SuffixSettingBtn.Text = "层名称设置";
            m_SuffixSettingBtn.UseVisualStyleBackColor = true;
            m_SuffixSettingBtn.Visible = false;
            m_SuffixSettingBtn.Click += OnClickSuffixSetting;
            // 
            // _structDirectReNameBtn
            // 
            _structDirectReNameBtn.Location = new Point(233, 362);
            _structDirectReNameBtn.Margin = new Padding(4);
            _structDirectReNameBtn.Name = "_structDirectReNameBtn";
            _structDirectReNameBtn.Size = new Size(100, 29);
            _structDirectReNameBtn.TabIndex = 28;
            _structDirectReNameBtn.Text = "直接重命名";
            _structDirectReNameBtn.UseVisualStyleBackColor = true;
            _structDirectReNameBtn.Click += OnDirectRename;
            // 
            // m_CheckNeedDescrip
            // 
            m_CheckNeedDescrip.AutoSize = true;
            m_CheckNeedDescrip.Location = new Point(9, 362);
            m_CheckNeedDescrip.Margin = new Padding(4);
            m_CheckNeedDescrip.Name = "m_CheckNeedDescrip";
            m_CheckNeedDescrip.Size = new Size(59, 19);
            m_CheckNeedDescrip.TabIndex = 27;
            m_CheckNeedDescrip.Text = "面层 2 [5]";
            m_CheckNeedDescrip.UseVisualStyleBackColor = true;
            m_CheckNeedDescrip.CheckedChanged += OnChangeNeedDescrip;
            // 
            // m_CopyWallTypeBtn
            // 
            m_CopyWallTypeBtn.Location = new Point(344, 362);
            m_CopyWallTypeBtn.Margin = new Padding(4);
            m_CopyWallTypeBtn.Name = "m_CopyWallTypeBtn";
            m_CopyWallTypeBtn.Size = new Size(100, 29);
            m_CopyWallTypeBtn.TabIndex = 26;
            m_CopyWallTypeBtn.Text = "复制";
            m_CopyWallTypeBtn.UseVisualStyleBackColor = true;
            m_CopyWallTypeBtn.Click += OnCopyCreateNewWallType;
            // 
            // m_RenameGridView
            // 
            m_RenameGridView.AllowUserToAddRows = false;
            m_RenameGridView.AllowUserToDeleteRows = false;
            m_RenameGridView.AllowUserToResizeRows = false;
            m_RenameGridView.BackgroundColor = SystemColors.Window;
            m_RenameGridView.BorderStyle = BorderStyle.Fixed3D;
            m_RenameGridView.ColumnHeadersHeight = 24;
            m_RenameGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            m_RenameGridView.Columns.AddRange(new DataGridViewColumn[] { Column5, Column2_Result, Column3_Result, Column4_Copy });
            m_RenameGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            m_RenameGridView.GridColor = SystemColors.ControlLight;
            m_RenameGridView.ImeMode = ImeMode.On;
            m_RenameGridView.Location = new Point(3, 5);
            m_RenameGridView.Margin = new Padding(4);
            m_RenameGridView.MultiSelect = false;
            m_RenameGridView.Name = "m_RenameGridView";
            m_RenameGridView.RowHeadersVisible = false;
            m_RenameGridView.RowTemplate.Height = 20;
            m_RenameGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_RenameGridView.Size = new Size(441, 354);
            m_RenameGridView.StandardTab = true;
            m_RenameGridView.TabIndex = 25;
            m_RenameGridView.EditingControlShowing += OnAllowHanZiInput;
            // 
            // tabPage1
            // 
            tabPage1.BackColor = SystemColors.Control;
            tabPage1.Controls.Add(_CopyDownWallStructBtn);
            tabPage1.Controls.Add(m_StructLayerSelectComBox);
            tabPage1.Controls.Add(_DelOneWallStructBtn);
            tabPage1.Controls.Add(_MoveUpWallStructBtn);
            tabPage1.Controls.Add(_MoveDownWallStructBtn);
            tabPage1.Controls.Add(m_StructGridVeiw);
            tabPage1.Controls.Add(m_RenameBtn);
            tabPage1.Location = new Point(4, 25);
            tabPage1.Margin = new Padding(4);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(4);
            tabPage1.Size = new Size(455, 399);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "墙类型自动取名";
            // 
            // _CopyDownWallStructBtn
            // 
            _CopyDownWallStructBtn.Location = new Point(217, 362);
            _CopyDownWallStructBtn.Margin = new Padding(4);
            _CopyDownWallStructBtn.Name = "_CopyDownWallStructBtn";
            _CopyDownWallStructBtn.Size = new Size(64, 29);
            _CopyDownWallStructBtn.TabIndex = 25;
            _CopyDownWallStructBtn.Text = "复制";
            _CopyDownWallStructBtn.UseVisualStyleBackColor = true;
            _CopyDownWallStructBtn.Click += _OnCopyOneWallStruct;
            // 
            // m_StructLayerSelectComBox
            // 
            m_StructLayerSelectComBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_StructLayerSelectComBox.FormattingEnabled = true;
            m_StructLayerSelectComBox.Items.AddRange(new object[] { "面层 2 [5]", "核心边界层 外部 [2]", "层 1 [4]", "面层 1 [1]", "结构 [3]", "可变" });
            m_StructLayerSelectComBox.Location = new Point(8, 330);
            m_StructLayerSelectComBox.Margin = new Padding(4);
            m_StructLayerSelectComBox.Name = "m_StructLayerSelectComBox";
            m_StructLayerSelectComBox.Size = new Size(160, 23);
            m_StructLayerSelectComBox.TabIndex = 24;
            m_StructLayerSelectComBox.Visible = false;
            m_StructLayerSelectComBox.SelectedIndexChanged += Cmb_SelectedIndexChanged;
            // 
            // _DelOneWallStructBtn
            // 
            _DelOneWallStructBtn.Location = new Point(145, 362);
            _DelOneWallStructBtn.Margin = new Padding(4);
            _DelOneWallStructBtn.Name = "_DelOneWallStructBtn";
            _DelOneWallStructBtn.Size = new Size(64, 29);
            _DelOneWallStructBtn.TabIndex = 23;
            _DelOneWallStructBtn.Text = "删除";
            _DelOneWallStructBtn.UseVisualStyleBackColor = true;
            _DelOneWallStructBtn.Click += _OnDeleteOneWallStruct;
            // 
            // _MoveUpWallStructBtn
            // 
            _MoveUpWallStructBtn.Location = new Point(73, 362);
            _MoveUpWallStructBtn.Margin = new Padding(4);
            _MoveUpWallStructBtn.Name = "_MoveUpWallStructBtn";
            _MoveUpWallStructBtn.Size = new Size(64, 29);
            _MoveUpWallStructBtn.TabIndex = 22;
            _MoveUpWallStructBtn.Text = "上移";
            _MoveUpWallStructBtn.UseVisualStyleBackColor = true;
            _MoveUpWallStructBtn.Click += _OnMoveUpWallStruct;
            // 
            // _MoveDownWallStructBtn
            // 
            _MoveDownWallStructBtn.Location = new Point(1, 362);
            _MoveDownWallStructBtn.Margin = new Padding(4);
            _MoveDownWallStructBtn.Name = "_MoveDownWallStructBtn";
            _MoveDownWallStructBtn.Size = new Size(64, 29);
            _MoveDownWallStructBtn.TabIndex = 21;
            _MoveDownWallStructBtn.Text = "下移";
            _MoveDownWallStructBtn.UseVisualStyleBackColor = true;
            _MoveDownWallStructBtn.Click += _OnMoveDownWallStruct;
            // 
            // Column2
            // 
            Column2.HeaderText = "材质";
            Column2.Name = "Column2";
            Column2.Resizable = DataGridViewTriState.True;
            Column2.SortMode = DataGridViewColumnSortMode.Automatic;
            Column2.Width = 175;
            // 
            // Column5
            // 
            Column5.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Column5.HeaderText = "参与";
            Column5.MinimumWidth = 50;
            Column5.Name = "Column5";
            Column5.Width = 50;
            // 
            // Column1_Copy
            // 
            Column1_Copy.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column1_Copy.HeaderText = "要重命名的族类型";
            Column1_Copy.MinimumWidth = 100;
            Column1_Copy.Name = "Column1_Copy";
            Column1_Copy.ReadOnly = true;
            Column1_Copy.Resizable = DataGridViewTriState.True;
            Column1_Copy.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column3_Copy
            // 
            Column3_Copy.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column3_Copy.HeaderText = "材质";
            Column3_Copy.MinimumWidth = 175;
            Column3_Copy.Name = "Column3_Copy";
            Column3_Copy.Resizable = DataGridViewTriState.True;
            // 
            // Column4_Copy
            // 
            Column4_Copy.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Column4_Copy.HeaderText = "自动";
            Column4_Copy.MinimumWidth = 50;
            Column4_Copy.Name = "Column4_Copy";
            Column4_Copy.Width = 50;
            // 
            // Column2_Result
            // 
            Column2_Result.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column2_Result.HeaderText = "赋材质后的名称";
            Column2_Result.MinimumWidth = 100;
            Column2_Result.Name = "Column2_Result";
            Column2_Result.ReadOnly = true;
            Column2_Result.Resizable = DataGridViewTriState.True;
            Column2_Result.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column3_Result
            // 
            Column3_Result.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column3_Result.HeaderText = "材质";
            Column3_Result.Name = "Column3_Result";
            Column3_Result.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column3_Result.Width = 28;
            // 
            // Column1_Index
            // 
            Column1_Index.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Column1_Index.HeaderText = "索引";
            Column1_Index.MinimumWidth = 50;
            Column1_Index.Name = "Column1_Index";
            Column1_Index.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column1_Index.Width = 50;
            // 
            // WallNamingManagementForm
            // 
            AutoScaleDimensions = new SizeF(8F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_CloseBtn;
            ClientSize = new Size(996, 489);
            Controls.Add(m_TabControl);
            Controls.Add(m_DelAllNotUsedWallTypesBtn);
            Controls.Add(m_DelSelWallTypesBtn);
            Controls.Add(m_CoordTreeListView);
            Controls.Add(m_CloseBtn);
            Controls.Add(m_RefreshBtn);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WallNamingManagementForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "墙类型取名与组合工具";
            Load += OnFormLoad;
            ((System.ComponentModel.ISupportInitialize)m_StructGridVeiw).EndInit();
            m_TabControl.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_RenameGridView).EndInit();
            tabPage1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region 内部成员
        /// <summary>
        /// Does the document-side work: reading walls and layers, deleting, copying and saving
        /// types.
        /// </summary>
        private WallNamingManager m_NamingManager;
        /// <summary>
        /// Tree child Tags index into this list; any change must be followed by
        /// UpdateExistWallTypes.
        /// </summary>
        private List<WallTypeInfo> m_WallTypeInfoList;
        /// <summary>
        /// Working copy of the highlighted type's layers; row i of m_StructGridVeiw shows entry i.
        /// </summary>
        private List<StructLayersInfo> m_StructLayerInfoList;

        private System.ComponentModel.IContainer components;
        private DataGridView m_StructGridVeiw;
        private System.Windows.Forms.TreeListView m_CoordTreeListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private Button m_RenameBtn;
        private Button m_CloseBtn;
        private Button m_RefreshBtn;
        private Button m_DelSelWallTypesBtn;
        private Button m_DelAllNotUsedWallTypesBtn;
        private System.Windows.Forms.ImageList m_ImageList;
        private TabControl m_TabControl;
        private TabPage tabPage1;


        private TabPage tabPage2;
        private DataGridView m_RenameGridView;
        private Button m_CopyWallTypeBtn;
        private CheckBox m_CheckNeedDescrip;
        private Button _MoveDownWallStructBtn;
        private Button _MoveUpWallStructBtn;
        private Button _DelOneWallStructBtn;
        /// <summary>
        /// Floating editor for layer names, moved over the clicked cell and hidden after a choice
        /// or any layer edit.
        /// </summary>
        private ComboBox m_StructLayerSelectComBox;
        private Button _CopyDownWallStructBtn;
        private DataGridViewButtonColumn Column2;
        private DataGridViewTextBoxColumn Column1_Copy;
        private DataGridViewButtonColumn Column3_Copy;
        private DataGridViewTextBoxColumn Column1_Index;
        private DataGridViewTextBoxColumn Column2_Result;
        private DataGridViewCheckBoxColumn Column4_Copy;
        private DataGridViewTextBoxColumn Column3_Result;
        private DataGridViewCheckBoxColumn Column5;
        private Button _structDirectReNameBtn;
        private Button m_SuffixSettingBtn;
        #endregion
    }
}
