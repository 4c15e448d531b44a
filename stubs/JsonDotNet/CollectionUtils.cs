// Stand-in for the collection helper of the Json.NET source copy the game bundled (the NuGet package keeps its own internal).
using System;
using System.Collections.Generic;

namespace Plugins.JsonDotNet.Source.Utilities
{
    public static class CollectionUtils
    {
        /// <summary>The index of the first item that matches, or -1.</summary>
        public static int IndexOf<T>(IEnumerable<T> collection, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in collection)
            {
                if (predicate(item)) return index;
                index++;
            }
            return -1;
        }
    }
}
