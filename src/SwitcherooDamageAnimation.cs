/*
 * Counts a damage text from the effect's current rounded damage to an intended value over Duration
 * seconds. Counting starts when StartAnimation shows the locator's text and fires the finish
 * callback once; Setup must run first. An ElapsedTime of -1 marks the animation idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitcherooDamageAnimation : MonoBehaviour
{
    public float Duration;

    public Text DamageText { get; set; }
    public SwitcherooLocator Locator { get; private set; }
    public System.Action OnAnimationFinishedCallback { get; set; }
    public float DamageMultiplier { get; private set; }

    private float ElapsedTime { get; set; }
    private int StartValue { get; set; }
    private int EndValue { get; set; }

    void Awake()
    {
        ElapsedTime = -1f;
    }

    void Update()
    {
        if(ElapsedTime >= 0f)
        {
            ElapsedTime += Time.deltaTime;
            float percentage = Mathf.Clamp(ElapsedTime / Duration, 0f, 1f);
            // N0 formats with group separators and no decimals.
            DamageText.text = Lerp(percentage).ToString("N0");

            if (ElapsedTime >= Duration)
            {
                if(OnAnimationFinishedCallback != null)
                {
                    OnAnimationFinishedCallback();
                }
                ElapsedTime = -1f;
            }
        }
    }

    public void Setup(GameObject damageText, SwitcherooLocator locator, BattleEffect battleEffect, int intendedDamage)
    {
        DamageText = damageText.GetComponent<Text>();
        StartValue = battleEffect.CalculatedDamage;
        EndValue = intendedDamage;
        Locator = locator;
    }

    public void StartAnimation()
    {
        ElapsedTime = 0f;           
        Locator.DamageText.SetActive(true);
    }

    private int Lerp(float percentage)
    {
        // Example: start 100, end 300, percentage 0.25 gives 100 + 200 * 0.25 = 150.
        return Mathf.RoundToInt(StartValue + (EndValue - StartValue) * percentage);
    }
}
