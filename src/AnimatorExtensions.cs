/*
 * Searches an animator's layers in order for one whose current state matches "LayerName.name".
 * Returns that layer's state info, or false with a default info if no layer matches.
 */
using UnityEngine;

public static class AnimatorExtensions
{
	public static bool FindInfo(this Animator animator, string name, out AnimatorStateInfo currentInfo)
	{
		for(int i = 0; i < animator.layerCount; ++i)
		{
			string layer = animator.GetLayerName(i);
			string layeredName = string.Format("{0}.{1}", layer, name);

			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(i);

			if(info.IsName(layeredName))
			{
				currentInfo = info;
				return true;
			}
		}

		currentInfo = new AnimatorStateInfo();
		return false;
	}
}
