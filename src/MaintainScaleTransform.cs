/*
 * Divides ScaleOverride by the product of a reference node's ancestor scales and uses the result
 * as this object's local scale. The node is either assigned directly or found by tag. The scale is
 * applied on enable and retried each frame until every axis of the product is non-zero. After that
 * it is not recomputed until the component is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MaintainScaleTransform : MonoBehaviour
{
	public enum NodeFindingMode
	{
		SpecifyNode,//default
		FindNodeByTag,
	}
	public NodeFindingMode Mode;
	private bool Initialised { get; set; }
	public Vector3 ScaleOverride = Vector3.one;
	public Transform Node;
	public string Tag;
	private DrivenRectTransformTracker DrivenRectTransformTracker;
	
	void OnEnable()
	{
		Initialised = false;
		RectTransform rt = transform as RectTransform;
		if(rt != null)
		{
			DrivenRectTransformTracker.Add(gameObject, rt, DrivenTransformProperties.Scale);
		}
		Initialise();
	}
	
	void OnDisable()
	{
		DrivenRectTransformTracker.Clear();
		Initialised = false;
	}
	
	void Update()
	{
		if(!Initialised)
		{
			Initialise();
		}
	}
	
	private void Initialise()
	{
		Vector3 absScale = GetAbsoluteScale();
		// Any zero axis would cause a division by zero, so this attempt is skipped and Update
		// retries it.
		if(absScale.x == 0 || absScale.y == 0 || absScale.z == 0)
		{
			return;
		}
		Vector3 scaleVector = ScaleOverride;
		// For example, ancestor x scales of 2 and 0.5 multiply to 1, so ScaleOverride.x is used
		// unchanged.
		scaleVector.x *= (1.0f / absScale.x);
		scaleVector.y *= (1.0f / absScale.y);
		scaleVector.z *= (1.0f / absScale.z);
		transform.localScale = scaleVector;
		Initialised = true;
	}
	
	private Vector3 GetAbsoluteScale()
	{
		Vector3 scale = Vector3.one;
		Transform node = GetNode();
		if(node != null)
		{
			// The walk starts at the node's parent, so the node's own scale is left out.
			Transform t = node.parent;
			while(t != null)
			{
				scale.x *= t.localScale.x;
				scale.y *= t.localScale.y;
				scale.z *= t.localScale.z;
				t = t.parent;
			}
		}
		return scale;
	}
	
	private Transform GetNode()
	{
		switch(Mode)
		{
		case NodeFindingMode.SpecifyNode:
			return Node;

		case NodeFindingMode.FindNodeByTag:
		{
			GameObject go = GameObject.FindGameObjectWithTag(Tag);
			if(go != null)
			{
				return go.transform;
			}
			return null;
		}
		default:
			break;
		}
		
		return null;
	}
}
