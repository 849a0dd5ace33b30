/*
 * Wraps a Graph API call as a queued request. The constructor stores a versioned endpoint, an HTTP
 * method, and either a WWWForm or a field dictionary. Begin sends the call through FB.API, and the
 * reply is passed to Complete.
 */
using System;
using System.Collections.Generic;
using Facebook;

namespace MelriLor.Social
{
	public class FacebookAPIRequest : FacebookRequest
	{
		#region Class Constructor
		public FacebookAPIRequest(string endpoint, HttpMethod httpMethod, UnityEngine.WWWForm formData, Action<FacebookRequest> onCompleteCallback = null)
			: base(RequestType.Graph, onCompleteCallback)
		{
			// The version path is prefixed here, so "/me/friends" becomes "/v2.0/me/friends".
			// Callers therefore pass endpoints without a version, or it would appear twice.
			m_endpoint = c_versionString + endpoint;
			m_httpMethod = httpMethod;
			m_formData = formData;
		}
		public FacebookAPIRequest(string endpoint, HttpMethod httpMethod, Dictionary<string, string> fields, Action<FacebookRequest> onCompleteCallback = null)
			: base(RequestType.Graph, onCompleteCallback)
		{
			m_endpoint = c_versionString + endpoint;
			m_httpMethod = httpMethod;
			m_dictionaryData = fields;
		}
		#endregion
		
		#region Private API

		private const string c_versionString = "/v2.0";
		
		private string m_endpoint = null;
		private HttpMethod m_httpMethod = HttpMethod.POST;
		private UnityEngine.WWWForm m_formData = null;
		private Dictionary<string, string> m_dictionaryData = null;
		#endregion
		
		#region Public API
		public override void Begin()
		{
			base.Begin();
			
			// A form takes precedence. The dictionary is sent only when the form is null, so a
			// request never carries both.
			if (m_formData != null)
			{
				FB.API(m_endpoint, m_httpMethod, OnRequestFinished, m_formData);
			}
			else
			{
				FB.API(m_endpoint, m_httpMethod, OnRequestFinished, m_dictionaryData);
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
