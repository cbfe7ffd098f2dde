using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravelor.HELPERS 
{
    // https://stackoverflow.com/questions/222598/how-do-i-clone-a-generic-list-in-c
    // IList<T> has no Clone of its own, so this extension clones the items one by one.
    public static class ListHelper
    {
        /// <summary>
        /// apply clone on listtoclone
        /// it is an extension for list of T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listToClone"></param>
        /// <returns></returns>
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            // A shallow list of items cloned one by one. A null item throws, and the result is a
            // new List<T>.
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

   
    }
}
