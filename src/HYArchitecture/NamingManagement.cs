/*
 * Holds the text markers used to build and number wall type names, and two IComparer
 * implementations that give levels and WallTypeInfo entries a fixed order. The wall type comparer
 * uses the "(" marker to tell which names are numbered.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using WallNaming;

namespace HYArchitecture
{
    /// <summary>
    /// 墙类型名称的组成标记
    /// </summary>
    public class NamingManagement
    {
        /// <summary>
        /// 名称各部分之间的分隔
        /// </summary>
        public const string OneSpace = " ";
        /// <summary>
        /// 重命名产生的类型的标记（类型拼接“墙体组合*”带有此标记）
        /// </summary>
        public const string NamingMarkBit = "*";
        /// <summary>
        /// 名称中标高的占位，按墙所在标高的名称替换
        /// </summary>
        public const string Level = "#标高#";
        /// <summary>
        /// 重名时的编号：名称(1)
        /// </summary>
        public const string OneNameBreakMark = "(";
        /// <summary>
        /// Closes the duplicate number that OneNameBreakMark opens.
        /// </summary>
        public const string SpaceMark = ")";
    }

    /// <summary>
    /// 标高按高程从低到高排序
    /// </summary>
    public class LevelComparer : IComparer<Level>
    {
        public int Compare(Level x, Level y)
        {
            int order = x.Elevation.CompareTo(y.Elevation);
            // When elevations are equal, an ordinal name comparison keeps the order fixed. For
            // example, two levels at 3.0 named "B" and "A" sort as A, then B.
            return order != 0 ? order : string.CompareOrdinal(x.Name, y.Name);
        }
    }

    /// <summary>
    /// 图元个数不为0的类型在前，其中带编号的在最前；个数为0的类型在后；同组按名称排序
    /// </summary>
    public class WallTypeInfoComparer : IComparer<WallTypeInfo>
    {
        public int Compare(WallTypeInfo x, WallTypeInfo y)
        {
            // false sorts before true, so types with elements come first. For example, counts 5
            // and 0 give false.CompareTo(true) = -1.
            int order = (x.ElementsCount == 0).CompareTo(y.ElementsCount == 0);
            if (order == 0 && x.ElementsCount != 0)
            {
                // The arguments are swapped so that a numbered name (true) sorts before an
                // unnumbered one. This step runs only when both types have elements.
                order = IsNumbered(y).CompareTo(IsNumbered(x));
            }
            return order != 0 ? order : string.CompareOrdinal(x.FillName, y.FillName);
        }

        private static bool IsNumbered(WallTypeInfo wallTypeInfo)
        {
            return wallTypeInfo.FillName.IndexOf(NamingManagement.OneNameBreakMark, StringComparison.Ordinal) != -1;
        }
    }
}
