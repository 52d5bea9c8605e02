using UnityEngine;

/// <summary>
/// Holds the animator parameter ids; it sits on the object tagged GameController.
/// </summary>
public class DoneHashIDs : MonoBehaviour
{
	public int speedFloat;
	public int angularSpeedFloat;
	
	
	void Awake ()
	{
		speedFloat = Animator.StringToHash("Speed");
		angularSpeedFloat = Animator.StringToHash("AngularSpeed");
	}
}
