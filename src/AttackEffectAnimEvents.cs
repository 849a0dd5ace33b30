/// <summary>
/// Animation-event handlers for an attack effect: they play its battle sound, advance the
/// controller's current event timeline on a monster or city hit, and on cleanup hand Callback to
/// the controller before optionally destroying the effect object.
/// </summary>
public class AttackEffectAnimEvents : AnimEvents
{
    [AudioEvent(true, false)]
    public string AudioSFX;
    public string Callback { get; set; }
    public bool EnableDelete = true;
    
    public void PlaySFX()
    {
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:" + AudioSFX);
    }
    public void DeleteSelf()
    {
        Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, Callback);
        if (EnableDelete) { Destroy(gameObject); }
    }

    public void TriggerMonsterHit()
    {
        GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
    }

    public void TriggerCityHit()
    {
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/City Smash");
        GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
    }
}
