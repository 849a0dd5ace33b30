// Stand-in for UnityEngine.Handheld and AndroidActivityIndicatorStyle (engine not present): the activity indicator's state is kept for the start and tests.
namespace UnityEngine
{
    /// <summary>Device functions: the loading activity indicator.</summary>
    public static class Handheld
    {
        private static AndroidActivityIndicatorStyle s_style = AndroidActivityIndicatorStyle.DontShow;
        private static bool s_indicatorShown;

        /// <summary>Stand-in only: whether the activity indicator is showing.</summary>
        public static bool ActivityIndicatorShown
        {
            get { return s_indicatorShown; }
        }

        /// <summary>Chooses the indicator shown by StartActivityIndicator.</summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            s_style = style;
        }

        /// <summary>Shows the activity indicator (unless the style is DontShow).</summary>
        public static void StartActivityIndicator()
        {
            s_indicatorShown = s_style != AndroidActivityIndicatorStyle.DontShow;
        }

        /// <summary>Hides the activity indicator.</summary>
        public static void StopActivityIndicator()
        {
            s_indicatorShown = false;
        }
    }

    /// <summary>Android activity indicator styles (Unity's numbering).</summary>
    public enum AndroidActivityIndicatorStyle
    {
        /// <summary>No indicator.</summary>
        DontShow = -1,

        /// <summary>Large spinner.</summary>
        Large = 0,

        /// <summary>Inverted large spinner.</summary>
        InversedLarge = 1,

        /// <summary>Small spinner.</summary>
        Small = 2,

        /// <summary>Inverted small spinner.</summary>
        InversedSmall = 3,
    }
}
