/*
 * Adds a Dictionary lookup that returns a caller-chosen fallback instead of throwing when the key
 * is missing.
 */
using System.Collections.Generic;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    internal static class DictionaryExtension
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> input,
                                                        TKey key, TValue ifNotFound = default(TValue))
        {
            TValue value;

            // One lookup; a missing key yields ifNotFound, which is default(TValue), such as null
            // or 0, unless given.
            if (input.TryGetValue(key, out value))
                return value;

            return ifNotFound;
        }
    }
}
