/*
 * Tracks which side acts first in the current turn. Initialise picks the first side, EndTurn
 * advances the temporary rewards to the next turn and swaps sides, and a haste swap, once armed,
 * flips the order a single extra time. BattleRecorder reads IsMonsterFirst.
 */
using UnityEngine;

public class TurnController
{
    public enum Turn
    {
        None = 0,
        Monster,
        City,
    }

    Turn m_currentTurn;
    bool m_enableHasteSwap;

    public TurnController()
    {
        m_currentTurn = Turn.None;
        PersistentObjectComponent<TemporaryRewards>.Instance.ClearRewards();
    }

    public bool IsMonsterFirst
    {
        get { return m_currentTurn == Turn.Monster; }
    }
    
    public bool IsCityFirst
    {
        get { return m_currentTurn == Turn.City; }
    }

    public void Initialise()
    {
        GameContext context = GameContext.Instance;

        // monster goes first if health is higher or equal
        if(context.Monster.Monster.Health >= context.City.Health)
        {
            // A tie goes to the monster: with health of 120 on both sides, the monster acts first.
            m_currentTurn = Turn.Monster;
        }
        else
        {
            m_currentTurn = Turn.City;
        }
    }
    
    public void Swap()
    {
        // If neither side has been set yet (None), a swap selects Monster.
        if (IsMonsterFirst)
        {
            m_currentTurn = Turn.City;
        }
        else
        {
            m_currentTurn = Turn.Monster;
        }
    }

    public void EnableHasteSwap()
    {
        m_enableHasteSwap = true;
    }

    public void PerformHasteSwap()
    {
        if (m_enableHasteSwap)
        {
            Swap();
        }
        // Clears the flag even when no swap took place, so each EnableHasteSwap call allows at
        // most one swap.
        m_enableHasteSwap = false;
    }

    public void EndTurn()
    {
        PersistentObjectComponent<TemporaryRewards>.Instance.NextBattleTurn();
        Swap();
    }
}
