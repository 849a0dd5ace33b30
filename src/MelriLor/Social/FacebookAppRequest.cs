/*
 * Shows an app request dialog described by a stored FacebookAppRequestConfig. Begin marks the
 * request started, then picks one of three FB.AppRequest overloads from the config's
 * AppRequestBehaviour. The dialog result goes to Complete, which fires the caller's callback.
 */
using System;

namespace MelriLor.Social
{
	public class FacebookAppRequest : FacebookRequest
	{
		#region Class Constructor
		public FacebookAppRequest(FacebookAppRequestConfig config, Action<FacebookRequest> onCompleteCallback = null)
			: base(RequestType.AppRequest, onCompleteCallback)
		{
			m_config = config;
		}
		#endregion
		
		#region Private API
		private FacebookAppRequestConfig m_config = null;
		#endregion
		
		#region Public API
		public override void Begin()
		{
			base.Begin();

			// The behaviour is fixed by which config constructor was used. Each case passes only
			// the fields that constructor sets. Recipients come from To, or from Filters,
			// ExcludeIDs and MaxRecipients, and the untyped case passes both.
			switch (m_config.AppRequestBehaviour)
			{
			case FacebookAppRequestConfig.AppRequestType.UnTyped:
				{
					FB.AppRequest(
						m_config.Message,
						m_config.To,
						m_config.Filters,
						m_config.ExcludeIDs,
						m_config.MaxRecipients,
						m_config.Data,
						m_config.FriendSelectorTitle,
						OnRequestFinished);
				}
				break;
			case FacebookAppRequestConfig.AppRequestType.TypedWithTo:
				{
					FB.AppRequest(
						m_config.Message,
						m_config.ActionType,
						m_config.ObjectId,
						m_config.To,
						m_config.Data,
						m_config.FriendSelectorTitle,
						OnRequestFinished);
				}
				break;
			case FacebookAppRequestConfig.AppRequestType.TypedWithFilters:
				{
					FB.AppRequest(
						m_config.Message,
						m_config.ActionType,
						m_config.ObjectId,
						m_config.Filters,
						m_config.ExcludeIDs,
						m_config.MaxRecipients,
						m_config.Data,
						m_config.FriendSelectorTitle,
						OnRequestFinished);
				}
				break;
			default:
				break;
			}
		}
		#endregion
		
		#region Event Handlers
		private void OnRequestFinished(FBResult result)
		{
			Complete(result);
		}
		#endregion
	}
}
