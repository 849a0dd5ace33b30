/*
 * Plain settings for a feed post. Every string starts empty and Properties starts null, and
 * FacebookFeedRequest passes each field to FB.Feed.
 */
using System;
using System.Collections.Generic;
using Facebook;

namespace MelriLor.Social
{
	public class FacebookFeedConfig
	{
		public string ToID = String.Empty,
					Link = String.Empty,
					LinkName = String.Empty,
					LinkCaption = String.Empty,
					LinkDescription = String.Empty,
					PictureURL = String.Empty,
					MediaSource = String.Empty,
					ActionName = String.Empty,
					ActionLink = String.Empty,
					Reference = String.Empty;
			
		public Dictionary<string, string[]> Properties;	
	}
}
