/*
 * Moves Container from one transform to another along a three-point Bezier while blending
 * rotation, with progress shaped by the Motion curve over Duration seconds. Setup copies the
 * locator's damage text onto DamageValue, StartAnimation hides the locator's text, and the finish
 * callback fires once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitcherooPositionAnimation : MonoBehaviour
{
    public GameObject Container;
    public Text DamageValue;
    public AnimationCurve Motion;
    public float Duration;
    public float OffsetMagnitude;

    public SwitcherooLocator Locator { get; private set; }
    public System.Action OnAnimationFinishedCallback { get; set; }

    private float ElapsedTime { get; set; }
    private Vector3 FromPosition { get; set; }
    private Vector3 ToPosition { get; set; }
    private Quaternion FromRotation { get; set; }
    private Quaternion ToRotation { get; set; }

    private Bezier Curve { get; set; }

    void Awake()
    {
        ElapsedTime = -1f;
    }

    void Update()
    {
        if (ElapsedTime >= 0f)
        {
            ElapsedTime += Time.deltaTime;
            float percentage = Mathf.Clamp(ElapsedTime / Duration, 0f, 1f);

            // Where you are on the animation curve
            float interpetation = Motion.Evaluate(percentage);

            Container.transform.position = Curve.Get(interpetation);
            // Quaternion.Lerp clamps its factor, so curve values outside 0 to 1 move the position
            // but not the rotation.
            Container.transform.rotation = Quaternion.Lerp(FromRotation, ToRotation, interpetation);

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

    public void Setup(Transform from, Transform to, SwitcherooLocator locator)
    {
        FromPosition = from.position;
        ToPosition = to.position;
        Curve = CalculateBezier(FromPosition, ToPosition);
        Locator = locator;
        FromRotation = from.rotation;
        ToRotation = to.rotation;
        
        Text damageText = locator.DamageText.GetComponent<Text>();
        if(damageText != null)
        {
            DamageValue.text = damageText.text;
        }
    }

    public void StartAnimation()
    {
        ElapsedTime = 0f;
        Locator.DamageText.SetActive(false);
    }

    private Bezier CalculateBezier(Vector3 from, Vector3 to)
    {

        Vector3 mid = (from + to) / 2;
        Vector3 diff = to - from;


        // Swapping x and y gives the offset direction: going from (0,0,0) to (4,0,0) makes diff
        // (4,0,0), direction (0,1,0) and control point (2, OffsetMagnitude, 0). Equal endpoints
        // normalise to zero, leaving the control point at the midpoint.
        Vector3 lineNormal = new Vector3(diff.y, diff.x, diff.z);
        lineNormal.Normalize();
        Bezier bezier = new Bezier(3);
        bezier[0] = from;
        bezier[1] = mid + lineNormal * OffsetMagnitude;
        bezier[2] = to;

        return bezier;
    }
}
