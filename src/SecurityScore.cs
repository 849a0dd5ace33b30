using UnityEngine;
using System.Collections.Generic;
using System;
using MelriLor.Core;
using Profile;

/// <summary>
/// A class for storing security details for why your game may have been hacked.
/// </summary>
public class SecurityScore : PersistentObjectComponent<SecurityScore>
{
	// Key names.
	private const string BashInstalledKey = "bash_installed";
	private const string CanCreateProcessKey = "can_create_process";
	private const string RunningRootKey = "running_root";
	private const string CydiaInstalledKey = "cydia_installed";
	private const string CopiedProfileKey = "copied_profile";
	private const string DebuggerAttachedKey = "debugger_attached";
	private const string FailedIAPVerificationKey = "debugger_attached";
	private const string StatManipulationKey = "stat_manipulated";
	private const string SusSoftCurrencyKey = "sus_soft_curr";
	private const string SusHardCurrencyKey = "sus_hard_curr";
	private const string SusShippedDataKey = "sus_shipped_data";
	private const string SusPayloadDataKey = "sus_payload_data";
	
	/// <summary>
	/// Thresholds are inclusive because the checks below use &gt;=. For example, exactly 500000
	/// tokens sets SuspiciousSoftCurrency.
	/// </summary>
	public const int SoftCurrencyThreshold = 500000;
	public const int HardCurrencyThreshold = 50000;
	public const int TotalDiamondCardSuspicious = 12;
	
	/// <summary>
	/// The security type.
	/// </summary>
	public enum SecurityType
	{
		/// <summary>
		/// Each flag is one bit of an int kept in Parameters and in the profile. Changing a value
		/// changes the meaning of stored scores. Bits 5 to 9 are unused, and the highest is 1
		/// &lt;&lt; 16 = 65536.
		/// </summary>
		Bash = 1 << 0,
		CanCreateProcess = 1 << 1,
		RunningRoot = 1 << 2,
		Cydia = 1 << 3,
		CopiedProfile = 1 << 4,
		DebuggerAttached = 1 << 10,
		FailedIAPVerification = 1 << 11,
		SuspiciousGameStats = 1 << 12,
		SuspiciousHardCurrency = 1 << 13,
		SuspiciousSoftCurrency = 1 << 14,
		SuspiciousShippedData = 1 << 15,
		SuspiciousPayloadData = 1 << 16
	}
	
	/// <summary>
	/// manual flag that if set will be needed to be reported in the security score
	/// </summary>
	public bool FailedIAPVerification { get; set; }
	
	/// <summary>
	/// if the PayloadData has been changed by a third party the data will be 
	/// suspicious so we will mark it as such.
	/// </summary>
	public bool SuspiciousPayloadData { get; set; }
	
	/// <summary>
	/// Whether the local shipped data is suspicious.
	/// </summary>
	public bool SuspiciousShippedData { get; set; }
	
	/// <summary>
	/// Updates the security score.
	/// </summary>
	public void UpdateSecurityScore()
	{
		int securityScore = Parameters.SecurityScore;
		// The two stores are ORed and SetFlag only adds bits, so a flag set in either store stays
		// set in both.
		securityScore |= PlayerProfile.PCubed.SecurityScore;
		
		SetFlag(ref securityScore, SecurityType.SuspiciousSoftCurrency, PlayerProfile.Tokens.Current >= SoftCurrencyThreshold);
		SetFlag(ref securityScore, SecurityType.SuspiciousHardCurrency, PlayerProfile.Currency.Current >= HardCurrencyThreshold);
		SetFlag(ref securityScore, SecurityType.SuspiciousGameStats, PlayerProfile.Session.AcumulatedDiamondCount >= TotalDiamondCardSuspicious);
		SetFlag(ref securityScore, SecurityType.FailedIAPVerification, FailedIAPVerification);
		SetFlag(ref securityScore, SecurityType.SuspiciousShippedData, SuspiciousShippedData);
		SetFlag(ref securityScore, SecurityType.SuspiciousPayloadData, SuspiciousPayloadData);
		
		Parameters.SecurityScore = securityScore;
		PlayerProfile.PCubed.SecurityScore = securityScore;
	}
	
	/// <summary>
	/// Converts the security score to JSON.
	/// </summary>
	/// <returns>The security score to json.</returns>
	public string ConvertSecurityScoreToJSON()
	{
		Dictionary<string, object> statsDict = new Dictionary<string, object>();
		
		// For the moment only these stats have been agreed
		int securityFlag = Parameters.SecurityScore;
		statsDict.Add(SusSoftCurrencyKey, HasFlagSet(securityFlag, SecurityType.SuspiciousSoftCurrency));
		statsDict.Add(SusHardCurrencyKey, HasFlagSet(securityFlag, SecurityType.SuspiciousHardCurrency));
		statsDict.Add(StatManipulationKey, HasFlagSet(securityFlag, SecurityType.SuspiciousGameStats));
		
		// Convert to JSON
		return JSON.Serialise(statsDict);
	}
	
	/// <summary>
	/// Set the flag within the provided value.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="type">Type.</param>
	/// <param name="metCondition">If set to <c>true</c> met condition.</param>
	public void SetFlag(ref int data, SecurityType type, bool metCondition)
	{
		// A false condition leaves the bit as it was. Flags are never cleared here.
		if (metCondition)
		{
			data |= (int)type;
		}
	}
	
	/// <summary>
	/// Determines whether the provided value has flag set or not.
	/// </summary>
	/// <returns><c>true</c> if has the flag set; otherwise, <c>false</c>.</returns>
	/// <param name="data">Data.</param>
	/// <param name="type">Type.</param>
	public bool HasFlagSet(int data, SecurityType type)
	{
		// With a mask of several bits this is true if any one of them is set.
		if ((data & (int)type) == 0)
		{
			return false;
		}
		return true;
	}
}
