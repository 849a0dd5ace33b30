/*
 * Posts to a feed. Begin marks the request started and calls FB.Feed with every field of the
 * stored FacebookFeedConfig. OnFeedFinished then forwards the SDK result to Complete, which runs
 * the caller's callback.
 */
using System;

namespace MelriLor.Social
{
	public class FacebookFeedRequest : FacebookRequest
	{
		#region Class Constructor
		public FacebookFeedRequest(FacebookFeedConfig config, Action<FacebookRequest> onCompleteCallback = null)
			: base(RequestType.Feed, onCompleteCallback)
		{
			m_feedConfig = config;
		}
		#endregion
		
		#region Private API
		private FacebookFeedConfig m_feedConfig = null;

		#endregion
		
		#region Public API
		public override void Begin()
		{
			base.Begin();
			
			FB.Feed(
				m_feedConfig.ToID,
			    m_feedConfig.Link,
			    m_feedConfig.LinkName,
				m_feedConfig.LinkCaption,
				m_feedConfig.LinkDescription, 
				m_feedConfig.PictureURL,
				m_feedConfig.MediaSource,
				m_feedConfig.ActionName,
			    m_feedConfig.ActionLink,
			    m_feedConfig.Reference, 
				m_feedConfig.Properties, 
				OnFeedFinished);
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Complete ignores any call after the first, so the callback fires at most once per
		/// request.
		/// </summary>
		private void OnFeedFinished(FBResult result)
		{
			Complete(result);
		}
		#endregion
	}
}
