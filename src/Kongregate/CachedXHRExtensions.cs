/*
 * CleanCache forwards to a private static method whose body is empty.
 */
using UnityEngine;

namespace Kongregate
{
    public class CachedXHRExtensions
    {
        public static void CleanCache()
        {
            CachedXHRExtensions_CleanCache();
        }
        
        private static void CachedXHRExtensions_CleanCache()
        {
        }
    }
}
