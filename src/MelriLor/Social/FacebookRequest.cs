/*
 * Base type for queued Facebook operations. It carries the request type, a started flag, a
 * single-use completion callback, and an error classification derived from a numeric code.
 * Subclasses override Begin to start their SDK call and call Complete when it returns. Plain Init
 * and Login instances only mark themselves started in Begin; FacebookManager's states complete
 * them.
 */
using System;
using System.Collections.Generic;

namespace MelriLor.Social
{
	public class FacebookRequest
	{
		#region Enums
		public enum RequestType
		{
			Init,
			Login,
			Graph,
			Feed,
			AppRequest,
			Permissions,
		}
		#endregion

		#region Class Constructor
		public FacebookRequest(RequestType type, Action<FacebookRequest> onCompleteCallback = null)
		{
			Type = type;
			IsComplete = false;
			m_onCompleteCallback = onCompleteCallback;
			// This goes through the setter. 0 is neither in the table nor at least 400, so the
			// request starts unerrored.
			ErrorCode = 0;
		}
		#endregion
		
		#region Class Properties
		public RequestType Type { get; protected set; }
		public bool IsComplete { get; protected set; } // has the request completed normally or in error?
		public FBResult Result { get; protected set; }
		public bool HasStarted { get; protected set; } // want this to be false to allow other requests to complete first
		
		private Action<FacebookRequest> m_onCompleteCallback = null;
		
		private int m_errorCode = 0;
		public int ErrorCode
		{
			get { return m_errorCode; }
			protected set
			{
				m_errorCode = value;
				
				// translate to an enum value we actually care about
				FacebookRequestError error;
				// The table is checked before the range: 403 maps to Forbidden, 404 to Unknown,
				// and 200 changes nothing. The flags are set here but never cleared.
				if (RequestErrorTypes.TryGetValue(m_errorCode, out error))
				{
					RequestError = error;
					IsErrored = true;
				}
				else if (value >= 400)
				{
					RequestError = FacebookRequestError.Unknown;
					IsErrored = true;
				}
			}
		}
		
		public static readonly Dictionary<int, FacebookRequestError> RequestErrorTypes = new Dictionary<int, FacebookRequestError>()
		{
			{ 400, FacebookRequestError.BadRequest },
			{ 403, FacebookRequestError.Forbidden },
			{ 1001, FacebookRequestError.LoginInvalidated },
		};
		
		public FacebookRequestError? RequestError { get; protected set; }
		public bool IsErrored { get; protected set; }
		#endregion
		
		#region Public API
		
		public void Complete(FBResult result = null)
		{
			// Guards against repeat completion, so the callback fires at most once even when
			// several states complete the same request.
			if (!IsComplete)
			{
				IsComplete = true;
				Result = result;
				
				// Any SDK error text is treated as code 400, so it surfaces as BadRequest.
				// StateLoggedIn reacts to that by rechecking the token.
				if ((Result != null) && (!string.IsNullOrEmpty(Result.Error)))
				{
					IsErrored = true;
					ErrorCode = 400;
				}
				
				if (m_onCompleteCallback != null)
				{
					m_onCompleteCallback(this);
				}
			}
		}
		
		// onComplete is only ever fired once, from the Complete() call
		public virtual void Begin()
		{
			HasStarted = true;
		}
		
		public override string ToString()
		{
			return string.Format("[FacebookRequest: Type={0}, IsComplete={1}, Result={2}, HasStarted={3}, ErrorCode={4}, RequestError={5}, IsErrored={6}]", Type, IsComplete, Result, HasStarted, ErrorCode, RequestError, IsErrored);
		}
		#endregion
	}
}
