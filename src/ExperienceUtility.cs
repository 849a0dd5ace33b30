/*
 * Computes experience gains and level progression for monsters and cities, reading every tunable
 * from the remote game config on each call instead of caching it. Level thresholds come from
 * ExpTotalForLevel, a power curve in the level scaled by a per-kind multiplier.
 * CalculateLevelChange walks those thresholds to apply a gain, while ExpBoundsForLevel and
 * ExpForNextLevel report a level's span. Battle and city gains start from a win or loss base
 * adjusted by a clamped level difference, and battle gains also add per-battle counts read from
 * TemporaryRewards.
 */
using UnityEngine;
using Data;

public static class ExperienceUtility
{
    public static int LevelsPerMilestone
    {
        get
        {
            // Fixed at 10, independent of the remote config.
            return 10;
        }
    }

    public static int StatLevelCap(bool isMonster)
    {
        if(isMonster)
        {
            return (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_MonsterStatCap;
        }
        
        return (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_CityStatCap;
    }

    public static int LevelCap
    {
        get
        {
            return (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_LevelCap;
        }
    }

    /// <summary>
    /// Multiplier applied to the power curve in ExpTotalForLevel; the config value is truncated to
    /// int.
    /// </summary>
    static int ExpMultiplier(bool isMonster)
    {
        if(isMonster)
        {
            return (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_MonsterExpMultiplier;
        }
        
        return (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_CityExpMultiplier;
    }

    /// <summary>
    /// Exponent of the level curve; for example, 1.5 makes thresholds grow as the level to the
    /// power 1.5 before scaling.
    /// </summary>
    static float ExpLevelRequirementGain(bool isMonster)
    {
        if(isMonster)
        {
            return (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_MonsterLevelRequirementGain;
        }
        
        return (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_CityLevelRequirementGain;
    }

    public static int ExpForCard(Card card)
    {
        // 100 is kept for any rarity outside the four listed cases.
        int baseCardExp = 100;

        switch(card.Rarity)
        {
        case CardRarity.Bronze:
		{
            baseCardExp = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_BronzeCardGain;
			break;
		}

        case CardRarity.Silver:
		{
            baseCardExp = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_SilverCardGain;
			break;
		}

        case CardRarity.Gold:
		{
            baseCardExp = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_GoldCardGain;
			break;
		}

        case CardRarity.Diamond:
		{
            baseCardExp = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_DiamondCardGain;
			break;
		}

        default:
            break;
        }

        return baseCardExp;
    }

    public static float ExpBoostForCard(Card card)
    {
        float baseCardBoost = 1.0f;

        // Cards without an ExperienceBoost play skill keep the neutral 1.0 whatever their rarity.
        if(card.PlaySkill.Type == PlaySkillType.ExperienceBoost)
        {
            switch(card.Rarity)
            {
            case CardRarity.Bronze:
            {
                baseCardBoost = (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_BronzeCardBoost;
                break;
            }

            case CardRarity.Silver:
            {
                baseCardBoost = (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_SilverCardBoost;
                break;
            }

            case CardRarity.Gold:
            {
                baseCardBoost = (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_GoldCardBoost;
                break;
            }

            case CardRarity.Diamond:
            {
                baseCardBoost = (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_DiamondCardBoost;
                break;
            }

            default:
            break;
            }
        }
        
        return baseCardBoost;
    }

    public static void CalculateLevelChange(int expGain, int oldExp, out int newExp, int oldLevel, out int newLevel, bool isMonster = true)
    {
        // Already at cap, no gain
        if(oldLevel >= LevelCap)
        {
            newExp = oldExp;
            newLevel = LevelCap;
            return;
        }

        newExp = oldExp + expGain;
        newLevel = oldLevel;

        float expRequirement = ExpLevelRequirementGain(isMonster);
        int baseExp = ExpMultiplier(isMonster);
        // Each threshold is the total experience needed to leave newLevel. With multiplier 100 and
        // exponent 2: level 1 with 50 exp and a gain of 100 gives 150; the level 1 threshold is
        // 100, so the level becomes 2, whose threshold of 400 stops the loop with 150 exp kept.
        int expForNextLevel = ExpTotalForLevel(newLevel, baseExp, expRequirement);
        while(newExp >= expForNextLevel)
        {
            ++newLevel;
            if(newLevel >= LevelCap)
            {
                // On reaching the cap, experience is pinned to the threshold just crossed and the
                // surplus is discarded.
                newExp = expForNextLevel;
                return;
            }
            expForNextLevel = ExpTotalForLevel(newLevel, baseExp, expRequirement);
        }
    }

    public static void ExpBoundsForLevel(int level, out int expPreLevel, out int expNextLevel, bool isMonster = true)
    {
        float expRequirement = ExpLevelRequirementGain(isMonster);
        int baseExp = ExpMultiplier(isMonster);

        // The lower bound is the previous level's total; for level 1 this is 0 raised to the
        // exponent, which is 0 for a positive exponent.
        expPreLevel = ExpTotalForLevel(level - 1, baseExp, expRequirement);
        expNextLevel = ExpTotalForLevel(level, baseExp, expRequirement);
    }

    public static int ExpForNextLevel(int level, bool isMonster = true)
    {
        float expRequirement = ExpLevelRequirementGain(isMonster);
        int baseExp = ExpMultiplier(isMonster);
        int expForNextLevel = ExpTotalForLevel(level, baseExp, expRequirement);
        int expForCurrentLevel = ExpTotalForLevel(level - 1, baseExp, expRequirement);

        // With multiplier 100 and exponent 2, level 2 spans 400 minus 100, so 300.
        return expForNextLevel - expForCurrentLevel;
    }

    public static int ExpTotalForLevel(int level, int baseExp, float expDiff)
    {
        // The power is truncated to int before scaling: exponent 1.5 at level 3 gives 5.196, then
        // 5, so 500 with multiplier 100, not 519.
        return baseExp * (int)Mathf.Pow(level, expDiff);
    }

    public static int CalculateBattleExp(bool isWin, int levelDiff)
    {
        int baseGain = 0;

        if(isWin)
        {
            baseGain = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_MonsterBattleWin;
        }
        else
        {
            baseGain = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_MonsterBattleLoss;
        }

        // Clamping to plus or minus 5 keeps the modifier from growing past five steps.
        levelDiff = Mathf.Clamp(levelDiff, -5, 5);
        // Scales the base by the per-step modifier and truncates: win base 100, modifier 0.1 and
        // difference 3 add 30 for 130, while difference -5 subtracts 50.
        baseGain += (int)(baseGain * ((float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_ModPerLevelDifference * levelDiff));
        
        // Adds a flat amount for each perfect interaction recorded for the current battle.
        baseGain += PersistentObjectComponent<TemporaryRewards>.Instance.BattlePerfectInteractions * (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_Perfects;

        // Positive when turns are under the limit; only then is the bonus added.
        int turnsUnderLimit = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_TurnLimit - PersistentObjectComponent<TemporaryRewards>.Instance.BattleTurnCount;
        if(turnsUnderLimit > 0)
        {
            baseGain += turnsUnderLimit * (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_TurnsUnderLimit;
        }
        return baseGain;
    }

    public static int CalculateCityExp(bool isWin, int levelDiff)
    {
        int baseGain = 0;

        if(isWin)
        {
            baseGain = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_CityDefenseWin;
        }
        else
        {
            baseGain = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_CityDefenseLoss;
        }

        levelDiff = Mathf.Clamp(levelDiff, -5, 5);
        // A single truncation after scaling: base 100, modifier 0.1 and difference -2 give 100
        // times 0.8, so 80.
        return (int)(baseGain * (1.0f + (float)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_ModPerLevelDifference * levelDiff));
    }
}
