using System.Collections.Generic;
using Brameren;

namespace TSFoxgloveExtensions
{
    public static class TSFoxgloveExtensions
    {
        /// <summary>
        /// Reads a command result as T (see ParseNode.TryConvert). Returns false and gives
        /// default(T) when the key is missing or its value does not convert.
        /// </summary>
        public static bool TryGetValue<T>(this Dictionary<string, ParseNode> recv, string key, out T value)
        {
            ParseNode node;
            if (recv != null && recv.TryGetValue(key, out node) && ParseNode.TryConvert(node.value, out value))
            {
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
