/*
 * Each click first shows every object, then hides the next one in turn. The cycle includes an
 * extra step that shows all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGameObjectToggle : MonoBehaviour
{
	public Text Label;
	public GameObject[] Objects;
	
	private int CurrentIndex { get; set; }

	private void Awake()
	{
		CurrentIndex = 0;
	}
	
	public void OnClick()
	{
		if(Objects.Length > 0)
		{
			foreach(var o in Objects)
			{
				if(o != null)
				{
					o.SetActive(true);
				}
			}

			// The index runs from 0 to Length. With 3 objects it goes 1, 2, 3, 0: values 1 to 3
			// hide Objects[0] to Objects[2], and 0 shows all.
			CurrentIndex = (CurrentIndex+1) % (Objects.Length+1);

			if(CurrentIndex > 0)
			{
				var index = CurrentIndex-1;
				if(Objects[index] != null)
				{
					Objects[index].SetActive(false);

					Label.text = "Hiding "+Objects[index].name;
				}
			}
			else
			{
				Label.text = "Showing all";
			}
		}
	}
}
