/*
 * Shows the player's city or monster level in its Text. It refreshes on enable and whenever the
 * user-alias-changed event fires while enabled.
 */
using Profile;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UseLevel : MonoBehaviour
{
	public enum CityOrMonster
	{
		City,
		Monster
	};

	public CityOrMonster IsCityOrMonster;
	
	void OnEnable()
	{
		Refresh();
		
		UserAlias.OnUserAliasChanged += this.Refresh;
	}
	
	void OnDisable()
	{
		UserAlias.OnUserAliasChanged -= this.Refresh;
	}
	
	public void Refresh()
	{
		Text txt = gameObject.GetComponent<Text>();
		if(txt != null)
		{
			if(IsCityOrMonster == CityOrMonster.Monster)
				txt.text = PlayerProfile.Monster.Level.ToString("N0");
			else
				txt.text = PlayerProfile.City.Level.ToString("N0");
		}
	}
}
