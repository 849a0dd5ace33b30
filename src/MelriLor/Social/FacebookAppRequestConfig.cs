/*
 * Holds the parameters of an app request and records which FB.AppRequest form they belong to,
 * based on the constructor chosen. The constructors differ in whether an Open Graph action type
 * and object are given, and whether recipients are an explicit ID list or friend selector options.
 * All values are read-only after construction.
 */
using System.Collections.Generic;
using Facebook;

namespace MelriLor.Social
{
	public class FacebookAppRequestConfig
	{
		public FacebookAppRequestConfig(
			string message,
			OGActionType actionType,
			string objectId,
			string[] to,
			string data = "",
			string friendSelectorTitle = "")
		{
			// Explicit recipient IDs with an action type and object; Filters, ExcludeIDs and
			// MaxRecipients stay null.
			AppRequestBehaviour = AppRequestType.TypedWithTo;
			Message = message;
			ActionType = actionType;
			ObjectId = objectId;
			To = to;
			Data = data;
			FriendSelectorTitle = friendSelectorTitle;
		}
		
		public FacebookAppRequestConfig(
			string message,
			OGActionType actionType,
			string objectId,
			List<object> filters = null,
			string[] excludeIds = null,
			int? maxRecipients = null,
			string data = "",
			string friendSelectorTitle = "")
		{
			// The same typed form, but recipients are picked in the friend selector, so To stays
			// null.
			AppRequestBehaviour = AppRequestType.TypedWithFilters;
			Message = message;
			ActionType = actionType;
			ObjectId = objectId;
			Filters = filters;
			ExcludeIDs = excludeIds;
			MaxRecipients = maxRecipients;
			Data = data;
			FriendSelectorTitle = friendSelectorTitle;
		}
		
		public FacebookAppRequestConfig(
			string message,
			string[] to = null,
			List<object> filters = null,
			string[] excludeIds = null,
			int? maxRecipients = null,
			string data = "",
			string friendSelectorTitle = "")
		{
			// No action type or object, so ActionType keeps its default value and ObjectId stays
			// null.
			AppRequestBehaviour = AppRequestType.UnTyped;
			Message = message;
			To = to;
			Filters = filters;
			ExcludeIDs = excludeIds;
			MaxRecipients = maxRecipients;
			Data = data;
			FriendSelectorTitle = friendSelectorTitle;
		}
		
		#region Public Properties
		public string Message { get; private set; }
		
		public OGActionType ActionType { get; private set; }
		
		public string ObjectId { get; private set; }
		public string[] To { get; private set; }
		public List<object> Filters { get; private set; }
		public string[] ExcludeIDs { get; private set; }
		public int? MaxRecipients { get; private set; }
		/// <summary>
		/// Every constructor defaults this to an empty string rather than null.
		/// FacebookManager.AppRequest reads its Length and rejects values over 255 characters.
		/// </summary>
		public string Data { get; private set; }
		public string FriendSelectorTitle { get; private set; }
		
		public enum AppRequestType
		{
			TypedWithTo,
			TypedWithFilters,
			UnTyped,
		}		
		public AppRequestType AppRequestBehaviour { get; private set; }
		#endregion
	}
}
