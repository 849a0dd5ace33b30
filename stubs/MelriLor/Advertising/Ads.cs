// Stand-in for the ad objects of MelriLor.Advertising (the maker's advertising library, not present): Ad, Interstitial, Video, Banner.
using System;

namespace MelriLor.Advertising
{
    /// <summary>
    /// An advert shown by a provider; its State is driven by the provider's callbacks.
    /// </summary>
    public abstract class Ad
    {
        /// <summary>Life of an advert.</summary>
        public enum AdState
        {
            Unset,
            Initializing,
            Loading,
            Ready,
            Showing,
            Finished,
            Invalid
        }

        private AdState m_state = AdState.Unset;

        /// <summary>Current state; becoming Finished raises the Finished event.</summary>
        public AdState State
        {
            get { return m_state; }
            set
            {
                bool finishing = value == AdState.Finished && m_state != AdState.Finished;
                m_state = value;
                if (finishing)
                {
                    OnFinished();
                }
            }
        }

        /// <summary>Name of the ad network.</summary>
        public string Provider { get; protected set; }

        /// <summary>Whether this is a test advert.</summary>
        public bool TestAd { get; protected set; }

        /// <summary>Last error reported for this advert.</summary>
        public string Error { get; protected set; }

        /// <summary>Shows the advert; false when it cannot be shown.</summary>
        public abstract bool Show();

        /// <summary>Releases the advert: its Finished listeners are dropped.</summary>
        public virtual void Destroy()
        {
            ClearFinished();
        }

        /// <summary>Raises the subclass's Finished event.</summary>
        protected abstract void OnFinished();

        /// <summary>Drops the subclass's Finished listeners.</summary>
        protected abstract void ClearFinished();
    }

    /// <summary>
    /// Full-screen advert.
    /// </summary>
    public abstract class Interstitial : Ad
    {
        /// <summary>Raised when the advert has finished.</summary>
        public event Action<Interstitial> Finished;

        protected override void OnFinished()
        {
            if (Finished != null)
            {
                Finished(this);
            }
        }

        protected override void ClearFinished()
        {
            Finished = null;
        }
    }

    /// <summary>
    /// Video advert; AwardUser says whether watching earned the reward.
    /// </summary>
    public abstract class Video : Ad
    {
        /// <summary>Raised when the video has finished.</summary>
        public event Action<Video> Finished;

        /// <summary>Whether the user watched enough to be rewarded (set by the provider).</summary>
        public bool AwardUser { get; set; }

        protected override void OnFinished()
        {
            if (Finished != null)
            {
                Finished(this);
            }
        }

        protected override void ClearFinished()
        {
            Finished = null;
        }
    }

    /// <summary>
    /// Banner advert; only its position type is used.
    /// </summary>
    public abstract class Banner
    {
        /// <summary>Where a banner sits on screen.</summary>
        public enum AdPosition
        {
            Top,
            Bottom
        }
    }
}
