/*
 * Plain data holders used by wall naming. WallTypeInfo wraps a Revit WallType together with a fill
 * name, an element count and a changed flag. StructLayersInfo records one compound-structure layer
 * with its name, id, material and thickness text. NamingRegularInfo describes one naming rule and
 * its flags, and GetRegularName gives the display label for each rule type. The copy constructors
 * copy field values, so the Revit objects inside are shared rather than cloned.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using WelviVio.LIB;

namespace WallNaming
{
    public class WallTypeInfo
    {
        /// <summary>
        /// Set to null by DeleteWallType; after that the getters below return their fallback
        /// values.
        /// </summary>
        private WallType m_wallType = null;
        private string m_FillName = "";
        private int m_ElementsCount = 0;
        /// <summary>
        /// Set by SetWallTypeName and read and reset by DeleteWallType.
        /// </summary>
        private bool m_IsChanged = false;

        public string WallTypeName
        {
            get
            {
                // Any exception, including the NullReferenceException once m_wallType is null,
                // yields an empty name instead of propagating.
                try
                {
                    return m_wallType.Name;
                }
                catch (System.Exception ex)
                {
                    return "";
                }
            }
        }
        public bool IsChanged { get { return m_IsChanged; } }
        public WallKind TheWallKind
        {
            get
            {
                try
                {
                    return m_wallType.Kind;
                }
                catch (System.Exception ex)
                {
                    return WallKind.Unknown;
                }
            }
        }
        public ElementId WallTypeId
        {
            get
            {
                try
                {
                    return m_wallType.Id;
                }
                catch (System.Exception ex)
                {
                    return ElementId.InvalidElementId;
                }
            }
        }

        /// <summary>
        /// The getter returns null on any failure. The setter has no such guard, and because it
        /// modifies the document it needs an open transaction.
        /// </summary>
        public CompoundStructure ComStructure
        {
            get
            {
                try
                {
                    return m_wallType.GetCompoundStructure();
                }
                catch (System.Exception ex)
                {
                    return null;
                }

            }
            set { m_wallType.SetCompoundStructure(value); }
        }

        public string FillName { get { return m_FillName; } set { m_FillName = value; } }
        public int ElementsCount { get { return m_ElementsCount; } set { m_ElementsCount = value; } }

        /// <summary>
        /// Returns null on any failure, so callers must check the result before using it.
        /// </summary>
        public Autodesk.Revit.DB.WallType Duplicate(string newName)
        {
            try
            {
                return m_wallType.Duplicate(newName) as WallType;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Assigning WallType changes the wall in the document, so this call also needs an open
        /// transaction.
        /// </summary>
        public void SetWallType(ref Wall wall)
        {
            wall.WallType = m_wallType;
        }

        public void SetWallTypeName(string newName)
        {
            // Renames the Revit type and marks it changed, so a later DeleteWallType keeps it.
            m_wallType.Name = newName;
            m_IsChanged = true;
        }

        /// <summary>
        /// An unchanged type is deleted from the document and the wrapper cleared. A renamed type
        /// is kept and only its flag is reset, so a second call deletes it. For example,
        /// SetWallTypeName, then DeleteWallType keeps the type; calling DeleteWallType again
        /// removes it.
        /// </summary>
        public void DeleteWallType(Document doc)
        {
            if (false == IsChanged)
            {
                doc.Delete(WallTypeId);
                m_wallType = null;
            }
            else if (IsChanged)
            {
                m_IsChanged = false;
            }
        }

        /// <summary>
        /// m_IsChanged is not copied, so the copy starts out unchanged.
        /// </summary>
        public WallTypeInfo(WallTypeInfo other)
        {
            m_wallType = other.m_wallType;
            m_FillName = other.m_FillName;
            m_ElementsCount = other.m_ElementsCount;
        }

        public WallTypeInfo(WallType type, string fillName, int elementsCount)
        {
            m_wallType = type;
            m_FillName = fillName;
            m_ElementsCount = elementsCount;
        }
    };

    public class StructLayersInfo
    {
        public CompoundStructureLayer m_StructureLayer = null;
        public string m_Name = "";
        public int m_LayerId = 0;
        public string m_MaterialName = "";
        /// <summary>
        /// Thickness is stored as display text, not as a number.
        /// </summary>
        public string m_Thickness = "";

        public StructLayersInfo(StructLayersInfo other)
        {
            m_StructureLayer = other.m_StructureLayer;
            m_Name = other.m_Name;
            // The id comes from the layer's own LayerId rather than from other.m_LayerId, so this
            // throws if the source has no layer.
            m_LayerId = m_StructureLayer.LayerId;
            m_MaterialName = other.m_MaterialName;
            m_Thickness = other.m_Thickness;
        }

        public StructLayersInfo(CompoundStructureLayer structureLayer, string layerName, int layerId, string materialName, string thickness)
        {
            m_StructureLayer = structureLayer;
            m_Name = layerName;
            m_LayerId = layerId;
            m_MaterialName = materialName;
            m_Thickness = thickness;
        }
    }

    public class NamingRegularInfo
    {
        public NamingRegularType m_Type;
        public string m_RegularName;
        public string m_RegularValue;
        public bool m_ValueReadOnly;
        public bool m_AutoName;
        public bool m_AutoNameReadOnly;
        public bool m_Checked;

        public NamingRegularInfo(NamingRegularInfo other)
        {
            m_Type = other.m_Type;
            m_RegularName = other.m_RegularName;
            m_RegularValue = other.m_RegularValue;
            m_ValueReadOnly = other.m_ValueReadOnly;
            m_AutoName = other.m_AutoName;
            m_AutoNameReadOnly = other.m_AutoNameReadOnly;
            m_Checked = other.m_Checked;
        }

        /// <summary>
        /// Parameter order differs from field order: isChecked comes fourth, before valueReadOnly.
        /// </summary>
        public NamingRegularInfo(NamingRegularType type
            , string regularName, string regularValue, bool isChecked
            , bool valueReadOnly, bool autoName, bool autoNameReadOnly)
        {
            m_Type = type;
            m_RegularName = regularName;
            m_RegularValue = regularValue;
            m_ValueReadOnly = valueReadOnly;
            m_AutoName = autoName;
            m_AutoNameReadOnly = autoNameReadOnly;
            m_Checked = isChecked;
        }

        /// <summary>
        /// Maps each rule type to its display label. A value not listed here returns an empty
        /// string.
        /// </summary>
        public static string GetRegularName(NamingRegularType regularType)
        {
            string strName = "";
            switch (regularType)
            {
                case NamingRegularType.NRT_Categoty:
                    strName = "类型拼接";
                    break;
                case NamingRegularType.NRT_Region:
                    strName = "区域";
                    break;
                case NamingRegularType.NRT_Level:
                    strName = "标高";
                    break;
                case NamingRegularType.NRT_Struct:
                    strName = "结构层";
                    break;
                case NamingRegularType.NRT_StructThickness:
                    strName = "结构厚度";
                    break;
                case NamingRegularType.NRT_Finish:
                    strName = "面层";
                    break;
                case NamingRegularType.NRT_FinishThickness:
                    strName = "面层厚度";
                    break;
                case NamingRegularType.NRT_Suffix:
                    strName = "后缀编码";
                    break;
            }

            return strName;
        }

    };
}
