/// <summary>
/// Relays the hp shake animation event to the linked health animation component, ignoring it until
/// one is assigned.
/// </summary>
public class HealthAnimationAnimEvents : AnimEvents
{
    public HealthAnimationComponent HealthAnimationComponent { get; set; }

    public void OnHPShakeAnimation()
    {
        if (HealthAnimationComponent != null)
        {
            HealthAnimationComponent.OnHPShakeAnimation();
        }
    }
}
