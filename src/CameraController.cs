/*
 * Poses the camera by scrubbing its Animation clip rather than moving it directly. Each frame the
 * clip time is eased toward a target and sampled. The target comes from the distance between the
 * followed and target objects, until MoveToFrame pins it to one frame; Reset goes back to
 * following. The easing time is itself eased, so mode switches blend.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
	public Animation cameraAnimation;
	public Transform followObject;
	public float smoothTime = 0.1f;
	public GameObject targetObject;

	/// <summary>
	/// Easing time for the easing time: 0.8 blends slowly, and the 0.02 set by MoveToFrame switches
	/// almost at once.
	/// </summary>
	float m_smoothedSmoothSmoothTime = 0.8f;
	Transform m_targetT;
	float m_smoothTime;
	float m_smoothedSmoothTime;
	float m_smoothedSmoothVel;
	bool m_lockFollower;
	int m_targetFrame;
	float m_maxDistance;
	float m_targetAnimSpeed = 1;
	string m_animName;
	float m_animLength;
	float m_animTimeVelocity;
	float m_targetAnimSpeedVel;
	
	

	void Start()
	{
		m_targetT = targetObject.transform;
		m_smoothTime = smoothTime;
		m_smoothedSmoothTime = smoothTime;
		m_maxDistance = 198f;
		m_animName = cameraAnimation.clip.name;
		m_animLength = cameraAnimation.clip.length;
	}
	
	
	void Update()
	{
		m_targetAnimSpeed = 0;
		// The speed is damped toward zero, so the clip does not advance on its own; only the time
		// set below moves it.
		cameraAnimation[m_animName].speed = Mathf.SmoothDamp(cameraAnimation[m_animName].speed, m_targetAnimSpeed, ref m_targetAnimSpeedVel, 0.5f);
		
		m_smoothedSmoothTime = Mathf.SmoothDamp(m_smoothedSmoothTime, m_smoothTime, ref m_smoothedSmoothVel, m_smoothedSmoothSmoothTime);
		
		float dist = Mathf.Clamp(Vector3.Distance(followObject.position, m_targetT.position), 0, m_maxDistance);
		float targetValue;
		
		if(m_lockFollower)
		{
			targetValue = m_targetFrame / cameraAnimation.clip.frameRate;
		}
		else
		{
			// Inverse mapping: distance 198 gives time 0 and distance 0 gives the full clip
			// length, so with a 10 s clip a distance of 99 gives 5 s.
			targetValue = map(dist, m_maxDistance, 0, 0, m_animLength);
		}
		
		cameraAnimation[m_animName].time = Mathf.SmoothDamp(cameraAnimation[m_animName].time, targetValue, ref m_animTimeVelocity, m_smoothedSmoothTime);
		
		// Sample applies the new time to the pose this frame.
		cameraAnimation.Sample();
	}
	
	
	public void MoveToFrame(int targetFrame, float time)
	{
		m_lockFollower = true;
		m_smoothTime = time;
		m_smoothedSmoothSmoothTime = 0.02f;
		m_targetFrame = targetFrame;
	}
	
	
	public void Reset()
	{
		m_lockFollower = false;
		m_smoothedSmoothSmoothTime = 0.8f;
		m_smoothTime = smoothTime;
	}
	
	
	float map(float s, float a1, float a2, float b1, float b2)
	{
        return b1 + (s-a1)*(b2-b1)/(a2-a1);
    }
}
