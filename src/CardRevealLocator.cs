using UnityEngine;

/// <summary>
/// Marks a slot under CardContainer where one revealed card is parented; only its presence is used,
/// through GetComponentsInChildren.
/// </summary>
public class CardRevealLocator : MonoBehaviour 
{
    #region Members
    #endregion // Members

    #region Methods
	void Awake () 
    {
	
	}
	
    // Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
	
    #endregion // Methods
}
