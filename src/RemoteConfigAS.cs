/*
 * Asset holding ad-unit identifiers for each device class, an active flag, and the endpoint
 * strings used to fetch remote config and to check purchase receipts.
 */
using UnityEngine;

public class RemoteConfigAS : ScriptableObject 
{
	[Header("DFP Control")]
    public bool DFPActive;

    public string ConfigURL = "http://config.example/games/api/v1/configs/monsters_ate_my_metropolis";

    [Header("IAP Verification")]
    public string IAPReceiptVerificationURL = "http://receipt-verify.example/mamm/validate.php";
    
    public string DFPAdUnitIPhone = string.Empty;
    public string DFPAdUnitIPad = string.Empty;
    public string DFPAdUnitAndroidPhone = string.Empty;
    public string DFPAdUnitAndroidTablet = string.Empty;
}
