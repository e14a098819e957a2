// Stand-in for Revit's API (Autodesk.Revit.Attributes): Revit is the host and is not rebuilt.
using System;

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// Only Manual is defined here, while Revit's TransactionMode also has ReadOnly.
    /// </summary>
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; private set; }
    }
}
