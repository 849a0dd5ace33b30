/*
 * Static helper that switches the Image on the object tagged "InputShield", which blocks input
 * while enabled. LockInputShield sets a flag that turns Enable and Disable into no-ops, so callers
 * enable, lock, and later unlock before disabling. IsInputShieldEnabled returns false when no
 * tagged object exists.
 */
using UnityEngine;

public class InputShield
{
	private static bool s_lockOn = false;

	public static void EnableInputShield()
	{
		if (s_lockOn)
		{
			return;
		}

		GameObject shield = GameObject.FindGameObjectWithTag("InputShield");
		if (shield != null)
		{
			Debug.Log("InputShield On");

			UnityEngine.UI.Image image = shield.GetComponent<UnityEngine.UI.Image>();
			image.enabled = true;
		}
	}

	public static void DisableInputShield()
	{
		if (s_lockOn)
		{
			return;
		}

		GameObject shield = GameObject.FindGameObjectWithTag("InputShield");
		if (shield != null)
		{
			Debug.Log("InputShield Off");
			UnityEngine.UI.Image image = shield.GetComponent<UnityEngine.UI.Image>();
			image.enabled = false;
		}
	}

	public static bool IsInputShieldEnabled()
	{
		bool enabled = false;

		GameObject shield = GameObject.FindGameObjectWithTag("InputShield");
		if (shield != null)
		{
			Debug.Log("InputShield Off");
			UnityEngine.UI.Image image = shield.GetComponent<UnityEngine.UI.Image>();
			enabled = image.enabled;
		}

		return enabled;
	}

	public static void LockInputShield(bool _lock)
	{
		Debug.Log(_lock ? "InputShield Locked" : "InputShield Unlocked");

		s_lockOn = _lock;
	}
}
