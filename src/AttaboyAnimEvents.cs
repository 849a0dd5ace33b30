using System;

/// <summary>
/// Animation events of an attaboy: calls back when its animation ends.
/// </summary>
public class AttaboyAnimEvents : AnimEvents
{
    /// <summary>Called when the attaboy's animation has finished.</summary>
    public Action OnAnimationFinishedCallback;

    /// <summary>Animation event at the end of the attaboy.</summary>
    public void OnAnimationFinished()
    {
        if (OnAnimationFinishedCallback != null)
        {
            OnAnimationFinishedCallback();
        }
    }
}
