/*
 * Formats the time left in the current tournament against the computed server time, once an expiry
 * has been set.
 */
using Data;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;

public class TournamentTimer : PersistentObjectComponent<TournamentTimer>
{
	private bool m_timerActive;
	private long m_expiryTime;
	private TimeService m_timeService;
	private StringTableData m_stringTableData;

	private void Start()
	{
		m_timerActive = false;
		m_timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		m_stringTableData = Database.Instance.GetData<StringTableData>();
	}

	public void SetTournamentExpiry(long expiry)
	{
		m_expiryTime = expiry;
		m_timerActive = true;
	}

	public string GetTimeUntilTournamentEnd()
	{
		// Being offline or having no expiry yet gives the no-connection text; a time desync gives
		// the connecting text.
		if (!m_timerActive ||
			!PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
		{
			return m_stringTableData.Translate("ID_TOURNAMENT_TIMER_NO_CONNECT");
		}

		if (PersistentObjectComponent<OnlineState>.Instance.TimeOutOfSync)
		{
			return m_stringTableData.Translate("ID_TOURNAMENT_TIMER_CONNECTING");
		}

		// The expiry is an epoch value converted to UTC; an expiry already past clamps to 0
		// seconds.
		var comp = Helpers.EpochTimeToUTCTime(m_expiryTime) - m_timeService.ComputedCurrentServerTime;
		int time = Mathf.Max(0, (int)comp.TotalSeconds);

		return Utilities.FormatExpiryTime(time, false);
	}
}
