/*
 * Holds the settings asset for the current tutorial battle as a process-wide singleton: LoadBattle
 * picks the asset by the profile's current step, ExitBattle clears it, and the battle flow
 * controller reads it in between.
 */
using UnityEngine;

using Profile;

public class NUFBattleSettingsManager
{
	// Singleton
	private static NUFBattleSettingsManager m_instance = new NUFBattleSettingsManager();
	public static NUFBattleSettingsManager Instance { get { return m_instance; } }

	// Constructor
	public NUFBattleSettingsManager()
	{
		BattleSettings = null;
	}

	// Public Properties
	public NUFBattleSettings BattleSettings { get; private set; }

	// Public Functions
	public void LoadBattle()
	{
		// Only the first and second battle steps load an asset; any other step returns and leaves
		// BattleSettings unchanged.
		switch (Profile.PlayerProfile.NUF.CurrentStep)
		{
		case Profile.ProfileNUF.NUFStep.FirstBattle:
		{
			BattleSettings = Resources.Load<NUFBattleSettings>("Data/NUF/NUFFirstBattleSettings");
		}
		break;
		case Profile.ProfileNUF.NUFStep.SecondBattle:
		{
			BattleSettings = Resources.Load<NUFBattleSettings>("Data/NUF/NUFSecondBattleSettings");
		}
		break;
		default:
			return;
		}

		
	}

	public void ExitBattle()
	{
		BattleSettings = null;
	}
}
