/*
 * Draws a custom cursor that follows the mouse and switches between cursor objects by type. Keys
 * 1–3 or SetCursorType switch the type. Only the chosen cursor is active. Mouse button edges
 * trigger its press and release animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorController : Singleton<CursorController>
{
	public enum CursorType
	{
		None,
		Arrow,
		Eye,
		Knock
	}
	
	public CursorBase cursorArrow;
	public CursorBase cursorEye;
	public CursorBase cursorKnock;
	public Camera cursorCamera;

	Dictionary<CursorType, CursorBase> m_cursorDict;
	Transform m_t;
	/// <summary>
	/// Starts as None, so the first SetCursorType(Arrow) in Start is not skipped by the same-type
	/// check.
	/// </summary>
	CursorType m_cursorType;
	CursorBase m_currentCursor;
	bool m_cursorDown;


	void Start()
	{
		m_t = this.transform;

		Cursor.visible = false;
		SetCursorType(CursorType.Arrow);
	}


	void Update()
	{
		Vector3 pos = Input.mousePosition;
		// Keeps the cursor's own depth, so ScreenToWorldPoint places it on the same plane in front
		// of the cursor camera.
		pos.z = m_t.position.z;

		m_t.position = cursorCamera.ScreenToWorldPoint(pos);

		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			SetCursorType(CursorType.Arrow);
		}
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			SetCursorType(CursorType.Eye);
		}
		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			SetCursorType(CursorType.Knock);
		}
		
		if(Input.GetMouseButton(0))
		{
			// m_cursorDown records the press, so the down animation plays once per press and the
			// up animation once per release.
			if(!m_cursorDown)
			{
				StartCoroutine(m_currentCursor.PlayCursorDown());
				m_cursorDown = true;
			}
		}
		else
		{
			if(m_cursorDown)
			{
				StartCoroutine(m_currentCursor.PlayCursorUp());
			}
			
			m_cursorDown = false;
		}
	}


	Dictionary<CursorType, CursorBase> cursorDict
	{
		get
		{
			// Built lazily on first use from the inspector references; None has no entry.
			if(m_cursorDict == null)
			{
				m_cursorDict = new Dictionary<CursorType, CursorBase>();
				m_cursorDict.Add(CursorType.Arrow, cursorArrow);
				m_cursorDict.Add(CursorType.Eye, cursorEye);
				m_cursorDict.Add(CursorType.Knock, cursorKnock);
			}
			
			return m_cursorDict;
		}
	}


	public void SetCursorType (CursorType type)
	{
		if(type == m_cursorType)
		{
			return;
		}
		
		CursorBase newCursor;
		
		if(cursorDict.TryGetValue(type, out newCursor))
		{
			// Every cursor is hidden before the new one is shown, so only one is visible.
			foreach (KeyValuePair<CursorType, CursorBase> thisCursor in cursorDict) 
			{
				thisCursor.Value.gameObject.SetActive(false);
			}
			
			m_cursorType = type;
			m_currentCursor = newCursor;
			m_currentCursor.gameObject.SetActive(true);
		}
		else
		{
			// Reached for None, which has no dictionary entry.
			Debug.Log("Invalid Cursor Type: " + type);
		}
	}
}
