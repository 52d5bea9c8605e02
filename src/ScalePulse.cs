using UnityEngine;

/// <summary>
/// Makes an object throb by scaling it with nested sines, each instance at its own random speed and
/// phase so copies drift apart.
/// </summary>
public class ScalePulse : MonoBehaviour {
	
	Transform m_t;
	float m_randomPhase;
	float m_randomSpeed;
	public float amplitude = 0.1f;
	
	void Start()
	{
		m_t = this.transform;
		m_randomPhase = Random.Range(-9000f,9000f);
		m_randomSpeed = Random.Range(4f, 7f);
	}
	
	void FixedUpdate()
	{
		float time = Time.time * m_randomSpeed + m_randomPhase;
		float phaseChanger = Mathf.Sin(time);
		// Each extra sine narrows the range: sin(t) spans ±1, the next ±0.841, then ±0.746, and
		// the final one ±0.678.
		float timeChanger = Mathf.Sin(phaseChanger);
		float timeChanger2 = Mathf.Sin(timeChanger);
		
		// With amplitude 0.1 the scale stays between about 0.932 and 1.068.
		m_t.localScale = Vector3.one * (Mathf.Sin(timeChanger2) * amplitude + 1);
	}
}
