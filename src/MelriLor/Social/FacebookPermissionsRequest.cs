/*
 * Asks for extra permissions by running FB.Login with a comma-separated scope. If that succeeds,
 * it fetches /v2.0/me/permissions and completes with that reply, so the caller can parse the
 * current grants. A login error completes immediately with the login result.
 */
using System;
using System.Collections.Generic;
using Facebook;

namespace MelriLor.Social
{
	public class FacebookPermissionsRequest : FacebookRequest
	{
		#region Class Constructor
		public FacebookPermissionsRequest(string permissionsRequested, Action<FacebookRequest> onCompleteCallback = null)
			: base(RequestType.Permissions, onCompleteCallback)
		{
			m_permissionsRequested = permissionsRequested;
		}
		#endregion
		
		#region Class Properties
		public List<string> PermissionsResult { get; private set; }
		private string m_permissionsRequested = null;
		#endregion
		
		#region Private API

		#endregion
		
		#region Public API
		public override void Begin()
		{
			base.Begin();
			
			FB.Login(m_permissionsRequested, OnLoginFinished);
		}
		#endregion
		
		#region Event Handlers
		private void OnLoginFinished(FBResult result)
		{	
			if (string.IsNullOrEmpty(result.Error))
			{
				// The result of this second call, not the login's, is what Complete and the caller
				// see.
				FB.API("/v2.0/me/permissions", HttpMethod.GET, OnPermissionsRequestFinished);
			}
			else
			{
				Complete(result);
			}
		}
		
		private void OnPermissionsRequestFinished(FBResult result)
		{
			Complete(result);
		}
		#endregion		
	}
}
