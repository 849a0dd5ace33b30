/// <summary>
/// Session contract with two methods, resume and pause, which the Android and stub Omniture back
/// ends implement.
/// </summary>
public abstract class OmniturePlatform
{
    public abstract void ResumeSession();
    public abstract void PauseSession();
}
