/*
 * Holds one process-wide LanguageType value in a static settable property.
 */
using AddinService.Enum;

namespace RalmeNix.HttpCommom.Language
{
    class LanguageTypeStorage
    {
        public static LanguageType LanguageType { get; set; }
    }
}
