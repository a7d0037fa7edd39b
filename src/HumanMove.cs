/*
 * Moves a passenger toward the currently active EndPoint object while StaticMannager.IsHumanMove
 * is set, facing the target and playing the walk clip.
 */
using UnityEngine;

public class HumanMove : MonoBehaviour {

	public Transform EndPosition;
	public GameObject Endpos;
	public float Speed = 0.5f;
	
	public Animation anim;
	// Use this for initialization
	void Start ()
	{
		StaticMannager.IsHumanMove = false;

		anim = gameObject.GetComponent<Animation> ();
		anim.Play ("Idle");
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		GameObject[] endPoints = GameObject.FindGameObjectsWithTag ("EndPoint");
		
		
		// The last active EndPoint found wins; if none is active, EndPosition keeps its previous
		// value.
		for (int i=0; i<endPoints.Length; i++)
		{
			if (endPoints[i].activeSelf)
			{
				Endpos = endPoints[i];
				EndPosition=  Endpos.transform;
			}
		}

		if (StaticMannager.IsHumanMove)
		{
		anim.Play ("Walk");
		transform.LookAt(EndPosition);
		// MoveTowards never overshoots and advances at most Speed units per second; at 0.5 and 60
		// fps that is about 0.0083 per frame.
		transform.position = Vector3.MoveTowards(transform.position,EndPosition.position , Speed * Time.deltaTime);
		}
	
	}
}
