using System;
using System.IO;
using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon.ConstValue;

namespace RalmeNix.Formula
{
    /// <summary>
    /// Formula data as the editors store it: the text of a formula starts with the prefix of its
    /// type (FormulaFix, indexed by FormulaType; all the same length), followed by the editor's own data.
    /// </summary>
    public static class FormulaData
    {
        public static readonly string[] FormulaFix =
        {
            "{sw}", // ScienceWord
            "{mt}", // MathType
            "{lt}", // LaText
            "",     // None
            "{f7}", // Formula2007
            "{gf}", // GIF
            "{nm}", // Normal
            "{sg}", // Sing
            "{si}", // SingleImg
            "{st}", // SingleTxt
        };

        /// <summary>The prefix of a type.</summary>
        public static string GetFormulaFix(FormulaType type)
        {
            return FormulaFix[(int)type];
        }

        /// <summary>The type whose prefix the data starts with; None when it has none.</summary>
        public static FormulaType GetFormulaType(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                foreach (FormulaType type in Enum.GetValues(typeof(FormulaType)))
                {
                    var fix = GetFormulaFix(type);
                    if (fix.Length > 0 && data.StartsWith(fix, StringComparison.Ordinal))
                        return type;
                }
            }
            return FormulaType.None;
        }

        /// <summary>The folder for rendered formula images, their source files and the editor's
        /// installer (made when missing); it ends with a separator.</summary>
        public static string TempPath
        {
            get
            {
                var path = Path.Combine(SystemConstValue.TEMP_DATA_PATH, "Formula") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
