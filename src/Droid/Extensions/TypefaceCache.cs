/*
 * Lazily provides one shared typeface cache, creating a DefaultTypefaceCache on first read if none
 * was assigned, and lets callers swap in their own.
 */
namespace MineTra.Droid.Extensions
{
    # region Public
    public static class TypefaceCache
    {
        #region Private Fields

        private static ITypefaceCache sharedCache;

        #endregion

        #region Public Properties

        public static ITypefaceCache SharedCache
        {
            get
            {
                if (TypefaceCache.sharedCache == null)
                {
                    TypefaceCache.sharedCache = new DefaultTypefaceCache();
                }

                return TypefaceCache.sharedCache;
            }
            set
            {
                // Before replacing, purges the old cache only when its type is exactly
                // DefaultTypefaceCache; a subclass or other implementation is dropped without
                // purging.
                if (TypefaceCache.sharedCache != null && TypefaceCache.sharedCache.GetType() == typeof(DefaultTypefaceCache))
                {
                    ((DefaultTypefaceCache)TypefaceCache.sharedCache).PurgeCache();
                }

                TypefaceCache.sharedCache = value;
            }
        }

        #endregion
    }
    #endregion
}
