/*
 * Tracks experience multipliers for the player's monster and for the city. Both start at 1.0 in
 * Awake and grow additively with each boost effect. The manager registers itself on GameContext so
 * the results screen can read it, and unregisters on destroy. ShowEffect spawns the first
 * "exp_boost" resource at a locator.
 */
using UnityEngine;

public class ExperienceBoostManager : MonoBehaviour
{
	public BaseResourceCollectionLibrary SkillLibrary;

	public float MonsterBoostPercentage { get; private set; }

	public float CityBoostPercentage { get; private set; }
	
	private void Awake()
	{
		GameContext.Instance.ExperienceBoostManager = this;
		MonsterBoostPercentage = 1.0f;
		CityBoostPercentage = 1.0f;
	}

	private void OnDestroy()
	{
		GameContext context = GameContext.Instance;
		if (context != null)
		{
			context.ExperienceBoostManager = null;
		}
	}

	public void AddExperience(BattleEffect effect, ExperienceBoostEffect data)
	{
		// An effect whose user is the monster's TargetableComponent boosts the monster; any other
		// user counts toward the city.
		if (effect.Context.User == GameContext.Instance.Monster.GetComponent<TargetableComponent>())
		{
			// Boosts add together, e.g. two boosts of 0.25 make the multiplier 1.5.
			MonsterBoostPercentage += data.BoostPercentage;
		}
		else
		{
			CityBoostPercentage += data.BoostPercentage;
		}
	}

	public GameObject ShowEffect(Transform locator)
	{
		var expBoosts = SkillLibrary.GetResources("exp_boost");
		if (expBoosts != null && expBoosts.Length > 0)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("Battle:SFX/UI/Cards/Experience");
			return GameResourcesObject.Instantiate(expBoosts[0], locator);
		}

		return null;
	}
}
