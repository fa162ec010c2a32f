/*
 * Hides the system mouse cursor when this object wakes.
 */
using UnityEngine;

public class CursorComponent : MonoBehaviour {

	void Awake ()
	{
		Cursor.visible = false;
	}

}
