// Stand-in for Revit's API (Autodesk.Revit.DB compound structures): Revit is the host and is not rebuilt.
// Layers run from the exterior to the interior; the core is the layers between the exterior
// and the interior shell layers. Widths are in feet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

    public enum ShellLayerType { Exterior, Interior }

    public enum CompoundStructureError
    {
        NotImplemented, ThicknessIsZero, ThicknessNegative, CoreBoundaryPassThrough, NoLayers,
        CoreBoundaryRightOfThickLayer, CoreBoundaryLeftOfThickLayer, CoreBoundaryPassesThroughCavity,
        NoCoreLayers, SubLayerBelowMinimumWidth, SubLayerMaterialMissing, DuplicateLayerErrors,
        NoLayerForSubLayerError, SubLayerWidthGreaterThanTotalError, FormedFromOneDividedByZero,
        StructuralOrSubstructureExists
    }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width;
            Function = function;
            MaterialId = materialId;
        }

        public CompoundStructureLayer(CompoundStructureLayer other)
            : this(other.Width, other.Function, other.MaterialId)
        {
            LayerId = other.LayerId;
        }

        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; }

        /// <summary>The layer's place in its structure.</summary>
        public int LayerId { get; internal set; }
    }

    public class CompoundStructure
    {
        private List<CompoundStructureLayer> m_Layers = new List<CompoundStructureLayer>();
        private readonly HashSet<int> m_WrappingLayers = new HashSet<int>();
        private int m_ExteriorShellLayers;
        private int m_InteriorShellLayers;
        private int m_StructuralMaterialIndex = -1;

        private CompoundStructure() { }

        internal CompoundStructure(CompoundStructure other)
        {
            SetLayers(other.m_Layers);
            m_ExteriorShellLayers = other.m_ExteriorShellLayers;
            m_InteriorShellLayers = other.m_InteriorShellLayers;
            m_StructuralMaterialIndex = other.m_StructuralMaterialIndex;
            m_WrappingLayers.UnionWith(other.m_WrappingLayers);
        }

        /// <summary>A structure of the layers, all of them core.</summary>
        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers)
        {
            CompoundStructure structure = new CompoundStructure();
            structure.SetLayers(layers);
            return structure;
        }

        public IList<CompoundStructureLayer> GetLayers()
        {
            return m_Layers.Select(l => new CompoundStructureLayer(l)).ToList();
        }

        /// <summary>Sets copies of the layers; the shell layer counts go back to 0.</summary>
        public void SetLayers(IList<CompoundStructureLayer> layers)
        {
            m_Layers = layers.Select(l => new CompoundStructureLayer(l)).ToList();
            for (int i = 0; i < m_Layers.Count; i++) m_Layers[i].LayerId = i;
            m_ExteriorShellLayers = m_InteriorShellLayers = 0;
            m_WrappingLayers.Clear();
        }

        public int GetFirstCoreLayerIndex() { return m_ExteriorShellLayers; }

        public int GetLastCoreLayerIndex() { return m_Layers.Count - 1 - m_InteriorShellLayers; }

        public void SetNumberOfShellLayers(ShellLayerType shellLayerType, int numLayers)
        {
            int other = shellLayerType == ShellLayerType.Exterior ? m_InteriorShellLayers : m_ExteriorShellLayers;
            if (numLayers < 0 || numLayers + other > m_Layers.Count)
                throw new ArgumentOutOfRangeException("numLayers");
            if (shellLayerType == ShellLayerType.Exterior) m_ExteriorShellLayers = numLayers;
            else m_InteriorShellLayers = numLayers;
        }

        public int StructuralMaterialIndex
        {
            get { return m_StructuralMaterialIndex; }
            set
            {
                if (value < 0 || value >= m_Layers.Count) throw new ArgumentOutOfRangeException("value");
                m_StructuralMaterialIndex = value;
            }
        }

        public void SetParticipatesInWrapping(int layerIdx, bool participates)
        {
            if (layerIdx < 0 || layerIdx >= m_Layers.Count) throw new ArgumentOutOfRangeException("layerIdx");
            if (participates) m_WrappingLayers.Add(layerIdx);
            else m_WrappingLayers.Remove(layerIdx);
        }

        /// <summary>Checks the layers: there are some, none is negative, only a membrane is 0 wide, the core has a layer.</summary>
        public bool IsValid(Document document, out IDictionary<int, CompoundStructureError> errMap, out IDictionary<int, int> twoLayerErrorsMap)
        {
            // Only a missing layer list, negative or zero widths and an empty core are reported
            // here, and the document is not read; Revit's own check also reports the core
            // boundary, sublayer and other errors listed in CompoundStructureError.
            errMap = new Dictionary<int, CompoundStructureError>();
            twoLayerErrorsMap = new Dictionary<int, int>();
            if (m_Layers.Count == 0) errMap[-1] = CompoundStructureError.NoLayers;
            for (int i = 0; i < m_Layers.Count; i++)
            {
                if (m_Layers[i].Width < 0) errMap[i] = CompoundStructureError.ThicknessNegative;
                else if (m_Layers[i].Width == 0 && m_Layers[i].Function != MaterialFunctionAssignment.Membrane)
                    errMap[i] = CompoundStructureError.ThicknessIsZero;
            }
            if (m_Layers.Count > 0 && GetFirstCoreLayerIndex() > GetLastCoreLayerIndex())
                errMap[GetFirstCoreLayerIndex()] = CompoundStructureError.NoCoreLayers;
            return errMap.Count == 0;
        }
    }
}
