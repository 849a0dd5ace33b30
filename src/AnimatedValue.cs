using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A displayed value with a range that moves from its current values to its target values over
/// Duration seconds, redrawing every frame; subclasses draw it (text, bar, fill, anchor).
/// </summary>
public class AnimatedValue : MonoBehaviour
{
    /// <summary>
    /// Seconds a move from the current values to the target values takes.
    /// </summary>
    public float Duration = 1.0f;

    /// <summary>
    /// Raised each time the current values reach the target values.
    /// </summary>
    public UnityEvent OnTargetValueReached = new UnityEvent();

    /// <summary>The lower end of the range shown now.</summary>
    public float CurrentMin { get; set; }

    /// <summary>The upper end of the range shown now.</summary>
    public float CurrentMax { get; set; }

    /// <summary>The value shown now.</summary>
    public float CurrentValue { get; set; }

    /// <summary>The lower end the range moves to.</summary>
    public float TargetMin { get; set; }

    /// <summary>The upper end the range moves to.</summary>
    public float TargetMax { get; set; }

    /// <summary>The value the display moves to.</summary>
    public float TargetValue { get; set; }

    private bool m_moving;
    private float m_elapsed;
    private float m_fromMin;
    private float m_fromMax;
    private float m_fromValue;
    private float m_toMin;
    private float m_toMax;
    private float m_toValue;

    /// <summary>
    /// Draws the current values.
    /// </summary>
    public virtual void UpdateDisplay()
    {
    }

    /// <summary>
    /// Draws the starting values.
    /// </summary>
    protected virtual void Start()
    {
        UpdateDisplay();
    }

    /// <summary>
    /// Shows these values at once and makes them the target too.
    /// </summary>
    public void SetInitialValues(float value, float min, float max)
    {
        CurrentValue = value;
        CurrentMin = min;
        CurrentMax = max;
        TargetValue = value;
        TargetMin = min;
        TargetMax = max;
        m_moving = false;
        UpdateDisplay();
    }

    /// <summary>
    /// Sets the values the display moves to from what it shows now.
    /// </summary>
    public void SetTargetValues(float value, float min, float max)
    {
        TargetValue = value;
        TargetMin = min;
        TargetMax = max;
    }

    /// <summary>
    /// Shows the target values at once, raising OnTargetValueReached if asked.
    /// </summary>
    public void UpdateImmediately(bool raiseTargetReached)
    {
        CurrentValue = TargetValue;
        CurrentMin = TargetMin;
        CurrentMax = TargetMax;
        m_moving = false;
        UpdateDisplay();

        if (raiseTargetReached && OnTargetValueReached != null)
        {
            OnTargetValueReached.Invoke();
        }
    }

    private void Update()
    {
        bool atTarget = CurrentValue == TargetValue && CurrentMin == TargetMin && CurrentMax == TargetMax;

        if (!atTarget)
        {
            // A new or changed target starts a fresh move from what is shown now.
            if (!m_moving || m_toValue != TargetValue || m_toMin != TargetMin || m_toMax != TargetMax)
            {
                m_moving = true;
                m_elapsed = 0.0f;
                m_fromValue = CurrentValue;
                m_fromMin = CurrentMin;
                m_fromMax = CurrentMax;
                m_toValue = TargetValue;
                m_toMin = TargetMin;
                m_toMax = TargetMax;
            }

            m_elapsed += Time.deltaTime;
            float t = Duration > 0.0f ? Mathf.Clamp01(m_elapsed / Duration) : 1.0f;

            CurrentValue = Mathf.Lerp(m_fromValue, m_toValue, t);
            CurrentMin = Mathf.Lerp(m_fromMin, m_toMin, t);
            CurrentMax = Mathf.Lerp(m_fromMax, m_toMax, t);

            if (t >= 1.0f)
            {
                UpdateImmediately(true);
                return;
            }
        }

        UpdateDisplay();
    }
}
