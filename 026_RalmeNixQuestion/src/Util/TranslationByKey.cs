using System;
using System.Windows;
using System.Windows.Markup;

namespace RalmeNix.Question.Util
{
    /// <summary>
    /// {TranslationByKey Key}: the text of a language key, taken from the loaded language
    /// dictionaries as a dynamic resource, so it follows a change of language.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class TranslationByKey : MarkupExtension
    {
        public TranslationByKey()
        {
        }

        public TranslationByKey(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new DynamicResourceExtension(Key).ProvideValue(serviceProvider);
        }
    }
}
