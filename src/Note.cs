/*
 * Component holding editable text, added through the Note/Add Note component menu.
 */
using UnityEngine;

[AddComponentMenu("Note/Add Note")]
public class Note : MonoBehaviour
{
	public string note = "Your note here!";
}
