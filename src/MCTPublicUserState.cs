using UnityEngine;
using System.Collections.Generic;
using Data;
using Profile;

/// <summary>
/// The class that stores all the public data and encrypts it and decrypts it.
/// </summary>
public class MCTPublicUserState
{
	public CardRarity HighestDefenseCardRarity;
	
	private const int NumberOfSeparators = 10;
	/// <summary>
	/// Caps keep the hex fields short for the 128-character check in Validate. 999999 is "F423F"
	/// (five characters) and 999 is "3E7" (three).
	/// </summary>
	private const int MaxPCValue = 999999;
	private const int MaxNumberOfPurchases = 999;
	private const int MaxTopTierCount = 99;
	
	private bool m_loaded;

	/// <summary>
	/// The different versions of UserState.
	/// </summary>
	public enum UserStateVersion
	{
		/// <summary>
		/// These values are written as the first field of the packed string. version_1_0_1 writes 2
		/// and version_1_0_2 writes 3. The static CurrentVersion picks which layout ToString writes;
		/// Decode follows the version read from the string.
		/// </summary>
		version_1_0_1 = 2,
		version_1_0_2 = 3,
	}

	/// <summary>
	/// The different data IDs of UserState.
	/// </summary>
	public enum UserStateDataId
	{	
		/// <summary>
		/// Each value is a field's position in the '|'-separated string, so this order must match
		/// the AddValue order in ToString. Version 1_0_1 writes only positions 0 to 10.
		/// PremiumCurrency (11), TotalPurchases (12) and TopTierCount (13) exist only in 1_0_2.
		/// </summary>
		Version = 0,
		CityLevel,
		CityHealth,
		CriticalDmgLvl,
		CriticalChanceLvl,
		RarityMultiplierLvlBronze,
		RarityMultiplierLvlSilver,
		RarityMultiplierLvlGold,
		RarityMultiplierLvlDiamond,
		AttackCardIDs,
		DefenseCardsIDs,
		PremiumCurrency,
		TotalPurchases,
		TopTierCount
	}

	/// <summary>
	/// Builder for UserState class.
	/// </summary>
	public class Builder
	{
		/// <summary>
		/// Holds the joined fields. It stays null until the first AddValue, so an empty builder
		/// builds null.
		/// </summary>
		private string values;

		public Builder()
		{
			values = null;
		}

		/// <summary>
		/// Build the class.
		/// </summary>
		/// <returns>User state string.</returns>
		public string Build()
		{
			return values;
		}

		/// <summary>
		/// Load a new value from a string.
		/// </summary>
		/// <returns>Builder.</returns>
		/// <param name="value">The new value.</param>
		public Builder AddValue(string value)
		{
			// A separator goes in only once something has been written, so the first field has no
			// leading '|'.
			string separator = !string.IsNullOrEmpty(values) ? "|" : string.Empty;
			values += separator + value;
			return this;
		}

		public override string ToString()
		{
			return values;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MCTPublicUserState"/> class.
	/// </summary>
	public MCTPublicUserState()
	{
		// CurrentVersion is static and is reread from remote config by every constructor, so the
		// most recent instance sets the layout for all instances.
		CurrentVersion = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.PublicUserStateVersion;
		AttackCardIDs = new List<int>();
		DefenseCardsIDs = new List<int>();
		Version = CurrentVersion;
		m_loaded = false;
		// -1 means "not set". Validate fails while any city, critical or multiplier field is still
		// -1.
		AttackCardID = -1;
		CityLevel = -1;
		CityHealth = -1;
		CriticalDmgLvl = -1;
		CriticalChanceLvl = -1;
		RarityMultiplierLvlBronze = -1;
		RarityMultiplierLvlSilver = -1;
		RarityMultiplierLvlGold = -1;
		RarityMultiplierLvlDiamond = -1;
		HighestDefenseCardRarity = CardRarity.Bronze;
		PremiumCurrency = 0;
		TotalPurchases = 0;
		TopTierCount = 0;
	}

	/// <summary>
	/// Provides the version of the Public User State.
	/// </summary>
	/// <value>The version.</value>
	public int Version { get; set; }

	/// <summary>
	/// Provides the level of the user's city.
	/// </summary>
	/// <value>The level.</value>
	public int CityLevel { get; set; }

	/// <summary>
	/// Provides the health of the user's city.
	/// </summary>
	/// <value>The health.</value>
	public int CityHealth { get; set; }

	/// <summary>
	/// Provides the level of the critical damage ponts.
	/// </summary>
	/// <value>The level.</value>
	public int CriticalDmgLvl { get; set; }

	/// <summary>
	/// Provides the level of the critical chance level.
	/// </summary>
	/// <value>The level.</value>
	public int CriticalChanceLvl { get; set; }

	/// <summary>
	/// Provides the Bronze multipler level.
	/// </summary>
	/// <value>The level.</value>
	public int RarityMultiplierLvlBronze { get; set; }

	/// <summary>
	/// Provides the Silver multipler level.
	/// </summary>
	/// <value>The level.</value>
	public int RarityMultiplierLvlSilver { get; set; }

	/// <summary>
	/// Provides the Gold multipler level.
	/// </summary>
	/// <value>The level.</value>
	public int RarityMultiplierLvlGold { get; set; }

	/// <summary>
	/// Provides the Diamond multipler level.
	/// </summary>
	/// <value>The level.</value>
	public int RarityMultiplierLvlDiamond { get; set; }

	/// <summary>
	/// Gets or sets the number of coins the player has.
	/// </summary>
	/// <value>The number of coins.</value>
	public int PremiumCurrency { get; set; }

	/// <summary>
	/// Gets or sets the total number of purchases ever made.
	/// </summary>
	/// <value>The total number of purchases.</value>
	public int TotalPurchases { get; set; }

	/// <summary>
	/// Gets or sets the top tier count of the player.
	/// </summary>
	/// <value>The top tier count.</value>
	public int TopTierCount { get; set; }

	public int AttackCardID { get; set; }

	/// <summary>
	/// IDs of the attack cards within current deck.
	/// </summary>
	public List<int> AttackCardIDs { get; set; }

	/// <summary>
	/// IDs of the defense cards within current deck.
	/// </summary>
	public List<int> DefenseCardsIDs { get; set; }

	/// <summary>
	/// The current version of public user state.
	/// </summary>
	public static int CurrentVersion { get; private set; }

	/// <summary>
	/// Get the multiplier level for the specified card rarity.
	/// </summary>
	/// <returns>Multiplier rarity level.</returns>
	/// <param name="r">Rarity card type.</param>
	public int GetRarityMultiplierLvl(CardRarity r)
	{
		if (r == CardRarity.Bronze)
		{
			return RarityMultiplierLvlBronze;
		}
		else if (r == CardRarity.Silver)
		{
			return RarityMultiplierLvlSilver;
		}
		else if (r == CardRarity.Gold)
		{
			return RarityMultiplierLvlGold;
		}
		else if (r == CardRarity.Diamond)
		{
			return RarityMultiplierLvlDiamond;
		}

		// Any rarity outside the four listed gives 1 rather than the -1 "unset" marker.
		return 1;
	}

	/// <summary>
	/// Packs the fields as uppercase hex joined by '|'. For example, version 3 with city level 10
	/// starts "3|A|". Only the two known versions produce output; any other CurrentVersion returns
	/// null. 1_0_1 stores just AttackCardID, while 1_0_2 stores the whole attack list plus the
	/// three counters.
	/// </summary>
	public override string ToString()
	{
		string output = null;
		switch ((UserStateVersion)CurrentVersion)
		{
		case UserStateVersion.version_1_0_1:
			output = new Builder()
					.AddValue(IntegerToString(Version))
					.AddValue(IntegerToString(CityLevel))
					.AddValue(IntegerToString(CityHealth))
					.AddValue(IntegerToString(CriticalDmgLvl))
					.AddValue(IntegerToString(CriticalChanceLvl))
					.AddValue(IntegerToString(RarityMultiplierLvlBronze))
					.AddValue(IntegerToString(RarityMultiplierLvlSilver))
					.AddValue(IntegerToString(RarityMultiplierLvlGold))
					.AddValue(IntegerToString(RarityMultiplierLvlDiamond))
					.AddValue(CardEncodingHelper.EncodeCardID(AttackCardID))
					.AddValue(CardEncodingHelper.EncodeCardIDsToString(DefenseCardsIDs))
					.Build();
			break;
		case UserStateVersion.version_1_0_2:
			output = new Builder()
					.AddValue(IntegerToString(Version))
					.AddValue(IntegerToString(CityLevel))
					.AddValue(IntegerToString(CityHealth))
					.AddValue(IntegerToString(CriticalDmgLvl))
					.AddValue(IntegerToString(CriticalChanceLvl))
					.AddValue(IntegerToString(RarityMultiplierLvlBronze))
					.AddValue(IntegerToString(RarityMultiplierLvlSilver))
					.AddValue(IntegerToString(RarityMultiplierLvlGold))
					.AddValue(IntegerToString(RarityMultiplierLvlDiamond))
					.AddValue(CardEncodingHelper.EncodeCardIDsToString(AttackCardIDs))
					.AddValue(CardEncodingHelper.EncodeCardIDsToString(DefenseCardsIDs))
					.AddValue(IntegerToString(PremiumCurrency))
					.AddValue(IntegerToString(TotalPurchases))
					.AddValue(IntegerToString(TopTierCount))
					.Build();
			break;
		}
		return output;
	}

	/// <summary>
	/// Null or empty input leaves every field as it was and m_loaded false. The layout branch below
	/// follows the Version read from the string, not the static CurrentVersion.
	/// </summary>
	public void Decode(string userStateString)
	{
		if (userStateString == null || userStateString.Length == 0)
		{
			m_loaded = false;
			return;
		}

		string[] values = userStateString.Split('|');

		Version = DecodeIntVariable(values, UserStateDataId.Version);
		CityLevel = DecodeIntVariable(values, UserStateDataId.CityLevel);
		CityHealth = DecodeIntVariable(values, UserStateDataId.CityHealth);
		CriticalDmgLvl = DecodeIntVariable(values, UserStateDataId.CriticalDmgLvl);
		CriticalChanceLvl = DecodeIntVariable(values, UserStateDataId.CriticalChanceLvl);
		RarityMultiplierLvlBronze = DecodeIntVariable(values, UserStateDataId.RarityMultiplierLvlBronze);
		RarityMultiplierLvlSilver = DecodeIntVariable(values, UserStateDataId.RarityMultiplierLvlSilver);
		RarityMultiplierLvlGold = DecodeIntVariable(values, UserStateDataId.RarityMultiplierLvlGold);
		RarityMultiplierLvlDiamond = DecodeIntVariable(values, UserStateDataId.RarityMultiplierLvlDiamond);
		// A 1_0_1 string has no position 13, so TopTierCount decodes as -1 there.
		TopTierCount = DecodeIntVariable(values, UserStateDataId.TopTierCount);

		switch ((UserStateVersion)Version)
		{
		case UserStateVersion.version_1_0_1:
			// Card fields are indexed directly, not through DecodeIntVariable. A string with fewer
			// than 11 fields throws IndexOutOfRangeException.
			AttackCardID = CardEncodingHelper.DecodeCardID(values[(int)UserStateDataId.AttackCardIDs]);
			break;
		case UserStateVersion.version_1_0_2:
			AttackCardIDs = CardEncodingHelper.DecodeCardIDsFromString(values[(int)UserStateDataId.AttackCardIDs]);
			PremiumCurrency = DecodeIntVariable(values, UserStateDataId.PremiumCurrency);
			TotalPurchases = DecodeIntVariable(values, UserStateDataId.TotalPurchases);
			break;
		}

		DefenseCardsIDs = CardEncodingHelper.DecodeCardIDsFromString(values[(int)UserStateDataId.DefenseCardsIDs]);
		// Must run after DefenseCardsIDs is replaced, because it reads that list.
		HighestDefenseCardRarity = GetHighestDefenseRarity();

		m_loaded = true;
	}

	/// <summary>
	/// Decode a variable from the (previously split) public user state string.
	/// </summary>
	/// <returns>The value as an integer.</returns>
	/// <param name="data">Data.</param>
	/// <param name="dataId">Data identifier.</param>
	private int DecodeIntVariable(string[] data, UserStateDataId dataId)
	{
		// A missing field gives -1, the same "unset" marker the constructor uses. A present field
		// that is not valid hex throws from int.Parse.
		int output = -1;
		int id = (int)dataId;

		if (id <= (data.Length - 1))
		{
			output = StringToInteger(data[id]);
		}

		return output;
	}

	/// <summary>
	/// Provide all the values from the player profile.
	/// </summary>
	public void SetValuesFromProfile()
	{
		CityLevel = PlayerProfile.City.Level;
		CityHealth = PlayerProfile.City.Health;
		CriticalDmgLvl = PlayerProfile.City.CriticalDmgLvl;
		CriticalChanceLvl = PlayerProfile.City.CriticalChanceLvl;
		RarityMultiplierLvlBronze = PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Bronze];
		RarityMultiplierLvlSilver = PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Silver];
		RarityMultiplierLvlGold = PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Gold];
		RarityMultiplierLvlDiamond = PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Diamond];
		TopTierCount = PlayerProfile.PCubed.TopTierCount;
		// Clamps keep currency in 0..999999 and purchases in 0..999, so each fits its short hex
		// field.
		PremiumCurrency = Mathf.Clamp(PlayerProfile.CumulativePC.Current, 0, MaxPCValue);
		TotalPurchases = Mathf.Clamp(PlayerProfile.Session.TotalIAPPurchasesMade, 0, MaxNumberOfPurchases);
		// Only the first attack card is kept for the 1_0_1 layout. The full deck goes into
		// AttackCardIDs on the next line.
		AttackCardID = PlayerProfile.AttackCards.Deck[0];
		SetAttackCardIDs(PlayerProfile.AttackCards.Deck);
		SetDefenseCardIDs(PlayerProfile.DefenseCards.Deck);
		// Called after SetDefenseCardIDs so the rarity reflects the new deck.
		HighestDefenseCardRarity = GetHighestDefenseRarity();

		m_loaded = true;
	}

	/// <summary>
	/// Provide all the values from the editor.
	/// </summary>
	/// <param name="values">Values.</param>
	public void SetValuesFromEditor(List<int> values, List<int> attackCardIDs,
		List<int> defenseCardIDs)
	{
		// values is indexed by UserStateDataId up to 8. Currency and purchases then come from
		// positions 9 and 10, unlike the packed layout, so the list needs at least 11 entries.
		// m_loaded is not set here, so Validate passes afterwards only with editorMode true.
		Version = values[(int)UserStateDataId.Version];
		CityLevel = values[(int)UserStateDataId.CityLevel];
		CityHealth = values[(int)UserStateDataId.CityHealth];
		CriticalDmgLvl = values[(int)UserStateDataId.CriticalDmgLvl];
		CriticalChanceLvl = values[(int)UserStateDataId.CriticalChanceLvl];
		RarityMultiplierLvlBronze = values[(int)UserStateDataId.RarityMultiplierLvlBronze];
		RarityMultiplierLvlSilver = values[(int)UserStateDataId.RarityMultiplierLvlSilver];
		RarityMultiplierLvlGold = values[(int)UserStateDataId.RarityMultiplierLvlGold];
		RarityMultiplierLvlDiamond = values[(int)UserStateDataId.RarityMultiplierLvlDiamond];
		PremiumCurrency = values[9];
		TotalPurchases = values[10];
		AttackCardIDs = attackCardIDs;
		DefenseCardsIDs = defenseCardIDs;
		HighestDefenseCardRarity = GetHighestDefenseRarity();
	}

	/// <summary>
	/// Sets the IDs of the current attack cards.
	/// </summary>
	public void SetAttackCardIDs(ProfileCardList attackCards)
	{
		// Refills the existing list in place, so any holder of the list sees the new cards.
		// Decode, by contrast, swaps in a new list.
		AttackCardIDs.Clear();
		AttackCardIDs.AddRange(attackCards);
	}

	/// <summary>
	/// Sets the defence cards the player is currently using.
	/// </summary>
	public void SetDefenseCardIDs(ProfileCardList defenceCards)
	{
		DefenseCardsIDs.Clear();
		DefenseCardsIDs.AddRange(defenceCards);
	}

	/// <summary>
	/// Gets the highest defense rarity that has been allocated.
	/// </summary>
	/// <returns>The highest defense rarity.</returns>
	private CardRarity GetHighestDefenseRarity()
	{
		// Starts at 0, so an empty deck yields the rarity whose value is 0. A higher enum value is
		// treated as the higher rarity.
		int highestDefenceRarity = 0;
		DefenseCardData defenseCardData = Database.Instance.GetData<DefenseCardData>();
		int maxID = defenseCardData.Count - 1;

		foreach (int cardID in DefenseCardsIDs)
		{
			// The first ID past the end of the table logs an error and returns Bronze at once,
			// ignoring the remaining cards.
			if (cardID > maxID)
			{
				ErrorTypes.LogError(ErrorType.PublicUserStateInvalidCard, cardID);
				return CardRarity.Bronze;
			}

			CardRarity rarity = defenseCardData[cardID].Rarity;

			if ((int)rarity > highestDefenceRarity)
			{
				highestDefenceRarity = (int)rarity;
			}
		}

		return (CardRarity)highestDefenceRarity;
	}

	/// <summary>
	/// Converts an integer to a hexadecimal string.
	/// </summary>
	/// <returns>The hexadecimal string.</returns>
	/// <param name="myInteger">My integer.</param>
	public string IntegerToString(int myInteger)
	{
		// "X" gives uppercase hex with no prefix: 255 becomes "FF" and -1 becomes "FFFFFFFF",
		// which StringToInteger parses back to -1.
		return myInteger.ToString("X");
	}

	/// <summary>
	/// Converts a hexadecimal string into an integer.
	/// </summary>
	/// <returns>The integer.</returns>
	/// <param name="myString">My string.</param>
	public int StringToInteger(string myString)
	{
		// HexNumber rejects a "0x" prefix and any non-hex text with a FormatException.
		return int.Parse(myString, System.Globalization.NumberStyles.HexNumber);
	}

	/// <summary>
	/// Validates the public user state.
	/// </summary>
	public bool Validate(bool editorMode = false)
	{
		string userStateString = ToString();
		bool lengthOK = userStateString.Length <= 128;

		int maxDefenseCardID = Database.Instance.GetData<DefenseCardData>().Count - 1;
		// An out-of-range defense card fails validation even in editor mode.
		foreach (int defenseCardID in DefenseCardsIDs)
		{
			if (defenseCardID > maxDefenseCardID)
			{
				return false;
			}
		}
		
		// Only the city, critical and multiplier fields are checked against -1. Version and the
		// counters are not checked.
		return (m_loaded || editorMode)
				&& lengthOK
				&& CityLevel != -1
				&& CityHealth != -1
				&& CriticalDmgLvl != -1
				&& CriticalChanceLvl != -1
				&& RarityMultiplierLvlBronze != -1
				&& RarityMultiplierLvlSilver != -1
				&& RarityMultiplierLvlGold != -1
				&& RarityMultiplierLvlDiamond != -1;
	}
}
