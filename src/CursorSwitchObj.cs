/*
 * Hover trigger that swaps the cursor type and sets whether a click moves the character, then
 * restores Arrow and click-to-move on exit.
 */
using UnityEngine;

public class CursorSwitchObj : MonoBehaviour {

	public CursorController.CursorType cursorType = CursorController.CursorType.Arrow;
	public bool moveCharOnClick = true;


	void Start () 
	{
	}


	void OnMouseEnter()
	{
		if(enabled)
		{
			Singleton<CursorController>.Instance.SetCursorType(cursorType);
			Singleton<DonePlayerMovement>.Instance.moveOnClick = moveCharOnClick;
		}
	}
	
	
	void OnMouseExit()
	{
		// Exit restores the defaults even when the component is disabled.
		Singleton<CursorController>.Instance.SetCursorType(CursorController.CursorType.Arrow);
		Singleton<DonePlayerMovement>.Instance.moveOnClick = true;
	}
}
