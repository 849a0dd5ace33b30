/*
 * Supplies the attack and defense card ID lists and their shuffle flags for a battle, choosing
 * between preset battle settings, player config and the current match's opponent. When battle
 * settings exist they take priority: attack cards are sorted by them, defense cards come from
 * them, and both shuffle flags are false. Otherwise config flags can skip the first shuffle, and
 * defense falls back from the own deck, to a validated opponent state, to the own deck again.
 */
using System.Collections.Generic;
using Profile;
using UnityEngine;


    public static class GameDeckCardManager
    {
        public static List<int> AttackCards
        {
            get
            {
                // Copies the profile deck so sorting acts on the copy, not the profile's list.
                List<int> attackCards = new List<int>(PlayerProfile.AttackCards.Deck);
                if (NUFBattleSettingsManager.Instance.BattleSettings != null)
                {
                    NUFBattleSettingsManager.Instance.BattleSettings.SortAttackCards(attackCards);
                }
                return attackCards;
            }
        }

        public static bool ShuffleAttackCards
        {
            get
            {
                if (NUFBattleSettingsManager.Instance.BattleSettings != null)
                {
                    return false;
                }

                if (PlayerSettings.Instance.Config.IgnoreFirstShuffleAttack)
                {
                    return false;
                }
                return true;
            }
        }

        public static List<int> DefenseCards
        {
            get
            {
                if (NUFBattleSettingsManager.Instance.BattleSettings != null)
                {
                    // Only this branch returns a copy; the other branches hand back the source
                    // lists themselves, so changing their results changes those lists.
                    return new List<int>(NUFBattleSettingsManager.Instance.BattleSettings.DefenseCards);
                }
                else if (PlayerSettings.Instance.Config.FightOwnDefenseDeck)
                {
                    Debug.Log("Currently fighting own Defense Deck...");
                    return PlayerProfile.DefenseCards.Deck.Cards;
                }
                else if (PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState != null
                    && PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.Validate(false))
                {
                    return PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.DefenseCardsIDs;
                }
                else
                {
                    // The error is logged only when coming from the main menu; the own-deck
                    // fallback happens either way.
                    if (SceneLoaderMemory.CameFromMainMenu())
                    {
                        Debug.LogError("Opponent User State invalid! For now, using own defense deck...");
                    }
                    return PlayerProfile.DefenseCards.Deck.Cards;
                }
            }
        }

        public static bool ShuffleDefenseCards
        {
            get
            {
                if (NUFBattleSettingsManager.Instance.BattleSettings != null)
                {
                    return false;
                }

                if (PlayerSettings.Instance.Config.IgnoreFirstShuffleDefense)
                {
                    return false;
                }
                return true;
            }
        }
    }
