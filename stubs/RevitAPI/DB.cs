// Stand-in for Revit's API (Autodesk.Revit.DB): Revit is the host and is not rebuilt.
// A document holds its elements in memory; as in Revit, it is changed only inside a started
// transaction, and a transaction rolled back undoes what was changed in it.
// Elements are made by their constructors (inside a transaction), the host's way to build a model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter { WALL_BASE_CONSTRAINT }
    public enum WallKind { Unknown, Basic, Curtain, Stacked }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; private set; }

        public static bool operator ==(ElementId left, ElementId right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return ReferenceEquals(left, right);
            return left.IntegerValue == right.IntegerValue;
        }

        public static bool operator !=(ElementId left, ElementId right) { return !(left == right); }
        public override bool Equals(object obj) { return this == obj as ElementId; }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(); }
    }

    /// <summary>The elements that Revit hands to a command; this add-in leaves it empty.</summary>
    public class ElementSet { }

    public class Parameter
    {
        private readonly ElementId m_Value;

        internal Parameter(ElementId value) { m_Value = value; }

        public ElementId AsElementId() { return m_Value; }
    }

    public class Document
    {
        private readonly List<Element> m_Elements = new List<Element>();
        private readonly Stack<Action> m_Undo = new Stack<Action>();
        private Transaction m_OpenTransaction;
        private int m_LastId;

        public Element GetElement(ElementId id)
        {
            return m_Elements.Find(e => e.Id == id);
        }

        /// <summary>Deletes the element and what depends on it (the walls of a wall type).</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            Element element = GetElement(elementId);
            if (element == null) throw new ArgumentException("The element does not exist in the document.");
            // Only walls of a deleted wall type count as dependents here, whereas Revit also
            // deletes any other element that depends on the deleted one.
            List<Element> deleted = m_Elements.FindAll(e => e == element || (e is Wall && ((Wall)e).WallType == element));
            Modify(() => m_Elements.AddRange(deleted));
            m_Elements.RemoveAll(deleted.Contains);
            return deleted.Select(e => e.Id).ToList();
        }

        internal IEnumerable<Element> Elements { get { return m_Elements; } }

        internal ElementId Add(Element element)
        {
            Modify(() => m_Elements.Remove(element));
            m_Elements.Add(element);
            return new ElementId(++m_LastId);
        }

        internal bool IsTypeNameTaken(Element type, string name)
        {
            return m_Elements.Exists(e => e != type && e.GetType() == type.GetType() && e.Name == name);
        }

        /// <summary>Records how to undo a change; refuses it outside a transaction.</summary>
        internal void Modify(Action undo)
        {
            if (m_OpenTransaction == null)
                throw new InvalidOperationException("Modifying is forbidden because the document has no open transaction.");
            m_Undo.Push(undo);
        }

        internal void Open(Transaction transaction)
        {
            if (m_OpenTransaction != null)
                throw new InvalidOperationException("Starting a new transaction is not permitted: another one has not been completed.");
            m_OpenTransaction = transaction;
        }

        internal void Close(bool commit)
        {
            while (!commit && m_Undo.Count > 0) m_Undo.Pop()();
            m_Undo.Clear();
            m_OpenTransaction = null;
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document m_Document;
        private bool m_Started;
        private bool m_Ended;

        public Transaction(Document document) { m_Document = document; }

        /// <summary>
        /// In this stub the name is ignored and nothing is returned, while Revit's Start records
        /// the name and returns a TransactionStatus; Commit and RollBack likewise return nothing
        /// here.
        /// </summary>
        public void Start(string name)
        {
            if (m_Started) throw new InvalidOperationException("The transaction has already been started.");
            m_Document.Open(this);
            m_Started = true;
        }

        public void Commit() { End(true); }
        public void RollBack() { End(false); }
        public bool HasStarted() { return m_Started; }
        public bool HasEnded() { return m_Ended; }

        public void Dispose()
        {
            if (m_Started && !m_Ended) RollBack();
        }

        private void End(bool commit)
        {
            if (!m_Started || m_Ended) throw new InvalidOperationException("The transaction is not open.");
            m_Ended = true;
            m_Document.Close(commit);
        }
    }

    public class Element
    {
        private string m_Name;

        protected Element(Document document, string name)
        {
            Document = document;
            m_Name = name;
            Id = document.Add(this);
        }

        public Document Document { get; private set; }
        public ElementId Id { get; private set; }

        public string Name
        {
            get { return m_Name; }
            set
            {
                if (this is ElementType && Document.IsTypeNameTaken(this, value))
                    throw new ArgumentException("The name \"" + value + "\" is already in use.");
                string oldName = m_Name;
                Document.Modify(() => m_Name = oldName);
                m_Name = value;
            }
        }

        /// <summary>
        /// Here every element gives null for every parameter (Wall overrides only the base
        /// constraint), while in Revit an element gives each parameter it has.
        /// </summary>
        public virtual Parameter get_Parameter(BuiltInParameter parameterId) { return null; }
    }

    public abstract class ElementType : Element
    {
        protected ElementType(Document document, string name) : base(document, name) { }

        public ElementType Duplicate(string name)
        {
            if (Document.IsTypeNameTaken(this, name) || Name == name)
                throw new ArgumentException("The name \"" + name + "\" is already in use.");
            return Copy(name);
        }

        protected abstract ElementType Copy(string name);
    }

    public class WallType : ElementType
    {
        private CompoundStructure m_Structure;

        /// <summary>A wall type of the kind; basic ones have a structure, the others none.</summary>
        public WallType(Document document, string name, WallKind kind, CompoundStructure structure) : base(document, name)
        {
            Kind = kind;
            m_Structure = structure == null ? null : new CompoundStructure(structure);
        }

        public WallKind Kind { get; private set; }

        /// <summary>A copy: changes to it reach the type only through SetCompoundStructure.</summary>
        public CompoundStructure GetCompoundStructure()
        {
            return m_Structure == null ? null : new CompoundStructure(m_Structure);
        }

        /// <summary>
        /// No validation is done here, but Revit throws when the structure is not valid for the
        /// wall type.
        /// </summary>
        public void SetCompoundStructure(CompoundStructure structure)
        {
            CompoundStructure oldStructure = m_Structure;
            Document.Modify(() => m_Structure = oldStructure);
            m_Structure = new CompoundStructure(structure);
        }

        protected override ElementType Copy(string name)
        {
            return new WallType(Document, name, Kind, m_Structure);
        }
    }

    public class Wall : Element
    {
        private readonly ElementId m_BaseLevelId;
        private WallType m_WallType;

        /// <summary>
        /// The wall's name is copied from its type once, so renaming the type or setting WallType
        /// leaves it unchanged. In Revit, a wall's Name follows its current type.
        /// </summary>
        public Wall(Document document, WallType wallType, Level baseLevel) : base(document, wallType.Name)
        {
            m_WallType = wallType;
            m_BaseLevelId = baseLevel.Id;
        }

        public WallType WallType
        {
            get { return m_WallType; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                WallType oldType = m_WallType;
                Document.Modify(() => m_WallType = oldType);
                m_WallType = value;
            }
        }

        public override Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return parameterId == BuiltInParameter.WALL_BASE_CONSTRAINT ? new Parameter(m_BaseLevelId) : null;
        }
    }

    public class Level : Element
    {
        public Level(Document document, string name, double elevation) : base(document, name) { Elevation = elevation; }

        /// <summary>In feet.</summary>
        public double Elevation { get; private set; }
    }

    public class Material : Element
    {
        public Material(Document document, string name) : base(document, name) { }
    }

    public class FilteredElementCollector
    {
        private readonly Document m_Document;
        /// <summary>
        /// With no OfClass call this stub returns every element, whereas Revit throws when a
        /// collector without a filter is iterated. A second OfClass here replaces the class instead
        /// of narrowing it as Revit does.
        /// </summary>
        private Type m_Class = typeof(Element);

        public FilteredElementCollector(Document document) { m_Document = document; }

        public FilteredElementCollector OfClass(Type type)
        {
            m_Class = type;
            return this;
        }

        public IList<Element> ToElements()
        {
            return m_Document.Elements.Where(e => m_Class.IsInstanceOfType(e)).ToList();
        }
    }
}
