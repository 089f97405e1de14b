/*
 * Extension methods that fetch a Dictionary's key or value at a given position in its enumeration
 * order. Each one copies the Keys or Values collection into an array and indexes into that array.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxbeRa.DocxToQuestion
{
    public static class DicUntils
    {
        /// <summary>
        /// 通过下标获取字典的key
        /// </summary>
        public static TKey DictionaryKeyByIndex<TKey, TValue>(this Dictionary<TKey, TValue> dic, int index)
        {
            TKey key = default(TKey);
            // Any exception is swallowed, so the caller gets default(TKey) instead of an error.
            // That covers an index outside 0..Count-1 or a null dictionary.
            try
            {
                key = dic.Keys.ToArray()[index];
            }
            catch { }
            return key;
        }
        /// <summary>
        /// 通过下标获取字典的值
        /// </summary>
        public static TValue DictionaryValueByIndex<TKey, TValue>(this Dictionary<TKey, TValue> dic, int index)
        {
            TValue value = default(TValue);
            try
            {
                value = dic.Values.ToArray()[index];
            }
            catch { }
            return value;
        }
    }
}
