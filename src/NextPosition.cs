using UnityEngine;

public class NextPosition : MonoBehaviour {

	public GameObject CurrentPos;
	public GameObject NextPos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A "Walking" object reaching this point makes the next waypoint the active EndPoint for
	/// HumanMove.
	/// </summary>
	void OnTriggerEnter(Collider Other)
	{

		if (Other.gameObject.tag=="Walking")
		{
			
			CurrentPos.SetActive (false);
			NextPos.SetActive (true);
		}
	}
}
