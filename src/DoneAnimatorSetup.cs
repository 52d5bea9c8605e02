/*
 * Feeds speed and turning values to an Animator with damping, so the parameters ease toward their
 * targets.
 */
using UnityEngine;

public class DoneAnimatorSetup
{
	public float speedDampTime = 0.1f;
	public float angularSpeedDampTime = 0.7f;
	public float angleResponseTime = 0.6f;
	
	Animator anim;
	DoneHashIDs hash;

	public DoneAnimatorSetup(Animator animator, DoneHashIDs hashIDs)
	{
		anim = animator;
		hash = hashIDs;
	}

	public void Setup (float speed, float angle)
	{
		// Angle divided by response time: an angle of 1.2 gives an angular speed of 2 at the
		// default 0.6.
		float angularSpeed = angle / angleResponseTime;
		
		anim.SetFloat(hash.speedFloat, speed, speedDampTime, Time.deltaTime);
		anim.SetFloat(hash.angularSpeedFloat, angularSpeed, angularSpeedDampTime, Time.deltaTime);
	}
}
