/*
 * Moves the player by clicks on a ground plane through a NavMeshAgent that only plans the path and
 * moves nothing itself. Each frame Update turns the remaining distance into a speed factor and the
 * agent's desired velocity into a direction. FixedUpdate turns these into rotation and the
 * Animator speed parameter. A click spawns a flame marker at the target, which is stopped on
 * arrival or when the button is held. Holding the button makes the target track the mouse.
 */
using UnityEngine;

// This class is responsible for the player movement.

public class DonePlayerMovement : Singleton<DonePlayerMovement>
{
	public bool forceWalk;
	public InteractionBase currentEngagement;
	public GameObject meshObject;
	public GameObject flameObject;
	
	Transform m_t;
	Vector3 m_destinationPos;
	Vector3 m_movementDir;
	float m_moveSpeed;
	float m_destinationDist;
	NavMeshAgent m_navAgent;
	/// <summary>
	/// Set after the button has been held for more than 25 frames. Releasing then plants a stop
	/// point just ahead.
	/// </summary>
	bool m_isHolding;
	int m_isHoldingCounter;
	FlameController m_currentFlameObject;
	FlameController m_prevFlameObject;
	
	public Animator anim;				// Reference to the animator component.
	private DoneHashIDs hash;			// Reference to the HashIDs.
	public float turnSmoothing = 15f;	// A smoothing value for turning the player.
	public float speedDampTime = 0.1f;	// The damping for the speed parameter
	public float avgVelocity = 1.889f;
	
	bool m_moveOnClick = true;


	public bool moveOnClick
	{
		get
		{
			return m_moveOnClick;
		}
		set
		{
			m_moveOnClick = value;
		}
	}


	void Start ()
	{
		m_t = this.transform;
		m_navAgent = GetComponent<NavMeshAgent>();
		
		m_destinationPos = m_t.position;
		m_movementDir = Vector3.zero;
		
		// Set up references.
		anim = GetComponent<Animator>();
		hash = GameObject.FindGameObjectWithTag(DoneTags.gameController).GetComponent<DoneHashIDs>();
		
		// The agent only plans; rotation here and the Animator move the body.
		m_navAgent.updatePosition = false;
		m_navAgent.updateRotation = false;
	}
	
	
	public void SetDestinationPos(Vector3 destinationPos)
	{
		Debug.Log("SET DESTINATION");
		m_navAgent.SetDestination(destinationPos);
		m_destinationPos = destinationPos;
		
		// With forceWalk, a scripted destination turns off click-to-move until something sets it
		// back.
		if(forceWalk)
		{
			moveOnClick = false;
		}
	}
	

	public void SetRotation(Quaternion destinationRot)
	{
	}
	
	
	public bool reachedDestination
	{
		get
		{
			// Speed parameter at or near zero, as MovementManagement sets it to 0 when there is no
			// direction.
			return anim.GetFloat(hash.speedFloat) <= 0.001f;
		}
	}

	
	void FixedUpdate ()
	{
		// Store the movement direction.
		float h = m_movementDir.x;
		float v = m_movementDir.z;
		
		MovementManagement(h, v);
	}
	
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(m_destinationPos, 0.25f);
	}
	
	
	void Update()
	{
		m_destinationDist = m_navAgent.remainingDistance;
		// Remaining distance capped at 1; under 0.25 it counts as zero, so the factor is 0 or
		// between 0.25 and 1.
		m_moveSpeed = Mathf.Clamp(m_destinationDist, -1, 1);
		
		if(m_moveSpeed < 0.25f)
		{
			m_moveSpeed = 0;
		}
		

		// The marker is stopped once the player has come to rest.
		if(Mathf.Abs(m_moveSpeed) <= 0.001 && m_currentFlameObject != null)
		{
			m_prevFlameObject = m_currentFlameObject;
			m_prevFlameObject.Stop();
			m_currentFlameObject = null;
		}
		
		if((Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) && moveOnClick)
		{
			if(currentEngagement != null)
			{
				currentEngagement.Disengage();
				// The click only ends the engagement; the rest of Update is skipped this frame.
				return;
			}
		
			// NORMAL MOVEMENT
			Plane groundPlane = new Plane(Vector3.up, m_t.position);
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			float enter = 0.0f;
			
			if (groundPlane.Raycast(ray, out enter)) 
			{
				m_navAgent.SetDestination(ray.GetPoint(enter));
				m_destinationPos = ray.GetPoint(enter);
				
				// Only a fresh press stops the old marker, spawns a new one and starts the hold count
				// again.
				if(Input.GetMouseButtonDown(0))
				{
					m_isHoldingCounter = 0;
					m_prevFlameObject = m_currentFlameObject;
					if(m_prevFlameObject != null)
					{
						m_prevFlameObject.Stop();
					}
				
					GameObject newFlame = Instantiate(flameObject, m_destinationPos, Quaternion.identity) as GameObject;
					newFlame.transform.localScale = Vector3.one * 0.38f;
					m_currentFlameObject = newFlame.GetComponent<FlameController>();
					StartCoroutine(m_currentFlameObject.PlayFlame());
				}
			}
			
			// Delay Moving
			if(Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
			{
				m_isHoldingCounter ++;
				if(m_isHoldingCounter > 25 && !m_isHolding)
				{
					if(m_currentFlameObject != null)
					{
						m_prevFlameObject = m_currentFlameObject;
						m_prevFlameObject.Stop();
						m_currentFlameObject = null;
					}
					
					m_isHolding = true;
				}
			}
		}
		else if(m_isHolding)
		{
			// On release after a hold, the target becomes one unit ahead along the current
			// heading, so the player stops just past its position.
			m_navAgent.SetDestination(m_t.position + m_navAgent.desiredVelocity.normalized);
			m_isHolding = false;
			m_isHoldingCounter = 0;
		}
		
		// CALCULATE MOVEMENT DIRECTION
		if(Mathf.Abs(m_moveSpeed) >= 0)
		{
			// The agent's desired velocity scaled by the distance factor; FixedUpdate reads its x
			// and z.
			m_movementDir = m_navAgent.desiredVelocity * m_moveSpeed;
		}
		
	}
	
	
	void MovementManagement (float horizontal, float vertical)
	{
		if(currentEngagement != null && currentEngagement.engagementLocked)
		{
			return;
		}
	
		// Stair animations keep control of the body, so steering and speed changes wait until they
		// end.
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Walk Down Stairs") || anim.GetCurrentAnimatorStateInfo(0).IsName("Walk Up Stairs"))
		{
			return;
		}

		if (horizontal != 0f || vertical != 0f)
		{
			Rotating (horizontal, vertical);
			
			// The speed parameter is damped toward 5.5 while there is a direction, and snapped to
			// 0 otherwise.
			anim.SetFloat (hash.speedFloat, 5.5f, speedDampTime, Time.deltaTime);
		}
		else
		{
			anim.SetFloat (hash.speedFloat, 0f);
		}
	}
	

	void Rotating (float horizontal, float vertical)
	{
		Vector3 targetDirection = new Vector3 (horizontal, 0f, vertical);

		Quaternion targetRotation = Quaternion.LookRotation (targetDirection, Vector3.up);
		// Moves turnSmoothing × delta time of the way each step: 15 × 0.02 = 0.3 at a 0.02 s
		// physics step.
		Quaternion newRotation = Quaternion.Lerp (GetComponent<Rigidbody>().rotation, targetRotation, turnSmoothing * Time.deltaTime);

		GetComponent<Rigidbody>().MoveRotation (newRotation);
	}
	
	
	public void Rotating(Quaternion targetRotation)
	{
		Quaternion newRotation = Quaternion.Lerp (GetComponent<Rigidbody>().rotation, targetRotation, turnSmoothing * Time.deltaTime);

		GetComponent<Rigidbody>().MoveRotation (newRotation);
	}
}
