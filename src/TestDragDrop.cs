/*
 * Drag-and-drop test scene. Each drop removes the current draggable, counts it and refills
 * DragParent once it runs low. The gesture callbacks log into a rolling debug text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestDragDrop : MonoBehaviour
{
	public GameObject DragObject;
	public GameObject DragParent;
	public Text DropDisplay;
	public Text DebugText;
	
	public int MinDraggables;
	public int MaxDraggables;
	
	private int m_numDropped;
	private char[] separator = new char[] {'\n'};

	// Use this for initialization
	void Start ()
	{
		m_numDropped = 0;
		DropDisplay.text = "0";
		DebugText.text = string.Empty;
	}
	
	public void OnDragDropped()
	{
		// Destroy takes effect at the end of the frame, so if the dropped object is a child of
		// DragParent it is still counted in childCount below.
		DestroyObject(Draggable.CurrentDraggable.gameObject);
		
		m_numDropped++;
		
		if (DragParent.transform.childCount < MinDraggables + 1)
		{
			// The loop runs Max − Min + 1 times. With Min 2 and Max 4, three new draggables are
			// added when fewer than 3 children are counted.
			for (int i = MinDraggables; i <= MaxDraggables; ++i)
			{
				GameObject go = (GameObject)Instantiate(DragObject);
				go.transform.SetParent(DragParent.transform, false);
				go.SetActive(true);
			}
		}
		
		DropDisplay.text = m_numDropped.ToString();
	}
	
	public void OnTapped()
	{
		AddDebugText("Tapped");
	}
	
	public void OnDrag()
	{
		AddDebugText("Dragging");
	}
	
	public void OnDrop()
	{
		AddDebugText("Dropped");
	}
	
	public void OnHold()
	{
		AddDebugText("Holding");
	}
	
	public void OnRelease()
	{
		AddDebugText("Released");
	}
	
	private void AddDebugText(string text)
	{
		string newText = DebugText.text + "\n" + text;
		
		string[] lines = newText.Split(separator);
		// Dropping the text before the first newline keeps at most six lines, and the oldest entry
		// is removed when a seventh arrives. At the start the text is empty, so the first entry
		// sits after a blank line.
		if (lines.Length > 6)
		{
			newText = newText.Substring(newText.IndexOf('\n') + 1);
		}
		
		DebugText.text = newText;
	}
}
