/*
 * Spawns the visual effect for the monster's current attack card, looked up by the card's resource
 * name; a missing or invalid one logs an error and uses the library's first entry. Names listed in
 * MonsterLocatorEffects spawn at the model's attack locator, and all others spawn through
 * DynamicObjects. Once spawned, the effect plays its sound and gets OnMonsterAttackEffectFinished
 * as its callback name.
 */
using UnityEngine;

public class MonsterAttackAnimation : MonoBehaviour
{
	public DeferredInstantiation DynamicObjects;
	
	public MonsterAttackLocator MonsterLocator { get; set; }
	
	public MonsterAttackResourceLibrary MonsterEffectsLibrary;
	
	public string[] MonsterLocatorEffects;
	
	public void PlayAttackEffect()
	{
		Data.AttackCard attackCard = GameContext.Instance.AttackDeck.CurrentCard.GetComponent<AttackCardPopulator>().AttackCard;
		
		ResourcesObject effectResource = MonsterEffectsLibrary.GetResource(attackCard.Resource);
		if (effectResource == null || !effectResource.IsValid())
		{
			Debug.LogError("Effect resource \"" + attackCard.Resource + "\" not found! Defaulting to something else...");
			effectResource = MonsterEffectsLibrary.Resources[0].Resource;
		}
		
		System.Action<GameObject> onInstantiated = obj =>
		{
			AttackEffectAnimEvents eventhandler = obj.GetComponent<AttackEffectAnimEvents>();
			
			eventhandler.PlaySFX();
			
			eventhandler.Callback = "OnMonsterAttackEffectFinished";
		};
		
		if (MonsterLocatorEffects.Contains(attackCard.Resource))
		{
			MonsterLocator.DrainLocator.Instantiate(effectResource, onInstantiated);
		}
		else
		{
			DynamicObjects.Instantiate(effectResource, onInstantiated);
		}
	}
}
