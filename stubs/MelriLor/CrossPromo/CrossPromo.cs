// Stand-in for MelriLor.CrossPromo.CrossPromo (the maker's cross-promotion library, not present): no campaign is ever shown.
using System;

namespace MelriLor.CrossPromo
{
    /// <summary>
    /// Cross-promotion: with no campaign to show, Resume goes straight to the caller's fallback.
    /// </summary>
    public class CrossPromo
    {
        private static CrossPromo s_instance;

        /// <summary>The single instance.</summary>
        public static CrossPromo Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new CrossPromo();
                }
                return s_instance;
            }
        }

        /// <summary>Shows a cross-promotion if one is due; none is, so onNoCrossPromoShown runs.</summary>
        public void Resume(Action onNoCrossPromoShown)
        {
            if (onNoCrossPromoShown != null)
            {
                onNoCrossPromoShown();
            }
        }
    }
}
