/*
 * Drives a wall-type renaming tool in the active Revit document. The constructor captures the
 * command data and document. Naming collects every wall instance, counts instances per wall type,
 * and passes the sorted type list to a modal management form that receives this manager. The
 * public methods then build rule-based names, duplicate or rename types and move walls onto them,
 * edit a type's compound layer structure, and delete types. Document changes run inside
 * Transactions on the captured document, committed on success and rolled back on failure, and type
 * lists passed by ref let callers see added or removed entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Forms;
using HYArchitecture;
using WelviVio.Controls;

namespace WallNaming
{
	public class WallNamingManager
	{
		/// <summary>
		/// Caches the command data and the active document. Later collectors and every Transaction
		/// in this class work on that document, so the manager must be built while a document is
		/// open.
		/// </summary>
		public WallNamingManager(ExternalCommandData cmdData)
		{
            m_CmdData = cmdData;
            m_Doc = m_CmdData.Application.ActiveUIDocument.Document;
		}

        /// <summary>
        /// Exposed so the management form, which is handed this manager, can reach the command
        /// data.
        /// </summary>
        public Autodesk.Revit.UI.ExternalCommandData CmdData
        {
            get { return m_CmdData; }
        }
        /// <summary>
        /// msg is never written here. The return value only reports how the dialog closed:
        /// Cancelled unless the form returns OK.
        /// </summary>
        public Result Naming(ref string msg)
        {
            List<Autodesk.Revit.DB.Wall> wallInstanceList = GetWallList();//获取所有墙实例
            // Built from the instances first, then padded with wall types that have no instances
            // at count 0, then sorted; see GetWallTypeInfoList.
            List<WallTypeInfo> wallTypeInfoList = GetWallTypeInfoList(wallInstanceList);//所有墙类型对应的墙实例数,带内建墙
            WallNamingManagementForm wallForm = new WallNamingManagementForm(this, wallTypeInfoList);
            // ShowDialog blocks until the form closes. Changes made through this manager while it
            // is open commit in their own transactions, so a Cancelled result does not undo them.
            if (wallForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 删除单个无用族类型
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <returns></returns>
        public bool DeleteOneUselessType(WallTypeInfo wallTypeInfo)
        {
            // Only a type with no placed walls qualifies. A type that still has instances returns
            // false without touching the document, as does one refused by IsTheWallTypeCanDelete.
            if (wallTypeInfo.ElementsCount == 0)
            {
                if (!IsTheWallTypeCanDelete(wallTypeInfo))
                {  
                    return false;
                }
                // Declared outside the try so the catch can test whether Start ran and whether the
                // transaction has already ended.
                Transaction trans = null;
                try
                {
                    trans = new Transaction(m_Doc);
                    trans.Start("墙体统一命名_删除墙体类型");
                    wallTypeInfo.DeleteWallType(m_CmdData.Application.ActiveUIDocument.Document);
                    trans.Commit();
                    return true;
                }
                catch (Exception e)
                {
                    // Any exception from Start, the delete or Commit is swallowed. The transaction
                    // is rolled back only if it started and has not ended, and the caller just
                    // sees false.
                    if (trans != null && trans.HasStarted() && (!trans.HasEnded()))
                    {
                        trans.RollBack();
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除单个添加的类型，添加类型的族类型有图元，那么将图元类型指定为族类型中第一个类型（如果不满足，则无法删除）
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <param name="newWallTypeInfo"></param>
        public bool DeleteOneType(WallTypeInfo wallTypeInfo, ref List<WallTypeInfo> newWallTypeInfo)
        {
            // Order matters: the permission check runs first, so nothing changes for a type that
            // may not be deleted. UpdateWallElements then moves the walls in its own transaction,
            // committed separately from the delete that follows.
            if (!IsTheWallTypeCanDelete(wallTypeInfo))
            {
                return false;
            }
            // Walls of this type are reassigned to entries of newWallTypeInfo before the type
            // itself is deleted. False here means that reassignment transaction threw and was
            // rolled back.
            if (!UpdateWallElements(wallTypeInfo, ref newWallTypeInfo))
            {
                return false;
            }
            Transaction trans = null;
            try
            {
                trans = new Transaction(m_Doc);
                trans.Start("墙体统一命名_删除墙体类型");
                wallTypeInfo.DeleteWallType(m_CmdData.Application.ActiveUIDocument.Document);
                trans.Commit();
                return true;
            }
            catch (Exception e)
            {
                if (trans != null && trans.HasStarted() && (!trans.HasEnded()))
                {
                    trans.RollBack();
                }
                return false;
            }
        }
        /// <summary>
        /// 删除所有无用族类型
        /// </summary>
        /// <param name="wallTypeInfoList"></param>
        public void DeleteAllUselessType(ref List<WallTypeInfo> wallTypeInfoList)
        {
            // When an entry is deleted and removed, i is decremented so the item shifted into its
            // slot is not skipped. For example, removing index 2 moves the old index 3 into slot
            // 2, and i-- then i++ visits slot 2 again. Entries whose deletion fails stay in the
            // list, so the caller's list keeps matching the document.
            for (int i = 0; i < wallTypeInfoList.Count; i++)
            {
                WallTypeInfo deleteInfo = wallTypeInfoList[i];
                if (DeleteOneUselessType(deleteInfo))
                {
                    wallTypeInfoList.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// 获取墙的构造信息
        /// </summary>
        /// <param name="compoundStructure"></param>
        /// <returns></returns>
        public List<StructLayersInfo> GetWallLayerInfoListByType(CompoundStructure compoundStructure)
        {
            List<StructLayersInfo> wallLayerInfoList = new List<StructLayersInfo>();
            // Both core indices are -1 when the structure has no core. The loop adds a marker row
            // (null layer, id -1, thickness "-") before the first core layer and after the last,
            // so the result is the layer list plus zero or two markers. For example, layers
            // [finish, structure, finish] with core 1..1 give finish, start marker, structure, end
            // marker, finish.
            int wallLayerCorIndex = compoundStructure.GetFirstCoreLayerIndex();
            int lastCorIndex = compoundStructure.GetLastCoreLayerIndex();
            IList<CompoundStructureLayer> wallLayerList = compoundStructure.GetLayers();
            for (int i = 0; i < wallLayerList.Count; i++)
            {
                if (-1 != wallLayerCorIndex && wallLayerCorIndex == i)
                {
                    StructLayersInfo openStructLayersInfo = new StructLayersInfo(null, "核心边界（墙）", -1, "开端", "-");
                    wallLayerInfoList.Add(openStructLayersInfo);
                }
                CompoundStructureLayer layer = wallLayerList[i];
                string layerFunction = GetLayerNameByMaterialFunction(layer.Function);
                string materialName = GetMaterialName(layer);
                // Layer width is in feet and is shown in millimetres via default double
                // formatting; 0.5 ft becomes 152.4.
                string thickness = (ConvertTheThickness(layer.Width)).ToString();
                StructLayersInfo layerInfo = new StructLayersInfo(layer, layerFunction, layer.LayerId, materialName, thickness);
                wallLayerInfoList.Add(layerInfo);
                if (-1 != lastCorIndex && lastCorIndex == i)
                {
                    StructLayersInfo openStructLayersInfo = new StructLayersInfo(null, "核心边界（墙）", -1, "结束", "-");
                    wallLayerInfoList.Add(openStructLayersInfo);
                }
            }
            return wallLayerInfoList;
        }
        /// <summary>
        /// 更新墙构造层
        /// </summary>
        /// <param name="currentWallLayerInfo"></param>
        public bool UpdateStructInfos(WallTypeInfo wallTypeInfo, List<StructLayersInfo> currentWallLayerInfo, ref string message)
        {
            // Reverses GetWallLayerInfoListByType. It takes the edited rows (real layers plus the
            // two null-layer core markers), rebuilds the layer list and shell counts, validates
            // the result, and assigns the structure back through ComStructure, all in one
            // transaction. On failure, message gets a description and the transaction is rolled
            // back.
            Transaction trans = new Transaction(m_Doc);
            try
            {
                trans.Start("墙统一命名_修改墙类型");
                
                //获取材质列表
                IList<Element> materialTypeList = (new FilteredElementCollector(m_Doc)).OfClass(typeof(Material)).ToElements();
                List<Material> materialList = new List<Material>();
                foreach (Element eachMaterial in materialTypeList)
                {
                    Material material = eachMaterial as Material;
                    materialList.Add(material);
                }
                //获取更新后的墙图层信息
                List<CompoundStructureLayer> layerInfo = new List<CompoundStructureLayer>();
                List<bool> structOrFinish = new List<bool>();
                int cutStarLayer = -1;
                int cutEndLayer = -1;
                for (int i = 0; i < currentWallLayerInfo.Count; ++i)
                {
                    //获得一层构造的信息
                    StructLayersInfo eachLayerInfo = currentWallLayerInfo[i];
                    if (null != eachLayerInfo.m_StructureLayer)
                    {
                        // The row holds the layer object itself, so its material and width are set
                        // on that object before it joins the new layer list.
                        CompoundStructureLayer currentLayerInfo = eachLayerInfo.m_StructureLayer;
                        //查找材质类，拥有名称相同的材质类
                        int indexOfMaterial = materialList.FindIndex(mm => mm.Name.CompareTo(eachLayerInfo.m_MaterialName) == 0);
                        if (-1 != indexOfMaterial)
                        {
                            currentLayerInfo.MaterialId = materialList[indexOfMaterial].Id;
                        }
                        else
                        {
                            currentLayerInfo.MaterialId = ElementId.InvalidElementId;//置为无效
                        }
                        currentLayerInfo.Width = ConvertTheFeetFromMillimeters(Convert.ToDouble(eachLayerInfo.m_Thickness));
                        layerInfo.Add(currentLayerInfo);
                        //判断这一层图层是否是结构layer
                        if (eachLayerInfo.m_StructureLayer.Function == MaterialFunctionAssignment.Structure)
                        {
                            structOrFinish.Add(true);
                        }
                        else
                        {
                            structOrFinish.Add(false);
                        }
                    }
                    else
                    {//如果是核心开始或结束边界
                        // The first null-layer row is the core start. Its index i equals the
                        // number of real layers before it, which is the exterior shell count. A
                        // later null row sets the interior count to the number of rows after it.
                        // For example, rows [F, start, S, end, F] give cutStarLayer 1 and
                        // cutEndLayer 4 - 3 = 1.
                        if (-1 == cutStarLayer)
                        {
                            cutStarLayer = i;//获取核心开始层
                            continue;
                        }
                        cutEndLayer = (currentWallLayerInfo.Count - 1) - i;
                    }
                }
                CompoundStructure compoundStructure = wallTypeInfo.ComStructure;
                compoundStructure.SetLayers(layerInfo);
                // The exterior shell count is measured from the start of the layer list and the
                // interior count from its end, matching how the marker positions were turned into
                // counts above.
                compoundStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, cutStarLayer);
                compoundStructure.SetNumberOfShellLayers(ShellLayerType.Interior, cutEndLayer);
                // i is a real layer index here. If several layers are Structure, the last one
                // becomes StructuralMaterialIndex. Every non-Structure layer is set to participate
                // in wrapping.
                for (int i = 0; i < structOrFinish.Count; ++i)
                {
                    if (structOrFinish[i])
                    {
                        compoundStructure.StructuralMaterialIndex = i;
                    }
                    else
                    {
                        compoundStructure.SetParticipatesInWrapping(i, true);
                    }
                }
                IDictionary<int, CompoundStructureError> errorLayers;
                IDictionary<int, int> offendingAtomicLayerPairs;
                // IsValid fills errorLayers per layer index. Only the first entry's error chooses
                // the message. If that dictionary is empty, message stays as passed in, but the
                // transaction is still rolled back and false returned.
                if (false == compoundStructure.IsValid(m_Doc, out errorLayers, out offendingAtomicLayerPairs))
                {
                    if (errorLayers.Count > 0)
                    {
                        // Each known CompoundStructureError maps to a fixed message. Errors not
                        // listed fall through to the generic English text in default.
                        switch (errorLayers.First().Value)
                        {
                            case CompoundStructureError.NotImplemented:
                                message = "创建墙体构件时，不支持修改的构造类型";
                                break;
                            case CompoundStructureError.ThicknessIsZero:
                                message = "构造图层中至少有一个图层宽度为0";
                                break;
                            case CompoundStructureError.ThicknessNegative:
                                message = "构造图层中至少有一个图层宽度为负值";
                                break;
                            case CompoundStructureError.CoreBoundaryPassThrough:
                                message = "非不为零宽度图层厚度已更改，将核心边界通过层";
                                break;
                            case CompoundStructureError.NoLayers:
                                message = "构造复合结构没有层。 构造必须至少有一层";
                                break;
                            case CompoundStructureError.CoreBoundaryRightOfThickLayer:
                                message = "\"非零宽度层的厚度已更改，核心边界已越过厚层\"";
                                break;
                            case CompoundStructureError.CoreBoundaryLeftOfThickLayer:
                                message = "\"非零宽度层的厚度已更改，核心边界已越过厚层\"";
                                break;
                            case CompoundStructureError.CoreBoundaryPassesThroughCavity:
                                message = "构造窗格已被移动，采用该操作导致核心边界穿过腔";
                                break;
                            case CompoundStructureError.NoCoreLayers:
                                message = "构造复合结构必须至少包含一个核心层";
                                break;
                            case CompoundStructureError.SubLayerBelowMinimumWidth:
                                message = "层功能受SubLayerBelowMinimumWidth约束";
                                break;
                            case CompoundStructureError.SubLayerMaterialMissing:
                                message = "在层功能中不存在该层次";
                                break;
                            case CompoundStructureError.DuplicateLayerErrors:
                                message = "检测到相同的层功能多次";
                                break;
                            case CompoundStructureError.NoLayerForSubLayerError:
                                message = "在层功能中不存在该层次";
                                break;
                            case CompoundStructureError.SubLayerWidthGreaterThanTotalError:
                                message = "\"该层次厚于该层中的材质\"";
                                break;
                            case CompoundStructureError.FormedFromOneDividedByZero:
                                message = "由某个数字除以零形成的 CompoundStructureLayer，否则为零";
                                break;
                            case CompoundStructureError.StructuralOrSubstructureExists:
                                message = "结构或非结构层也不存在";
                                break;
                            default:
                                message = "StructuralLayer not valid";
                                break;
                        }
                    }
                    if (null != trans && trans.HasStarted() && (!trans.HasEnded()))
                    {
                        trans.RollBack();
                    }
                    return false;
                }
                // Reached only for a valid structure. The edited structure is assigned back to the
                // type before committing so the change is saved with the transaction.
                wallTypeInfo.ComStructure = compoundStructure;
                trans.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from material lookup, number conversion or the structure setters
                // maps to this one generic message.
                message = "创建墙校验出错";
                if (null != trans && trans.HasStarted() && (!trans.HasEnded()))
                {
                    trans.RollBack();
                }
                return false;
            }
        }

        /// <summary>
        /// 复制新建墙类型，重命名
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <param name="namingRegularInfoList"></param>
        /// <param name="wallInstanceList"></param>
        /// <param name="isAdd"></param>
        /// <returns></returns>
        public bool CopyCreateWallType(WallTypeInfo wallTypeInfo, List<NamingRegularInfo> namingRegularInfoList
                                            , List<Wall> wallInstanceList, bool isAdd, ref List<WallTypeInfo> newWallTypeInfoList)
        {
            // Start is outside the try, so an exception from Start itself reaches the caller
            // instead of returning false. The method computes a rule-based name, then either
            // duplicates the type or renames it depending on isAdd and the number of levels its
            // walls use. New or renamed infos are appended to newWallTypeInfoList.
            Transaction trans = new Transaction(m_Doc);
            trans.Start("墙体类型统一命名");
            try
            {
                // Distinct base levels of the walls currently of this type, sorted. An empty list
                // means no wall in wallInstanceList uses the type.
                List<Level> levelList = GetLevelsInfo(wallTypeInfo.WallTypeId, wallInstanceList);//当前墙构成类型的所有图元的标高
                string newName = GetTheFinalName(wallTypeInfo, namingRegularInfoList, wallInstanceList, levelList);//get the final name
                // An empty name aborts with a message box and a rollback.
                if (newName.CompareTo("") == 0)
                {
                    HYMessageBox.Show("查询构造层宽度时出错");
                    trans.RollBack();
                    return false;
                }
                // A name equal to the current FillName means there is nothing to do. Rolling back
                // leaves the document untouched, and false tells the caller no entry was added.
                if (newName.CompareTo(wallTypeInfo.FillName) == 0)
                {
                    trans.RollBack();
                    return false;
                }
                //根据规则创建名称
                if (isAdd || levelList.Count == 0)
                {//需要创建，或当前墙常量族中没有墙实例
                    //根据规则名称，创建族类型
                    WallType newWallType = wallTypeInfo.Duplicate(newName);
                    int wallElements = 0;
                    if (levelList.Count == 0)
                    {//墙无图元实例：
                        foreach (Wall wallInstance in wallInstanceList)
                        {
                            if (wallInstance.WallType.Id.IntegerValue == wallTypeInfo.WallTypeId.IntegerValue)
                            {
                                wallInstance.WallType = newWallType;
                                wallElements++;
                            }
                        }
                    }
                    // The new info records the duplicated type under its final name with the
                    // number of walls moved onto it.
                    WallTypeInfo curWallTypeInfo = new WallTypeInfo(newWallType, newName, wallElements);
                    newWallTypeInfoList.Add(curWallTypeInfo);
                }
                else
                {//不需要创建，名称校验，或者名称分层级
                    // IsTheWallTypeRenameable is true for curtain types and for other kinds whose
                    // name contains NamingMarkBit. Such a type spread over several levels is
                    // refused with a rollback.
                    if (IsTheWallTypeRenameable(wallTypeInfo) && (levelList.Count > 1))
                    {
                        trans.RollBack();
                        return false;
                    }
                    else
                    {
                        if (levelList.Count == 1)
                        {//分层级并且只有一个层级
                            // With one level, the Level token in the name is replaced by that
                            // level's name and the existing type is renamed in place. For example,
                            // a base level named L1 puts L1 where the token stood. The same info
                            // object, with its FillName updated, is appended.
                            string curName = newName.Replace(NamingManagement.Level, levelList[0].Name);
                            wallTypeInfo.SetWallTypeName(curName);
                            wallTypeInfo.FillName = curName;
                            newWallTypeInfoList.Add(wallTypeInfo);
                        }
                        else
                        {
                            // With several levels and the Level token in the name, one duplicate
                            // per level is created and only walls based on that level move to it,
                            // so the original type ends up with none of these walls. Without the
                            // token, a single duplicate takes all walls of the type.
                            if (newName.IndexOf(NamingManagement.Level) != -1)
                            {//存在层名称
                                foreach (Level theLevel in levelList)
                                {
                                    string theName = newName.Replace(NamingManagement.Level, theLevel.Name);
                                    CreateAType(wallTypeInfo, theName, wallInstanceList, theLevel, ref newWallTypeInfoList);
                                }
                            }
                            else
                            {//不存在层名称,上面levelList.Count > 1
                                CreateAType(wallTypeInfo, newName, wallInstanceList, null, ref newWallTypeInfoList);
                            }
                        }
                    }
                }
                trans.Commit();
                return true;
            }
            catch (Exception ex)
            {
                if (trans != null && trans.HasStarted() && (!trans.HasEnded()))
                {
                    trans.RollBack();
                }
                return false;
            }
        }
        /// <summary>
        /// 根据规则创建一个墙类型，重命名，变更墙图元类型
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <param name="newWallName"></param>
        /// <param name="wallInstanceList"></param>
        /// <param name="theLevel"></param>
        /// <param name="newWallTypeInfoList"></param>
        private void CreateAType(WallTypeInfo wallTypeInfo, string newWallName, List<Wall> wallInstanceList, Level theLevel, ref List<WallTypeInfo> newWallTypeInfoList)
        {
            // Duplicates the source type under newWallName and moves walls of the source type onto
            // it: every such wall when theLevel is null, otherwise only walls whose base
            // constraint is theLevel. It opens no transaction itself and relies on the one started
            // by CopyCreateWallType.
            WallType newWallType = wallTypeInfo.Duplicate(newWallName);
            int wallElements = 0;
            foreach (Wall wallInstance in wallInstanceList)
            {
                // A wall moved in an earlier per-level call now reports the new type's id, so it
                // no longer matches here and is not moved twice.
                if (wallInstance.WallType.Id.IntegerValue == wallTypeInfo.WallTypeId.IntegerValue)
                {
                    //获取标高
                    ElementId currentLevelId = wallInstance.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId();
                    Level currentLevel = m_Doc.GetElement(currentLevelId) as Level;
                    //墙类型更新
                    if (null == theLevel || (currentLevel.Id.IntegerValue == theLevel.Id.IntegerValue))
                    {
                        wallInstance.WallType = newWallType;
                        wallElements++;
                    }
                }
            }
            // The count records only walls moved in this call, which is zero if no wall of the
            // source type sits on theLevel.
            WallTypeInfo curWallTypeInfo = new WallTypeInfo(newWallType, newWallName, wallElements);
            newWallTypeInfoList.Add(curWallTypeInfo);
        }

        /// <summary>
        /// 获取重命名规则的名称
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <param name="namingRegularInfoList"></param>
        /// <param name="curWallInstanceList"></param>
        /// <param name="levelList"></param>
        /// <returns></returns>
        private string GetTheFinalName(WallTypeInfo wallTypeInfo, List<NamingRegularInfo> namingRegularInfoList, 
                                        List<Autodesk.Revit.DB.Wall> curWallInstanceList, List<Level> levelList)
        {
            // Layer data is read only for basic walls. For other kinds, layerInfo stays null and
            // both finish strings stay empty, so the structure parts are skipped and the automatic
            // finish parts add nothing.
            CompoundStructureLayer layerInfo = null;
            string finishValue = "", finishThicknessValue = "";//装修层，装修厚度
            if (wallTypeInfo.TheWallKind == WallKind.Basic)
            {//基本墙获取最中间的内核
                layerInfo = GetWallStructLayerInfo(wallTypeInfo.ComStructure);
                GetWallFinishLayerInfo(wallTypeInfo.ComStructure, ref finishValue, ref finishThicknessValue);
            }
            string curName = "";
            // Checked rules are applied in list order and each non-empty part is joined with
            // ConnentString, so the order of namingRegularInfoList is the order of parts in the
            // name.
            foreach (NamingRegularInfo element in namingRegularInfoList)
            {
                if (element.m_Checked)
                {
                    switch (element.m_Type)
                    {
                        case NamingRegularType.NRT_Categoty:
                            curName = ConnentString(curName, element.m_RegularValue);
                            break;
                        case NamingRegularType.NRT_Region:
                            // An empty region value adds nothing; continue moves straight to the
                            // next rule.
                            if (element.m_RegularValue.CompareTo("") == 0)
                            {
                                continue;
                            }
                            curName = ConnentString(curName, element.m_RegularValue);
                            break;
                        case NamingRegularType.NRT_Level:
                            if (levelList.Count > 0)
                            {
                                // The Level token is inserted instead of a real level name, and
                                // CopyCreateWallType later swaps it for each level's name. Types
                                // with no placed walls get no level part.
                                curName = ConnentString(curName, NamingManagement.Level);//不需要显示层名称，因为这里已经分类了
                            }
                            break;
                        case NamingRegularType.NRT_Struct:
                            if (wallTypeInfo.TheWallKind == WallKind.Basic)
                            {
                                // layerInfo is the first Structure layer or null. With null,
                                // GetMaterialName returns its no-core text.
                                curName = ConnentString(curName, GetMaterialName(layerInfo));
                            }
                            break;
                        case NamingRegularType.NRT_StructThickness:
                            if (wallTypeInfo.TheWallKind == WallKind.Basic)
                            {
                                // Falls back to "0" when there is no Structure layer. Otherwise
                                // the width is given in millimetres with default double
                                // formatting, so 0.5 ft becomes 152.4.
                                string thickness = "0";
                                if (null != layerInfo)
                                {
                                    thickness = (ConvertTheThickness(layerInfo.Width)).ToString();
                                }
                                curName = ConnentString(curName, thickness);
                            }
                            break;
                        case NamingRegularType.NRT_Finish:
                            // With automatic naming, the finish text comes from the type's
                            // Finish1/Finish2 layers and only for basic walls. Otherwise the
                            // rule's own value is used for every wall kind.
                            if (element.m_AutoName)
                            {
                                if (wallTypeInfo.TheWallKind == WallKind.Basic)
                                {
                                    curName = ConnentString(curName, finishValue);
                                }
                            }
                            else
                            {
                                curName = ConnentString(curName, element.m_RegularValue);
                            }
                            break;
                        case NamingRegularType.NRT_FinishThickness:
                            if (element.m_AutoName)
                            {
                                if (wallTypeInfo.TheWallKind == WallKind.Basic)
                                {
                                    curName = ConnentString(curName, finishThicknessValue);
                                }
                            }
                            else
                            {
                                curName = ConnentString(curName, element.m_RegularValue);
                            }
                            break;
                        case NamingRegularType.NRT_Suffix:
                            if (element.m_RegularValue.CompareTo("") != 0)
                            {
                                curName = ConnentString(curName, element.m_RegularValue);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Appends, with no separator, the suffix that SuffixMarkImplement finds in the current
            // name. No mark found adds nothing.
            curName += SuffixMarkImplement(wallTypeInfo.FillName);
            // Uniqueness is checked against all wall type names in the document, including the
            // name of the type being renamed.
            curName = OperateSameName(curName);
            return curName;
        }
        /// <summary>
        /// 将两个字符串按照空格连接
        /// </summary>
        /// <param name="furname"></param>
        /// <param name="prename"></param>
        /// <returns></returns>
        private string ConnentString(string furname, string prename)
        {
            // Empty parts are dropped so no leading or doubled separator appears. For example,
            // ("", "A") gives "A" and ("A", "B") gives A, OneSpace, B.
            if (furname.CompareTo("") == 0)
            {
                return prename;
            }
            if (prename.CompareTo("") == 0)
            {
                return furname;
            }
            return furname + NamingManagement.OneSpace + prename;
        }       

        /// <summary>
        /// 根据计算的名称后缀规则
        /// </summary>
        /// <param name="currentName"></param>
        /// <returns></returns>
        private string SuffixMarkImplement(string currentName)
        {
            // Marks from the suffix settings are tried in list order, and the first one found
            // wins. Everything from its last occurrence to the end of the name is returned, mark
            // included; for example, mark "X" in "abcXyz" yields "Xyz". No match returns an empty
            // string.
            string finalName = "";
            List<string> tempNameList = SuffixMarkSettingForm.ReadSuffixMarkList();
            foreach (string eachTempName in tempNameList)
            {
                int index = currentName.LastIndexOf(eachTempName);
                if (index != -1)
                {
                    finalName = currentName.Substring(index, currentName.Length - index);
                    break;
                }
            }
            return finalName;
        }

        /// <summary>
        /// 获取墙的构造信息
        /// </summary>
        /// <param name="compoundStructure"></param>
        /// <returns></returns>
        public CompoundStructureLayer GetWallStructLayerInfo(CompoundStructure compoundStructure)
        {
            // Returns the first layer in GetLayers order whose function is Structure, or null when
            // none is.
            foreach (CompoundStructureLayer layer in compoundStructure.GetLayers())
            {
                if (layer.Function == MaterialFunctionAssignment.Structure)
                {
                    return layer;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取墙的标高
        /// </summary>
        /// <param name="wallTypeId"></param>
        /// <param name="wallInstanceList"></param>
        /// <returns></returns>
        public List<Level> GetLevelsInfo(ElementId wallTypeId, List<Wall> wallInstanceList)
        {
            // Collects the base-constraint levels of walls whose type id matches, keeping one
            // entry per level id, then orders them with LevelComparer.
            List<Level> levelList = new List<Level>();
            foreach (Wall wallInstance in wallInstanceList)
            {
                if (wallInstance.WallType.Id.IntegerValue == wallTypeId.IntegerValue)
                {
                    ElementId currentLevelId = wallInstance.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId();
                    Level currentLevel = m_Doc.GetElement(currentLevelId) as Level;
                    // Deduplicates by integer id, so several walls on the same level add that
                    // level once.
                    if (levelList.FindIndex(l => l.Id.IntegerValue == currentLevel.Id.IntegerValue) == -1)
                    {
                        levelList.Add(currentLevel);
                    }
                }
            }
            levelList.Sort(new LevelComparer());
            return levelList;
        }
        /// <summary>
        /// 获取墙的装修，装修厚度
        /// </summary>
        /// <param name="compoundStructure"></param>
        /// <param name="finishValue"></param>
        /// <param name="finishThicknessValue"></param>
        public void GetWallFinishLayerInfo(CompoundStructure compoundStructure, ref string finishValue, ref string finishThicknessValue)
        {
            // Joins the material names and thicknesses of all Finish1/Finish2 layers in layer
            // order, separated by OneSpace. The two outputs stay aligned: finishes of materials A
            // then B give "A B"-style text and their two thicknesses in the same order. With no
            // finish layer, both ref values keep what the caller passed in.
            IList<CompoundStructureLayer> layerInfo = compoundStructure.GetLayers();
            int layerStatus = 0;
            foreach (CompoundStructureLayer layer in layerInfo)
            {
                if (layer.Function == MaterialFunctionAssignment.Finish1 || layer.Function == MaterialFunctionAssignment.Finish2)
                {
                    string materialName = GetMaterialName(layer);
                    string thickness = (ConvertTheThickness(layer.Width)).ToString();
                    // layerStatus only tells the first finish layer apart from later ones, so the
                    // first assignment overwrites the caller's value instead of appending to it.
                    if (layerStatus == 0)
                    {
                        finishValue = materialName;
                        finishThicknessValue = thickness;
                    }
                    else
                    {
                        finishValue = finishValue + NamingManagement.OneSpace + materialName;
                        finishThicknessValue = finishThicknessValue + NamingManagement.OneSpace + thickness;
                    }
                    ++layerStatus;
                }
            }
        }
        /// <summary>
        /// 获取层次中文名称
        /// </summary>
        /// <param name="function"></param>
        /// <returns></returns>
        public string GetLayerNameByMaterialFunction(MaterialFunctionAssignment function)
        {
            // Maps each function to a fixed display label used in the layer rows. Functions not
            // listed return an empty label.
            string functionStr = "";
            switch (function)
            {
                case MaterialFunctionAssignment.Finish1://面层1[4]
                    functionStr = "面层1[4]";
                    break;
                case MaterialFunctionAssignment.Finish2://面层2[5]
                    functionStr = "面层2[5]";
                    break;
                case MaterialFunctionAssignment.Insulation://保温层/空气层[3]
                    functionStr = "保温层/空气层[3]";
                    break;
                case MaterialFunctionAssignment.Membrane://涂膜层[100]
                    functionStr = "涂膜层[100]";
                    break;
                case MaterialFunctionAssignment.StructuralDeck://结构[支撑][200]
                    functionStr = "结构[支撑][200]";
                    break;
                case MaterialFunctionAssignment.Structure://结构[支撑][1]
                    functionStr = "结构[支撑][1]";
                    break;
                case MaterialFunctionAssignment.Substrate://衬底层[2]
                    functionStr = "衬底层[2]";
                    break;
                default:
                    break;
            }
            return functionStr;
        }
        /// <summary>
        /// Revit内部计算时英尺为单位，这里从英尺转换到毫米
        /// </summary>
        /// <param name="currentThickness"></param>
        /// <returns></returns>
        private double ConvertTheThickness(Double currentThickness)
        {
            // Multiplies by 304.8 mm per foot with no rounding, so formatted results may carry
            // floating-point digits.
            return currentThickness * 304.8;
        }
        /// <summary>
        /// 获取材料名称
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public string GetMaterialName(CompoundStructureLayer layer)
        {
            // A null layer means no Structure layer was found and yields the no-core text. An
            // invalid material id yields the by-category text. Otherwise the material's name is
            // read from the document.
            if (null == layer)
            {
                return "无核心";
            }
            ElementId materialId = layer.MaterialId;
            if (materialId == ElementId.InvalidElementId || null == materialId)
            {
                return "<按类别>";
            }
            return (m_CmdData.Application.ActiveUIDocument.Document.GetElement(materialId) as Material).Name;
        }

        /// <summary>
        /// 是否能删除该类型
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <returns></returns>
        private bool IsTheWallTypeCanDelete(WallTypeInfo wallTypeInfo)
        {
            // theKindCounts starts at 1 for the type itself and adds each other type of the same
            // kind. Deletion therefore needs at least one other type of that kind to remain; the
            // only curtain type gives 1 and is refused.
            IList<Element> wallTypes = (new FilteredElementCollector(m_CmdData.Application.ActiveUIDocument.Document)).OfClass(typeof(Autodesk.Revit.DB.WallType)).ToElements();
            int theKindCounts = 1;
            foreach (Element element in wallTypes)
            {
                WallType tempWallType = element as WallType;
                if (tempWallType.Id.IntegerValue != wallTypeInfo.WallTypeId.IntegerValue && tempWallType.Kind == wallTypeInfo.TheWallKind)
                {
                    theKindCounts++;
                }
            }
            if (theKindCounts < 2)
            {//删除后同样族的墙类型之和不能小于1
                return false;
            }
            // A non-curtain type whose name contains NamingMarkBit is also refused, while curtain
            // types skip this name test.
            if ((wallTypeInfo.TheWallKind != WallKind.Curtain) && (wallTypeInfo.WallTypeName.IndexOf(NamingManagement.NamingMarkBit) != -1))
            {//非幕墙的名称中不能包含这个标记，否则无法删除
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断该类型是否能重命名
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <returns></returns>
        private bool IsTheWallTypeRenameable(WallTypeInfo wallTypeInfo)
        {
            // Curtain types always count as renameable; other kinds count only when their name
            // contains NamingMarkBit.
            if ((wallTypeInfo.TheWallKind != WallKind.Curtain) && (wallTypeInfo.WallTypeName.IndexOf(NamingManagement.NamingMarkBit) == -1))
            {//非幕墙的名称中没有这个标记，则表示该标记不是重命名产生的类型，不重命名
                return false;
            }
            return true;
        }
        /// <summary>
        /// 更新墙实例
        /// </summary>
        /// <param name="wallTypeInfo"></param>
        /// <param name="newWallTypeInfo"></param>
        private bool UpdateWallElements(WallTypeInfo wallTypeInfo, ref List<WallTypeInfo> newWallTypeInfo)
        {
            // Runs in its own transaction, committed before the caller deletes the type. It moves
            // each wall of the type onto an entry of newWallTypeInfo. Walls with no matching entry
            // keep their type.
            Transaction trans = new Transaction(m_Doc);
            trans.Start("墙体统一命名_删除墙体类型_更改图元");
            try
            {
                IList<Element> wallInstances = (new Autodesk.Revit.DB.FilteredElementCollector(m_CmdData.Application.ActiveUIDocument.Document)).OfClass(typeof(Wall)).ToElements();
                foreach (Element element in wallInstances)
                {
                    Wall wallInstance = element as Wall;
                    if (wallInstance.WallType.Id.IntegerValue == wallTypeInfo.WallTypeId.IntegerValue)
                    {
                        if (wallTypeInfo.IsChanged)
                        {//墙类型统一命名功能添加的类型
                            // The lookup uses the deleted type's own id, so a target is found only
                            // if an entry with that same type id is present.
                            int index = newWallTypeInfo.FindIndex(l => l.WallTypeId.IntegerValue == wallTypeInfo.WallTypeId.IntegerValue);
                            if (index != -1)
                            {
                                newWallTypeInfo[index].SetWallType(ref wallInstance);
                            }
                        }
                        else
                        {//非墙类型统一命名功能添加的类型
                            ElementId eleId = wallInstance.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId();
                            string eleName = m_Doc.GetElement(eleId).Name;
                            // Matches by substring on the wall's base-level name, and the first
                            // entry whose FillName contains it wins; level name "L1" matches any
                            // FillName containing "L1". That entry's count is increased for each
                            // wall moved.
                            int index = newWallTypeInfo.FindIndex(l => l.FillName.IndexOf(eleName) != -1);
                            if (index != -1)
                            {
                                newWallTypeInfo[index].SetWallType(ref wallInstance);
                                newWallTypeInfo[index].ElementsCount++;
                            }
                        }
                    }
                }
                trans.Commit();
                return true;
            }
            catch (Exception e)
            {
                if (trans != null && trans.HasStarted() && (!trans.HasEnded()))
                {
                    trans.RollBack();
                }
                return false;
            }
        }
        /// <summary>
        /// 获取所有墙实例
        /// </summary>
        /// <returns></returns>
        public List<Autodesk.Revit.DB.Wall> GetWallList()
        {
            // Collects every Wall element in the document. The cast cannot yield null because the
            // collector is filtered to the Wall class.
            List<Autodesk.Revit.DB.Wall> wallList = new List<Autodesk.Revit.DB.Wall>();
            IList<Element> wallElements = (new Autodesk.Revit.DB.FilteredElementCollector(m_CmdData.Application.ActiveUIDocument.Document)).OfClass(typeof(Autodesk.Revit.DB.Wall)).ToElements();
            foreach (Element element in wallElements)
            {
                Autodesk.Revit.DB.Wall wall = element as Autodesk.Revit.DB.Wall;
                wallList.Add(wall);
            }
            return wallList;
        }
        /// <summary>
        /// 获取所有墙类型
        /// </summary>
        /// <returns></returns>
        private List<WallType> GetWallTypesList()
        {
            List<WallType> wallTypesList = new List<WallType>();
            IList<Element> wallElements = (new Autodesk.Revit.DB.FilteredElementCollector(m_CmdData.Application.ActiveUIDocument.Document)).OfClass(typeof(WallType)).ToElements();
            foreach (Element element in wallElements)
            {
                WallType wallType = element as WallType;
                wallTypesList.Add(wallType);
            }
            return wallTypesList;
        }
        /// <summary>
        /// 防止名称重复
        /// </summary>
        /// <param name="currentName"></param>
        /// <returns></returns>
        private string OperateSameName(string currentName)
        {
            // Tries the plain name first, then appends OneNameBreakMark, a counter from 1, and
            // SpaceMark until the result equals no existing wall type name. If the plain name and
            // the counter-1 form both exist, counter 2 is used. The list of names is finite, so a
            // free name is always reached.
            List<string> names = new List<string>();
            IList<Element> wallElements = (new Autodesk.Revit.DB.FilteredElementCollector(m_CmdData.Application.ActiveUIDocument.Document)).OfClass(typeof(WallType)).ToElements();
            foreach (Element element in wallElements)
            {
                WallType wallType = element as WallType;
                names.Add(wallType.Name);
            }
            string newName = "";
            for (int nameIdx = 0; true; ++nameIdx)
            {
                newName = currentName;
                if (nameIdx != 0)
                {
                    newName += NamingManagement.OneNameBreakMark + nameIdx.ToString() + NamingManagement.SpaceMark;
                }
                if (names.FindIndex(findname => findname.CompareTo(newName) == 0) == -1)
                {//没有存在相同的
                    break;
                }
            }
            return newName;
        }
        /// <summary>
        /// 获取墙类型信息列表，要求图元个数不为0的类型在上部，其中将带编号的放在最头部，不带编号的放在对应的下面
        /// 为0的类型向后拼接在列表后面
        /// </summary>
        /// <param name="wallInstanceList"></param>
        /// <returns></returns>
        private List<WallTypeInfo> GetWallTypeInfoList(List<Autodesk.Revit.DB.Wall> wallInstanceList)
        {
            // The first pass counts walls per type id, replacing the entry with a fresh info one
            // higher each time a type repeats, so three walls of one type leave a single entry
            // with count 3. The second pass adds each wall type with no walls at count 0, and
            // WallTypeInfoComparer then orders the list.
            List<WallTypeInfo> wallTypeInfoList = new List<WallTypeInfo>();
            foreach (Autodesk.Revit.DB.Wall wallInstance in wallInstanceList)
            {
                int index = wallTypeInfoList.FindIndex(l => l.WallTypeId.IntegerValue == wallInstance.WallType.Id.IntegerValue);
                if (-1 == index)
                {
                    WallTypeInfo curWallTypeInfo = new WallTypeInfo(wallInstance.WallType, wallInstance.WallType.Name, 1);
                    wallTypeInfoList.Add(curWallTypeInfo);
                }
                else
                {
                    wallTypeInfoList[index] = new WallTypeInfo(wallInstance.WallType, wallInstance.WallType.Name, (wallTypeInfoList[index].ElementsCount + 1));
                }
            }
            List<WallType> allWallTypes = GetWallTypesList();
            foreach (WallType eachWallType in allWallTypes)
            {
                int index = wallTypeInfoList.FindIndex(l => l.WallTypeId.IntegerValue == eachWallType.Id.IntegerValue);
                if (-1 == index)
                {
                    WallTypeInfo curWallTypeInfo = new WallTypeInfo(eachWallType, eachWallType.Name, 0);
                    wallTypeInfoList.Add(curWallTypeInfo);
                }
            }
            wallTypeInfoList.Sort(new WallTypeInfoComparer());
            return wallTypeInfoList;
        }
        /// <summary>
        /// Revit内部计算时英尺为单位，这里从毫米转换到英尺
        /// </summary>
        /// <param name="currentThickness"></param>
        /// <returns></returns>
        private double ConvertTheFeetFromMillimeters(Double currentThickness)
        {
            // Inverse of ConvertTheThickness; 152.4 mm becomes 0.5 ft.
            return currentThickness / 304.8;
        }

        /// <summary>
        /// Kept so later calls can reach the active UI document. Several methods re-read the
        /// document through it instead of using m_Doc.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_CmdData;
        /// <summary>
        /// Document captured in the constructor; every Transaction in this class is created on it.
        /// </summary>
        private Autodesk.Revit.DB.Document m_Doc;
    }
}
