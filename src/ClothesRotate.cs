/*
 * Makes a hanging rigidbody sway with small random torque kicks at random intervals, and swing
 * harder with a sound when clicked.
 */
using UnityEngine;

public class ClothesRotate : MonoBehaviour {
	int m_frame;
	int m_frameOffset;
	
	void Start () {
		// With the centre of mass at the local origin, torque spins the body around its pivot.
		GetComponent<Rigidbody>().centerOfMass = Vector3.zero;
		GetComponent<Rigidbody>().AddRelativeTorque(Random.Range(-0.1f,0.1f), 0, 0, ForceMode.Impulse);
		m_frameOffset = Random.Range(400, 800);
	}
	
	void FixedUpdate () {
		m_frame ++;
		if(m_frame >= m_frameOffset)
		{
			GetComponent<Rigidbody>().AddRelativeTorque(Random.Range(-0.1f,0.1f), 0, 0, ForceMode.Impulse);
			// The counter restarts at 0–199 against a limit of 400–799, so the next kick comes
			// after about 200 to 800 physics steps.
			m_frame = Random.Range(0, 200);
			m_frameOffset = Random.Range(400, 800);
		}
	}
	
	void OnMouseDown()
	{
		GetComponent<Rigidbody>().AddRelativeTorque(5, 0, 0, ForceMode.Impulse);
		
		GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
		GetComponent<AudioSource>().Play();
	}
}
