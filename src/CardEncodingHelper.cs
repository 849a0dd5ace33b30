/*
 * Converts integer card IDs to two-letter codes over a 52-letter alphabet (lowercase, then
 * uppercase) and back. Lists of codes are joined and split on commas, so list decoding reverses
 * list encoding for IDs 0 through 2703.
 */
using System;
using System.Collections.Generic;

public static class CardEncodingHelper {
	static readonly char[] characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

	/// <summary>
	/// This is bijective base 52 with 52 added first, so every ID gets at least two letters. For
	/// example, 0 becomes "aa", 51 becomes "aZ" and 52 becomes "ba", while 2704 already needs three
	/// letters.
	/// </summary>
	public static string EncodeCardID(int value) {
		value += characters.Length;
		string result = null;
		do {
			result = characters[value % characters.Length] + result;
			value /= characters.Length;
		} while (value-- != 0);
		return result;
	}

	public static int DecodeCardID(string cardString) {
		int result = 0;
		if(cardString.Length != 2) {
			UnityEngine.Debug.LogError("This card ID " + cardString + " does not have 2 characters!");
		}
		result = Array.IndexOf(characters, cardString.PadRight(2)[0]) * characters.Length;
		result += Array.IndexOf(characters, cardString.PadRight(2)[1]);
		return result;
	}

	public static string EncodeCardIDsToString(List<int> cardIDs) {
		string resultingString = string.Empty;
		for(int i = 0; i < cardIDs.Count; i++) {
			string encodedCard = EncodeCardID(cardIDs[i]);
			// An ID whose code is not two letters long is logged and left out of the string.
			if(encodedCard.Length != 2) {
				UnityEngine.Debug.LogError(string.Format("Card ID {0} does not have 2 characters!", cardIDs[i]));
			} else {
				if(resultingString.Length != 0) {
					resultingString += ",";
				}
				resultingString += encodedCard;
			}
		}

		return resultingString; 
	}
	public static List<int> DecodeCardIDsFromString(string encodedCards) {
		List<int> resultingList = new List<int>();

		if(string.IsNullOrEmpty(encodedCards)) {
			return resultingList;
		}

		string[] cardElements = encodedCards.Split(',');
		for(int i = 0; i < cardElements.Length; i++) {
			resultingList.Add(DecodeCardID(cardElements[i]));
		}
		return resultingList;
	}
}
