/*
 * Shared registry for the battle scene. Instance finds the object tagged "GameController", adds
 * this component to it if it is missing, and returns null when no such object exists. Other
 * components fill these properties themselves; CriticalHitManager, for example, sets its entry in
 * Awake and clears it in OnDestroy.
 */
using UnityEngine;

public class GameContext : MonoBehaviour
{
    public static GameContext Instance
    {
        get
        {
            // A tag search runs on every access, which is why callers store the result in a local
            // variable.
            GameObject context = GameObject.FindGameObjectWithTag("GameController");
            if (context != null)
            {
                GameContext component = context.GetComponent<GameContext>();
                if (component == null)
                {
                    component = context.AddComponent<GameContext>();
                }
                return component;
            }
            return null;
        }
    }

    /// <summary>
    /// Each property is null until its owner registers it.
    /// </summary>
    public BattleController Controller { get; set; }
    
    public GameMonster Monster { get; set; }
    public GameCity City { get; set; }
    
    public GameAttackDeck AttackDeck { get; set; }
    public GameDefenseDeck DefenseDeck { get; set; }
    
    public InteractionsManager InteractionsManager { get; set; }
    public EffectFactory EffectFactory { get; set; }
    public AnimationSequenceManager AnimationSequenceManager { get; set; }
    public BuffEventManager BuffEventManager { get; set; }
    public ElementManager ElementManager { get; set; }
    public CriticalHitManager CriticalHitManager { get; set; }
    public HUD HUD { get; set; }
    public MegazonePointManager MegazonePointManager { get; set; }
    public HUDScreenFlash ScreenFlash { get; set; }
    
    public NUFBattleFlowController NUFController { get; set; }
    
    public AnimationManager AnimationManager { get; set; }
    
    public ExperienceBoostManager ExperienceBoostManager { get; set; }
}
