/*
 * Each frame, spins this object by a per-axis rate and, while a follow target exists, copies that
 * target's position plus an offset and its rotation, in world or local space. Start builds the
 * rate and picks the target: autoAssign first, then followPlayer, which overrides it; with neither
 * flag set, the value set in the inspector stays.
 */
using UnityEngine;

public class CircleParticle : MonoBehaviour
{

	public	bool		unchild;
	[Tooltip("Follows the Player on Start")]
	public 	bool 		followPlayer;
	[Tooltip("Follows the transform of the game object that contains the script")]
	public 	bool 		autoAssign;
	public	bool		inheritRotation;
	public	bool		inheritPosition;
	public	bool		xRandomValue;
	public	bool		yRandomValue;
	public	bool		zRandomValue;

	public	bool		localPosition;

	public 	float       velocityX;       
	public 	float       velocityY;       
	public 	float       velocityZ;       

	public 	float       offsetX;       
	public 	float       offsetY;       
	public 	float       offsetZ;       
	
	public 	GameObject  follow;      
	
	private Vector3 	rotationRate;
	private Vector3 	followPosition;

	void Start () 
	{
		// The rate is taken once here; later changes to velocityX, Y or Z reach it only through
		// the random rerolls in Update.
		rotationRate = new Vector3(velocityX, velocityY, velocityZ);
		if (autoAssign) 
		{
			follow = this.gameObject;
		}

		if(unchild) {
			transform.parent = null;
		}
		
		if (followPlayer == true) 
		{
			follow = GameController.Instance.player.gameObject;
		}
	}
	
	void Update () 
	{
		// Nothing spins, moves or rerolls while follow is unassigned or destroyed.
		if (follow) 
		{
					transform.Rotate(rotationRate);
			followPosition = follow.transform.position;
			if (!localPosition) 
			{
				if (inheritPosition == true) 
				{
					transform.position = 	new Vector3
												(followPosition.x + offsetX,
															followPosition.y + offsetY,
															followPosition.z + offsetZ
															);
				}

				if (inheritRotation == true) 
				{
					transform.rotation = new Quaternion
												(follow.transform.rotation.x,
													follow.transform.rotation.y,
													follow.transform.rotation.z,
													follow.transform.rotation.w
													);
				}
			}
			else {
				if (inheritPosition == true) 
				{
					transform.localPosition = 	new Vector3
												(followPosition.x + offsetX,
															followPosition.y + offsetY,
															followPosition.z + offsetZ
															);
					
				}	
							
				if (inheritRotation == true) 
				{
					transform.localRotation = new Quaternion
												(follow.transform.rotation.x,
													follow.transform.rotation.y,
													follow.transform.rotation.z,
													follow.transform.rotation.w
													);
				}
			}
			// Rerolls run after the spin, so the first frame uses the exact velocity. After that,
			// each flagged axis spins at a fresh value between 0 and its velocity, e.g. velocityX
			// 4 gives 0 to 4 degrees per frame.
			if (xRandomValue == true) 
			{
				rotationRate.x = Random.value * velocityX;
			}

			if (yRandomValue == true) 
			{
				rotationRate.y = Random.value * velocityY;
			}

			if (zRandomValue == true) 
			{
				rotationRate.z = Random.value * velocityZ;
			}
		}
	}
}
