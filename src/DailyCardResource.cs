/*
 * Keeps a list of daily card entries and an anchor timestamp, which AnchorDate exposes as a
 * DateTime; after each load, Unity calls OnAfterDeserialize, which resets the wrapped integer
 * fields of every entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyCardResource : ScriptableObject, ISerializationCallbackReceiver
{
	[Serializable]
	public class DailyCardInfo 
	{
		public ObfuscatedInt CardType = 0;
		public bool isAttack;
		public ObfuscatedInt TokenCost = 3000;
	}

	public ObfuscatedLong AnchorTimeStamp = Utilities.ConvertToTimestamp(new DateTime(2015, 9, 28 , 0, 0, 0, DateTimeKind.Utc));
	public List<DailyCardInfo> DailyCards = new List<DailyCardInfo>();

	public DateTime AnchorDate
	{
		get
		{
			return Utilities.TimeFromEpoc(AnchorTimeStamp);
		}
	}

	public void OnAfterDeserialize()
	{
		for (int i = 0; i < DailyCards.Count; ++i)
		{
			DailyCardInfo info = DailyCards[i];
			// Sets m_type to int on both wrapped fields of each entry, so these two fields carry
			// it after every load.
			info.CardType.m_type = typeof(int);
			info.TokenCost.m_type = typeof(int);

			DailyCards[i] = info;

		}
	}

	public void OnBeforeSerialize()
	{

	}
}
