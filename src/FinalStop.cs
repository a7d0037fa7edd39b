/*
 * Marks the drop-off point where the bike parks so the passenger can get off. Update keeps Player
 * and Pessanger pointed at the active tagged objects. When the bike enters the trigger, the timer
 * stops and resets to 120, the bike is frozen, the passenger is unparented and set walking, and
 * the gameplay controls are hidden.
 */
using UnityEngine;

public class FinalStop : MonoBehaviour {

	public GameObject Player;
	public GameObject Pessanger;
	public GameObject TimeText;
	public GameObject GameControlPanel;
	// Use this for initialization
	void Start () {
	
		StaticMannager.Parking = true;

	}
	
	// Update is called once per frame
	void Update ()
	{

		GameObject[] bikes = GameObject.FindGameObjectsWithTag ("PlayerBike");
		
		
		for (int i=0; i<bikes.Length; i++)
		{
			if (bikes[i].activeSelf)
			{
				Player = bikes[i];
			}
		}

		GameObject[] pessangers = GameObject.FindGameObjectsWithTag ("Pessanger");
		
		
		for (int i=0; i<pessangers.Length; i++)
		{
			if (pessangers[i].activeSelf)
			{
				Pessanger = pessangers[i];
			}
		}
	
	}

	void OnTriggerEnter(Collider Other)
	{

		if (Other.gameObject.tag=="PlayerBike")
		{
			
			Debug.Log ("hahahhaaaaaaaaaaaaaaaaaaaaaaahhhahhahhahahha");
			
			StaticMannager.IsHumanMove = true;
			StaticMannager.Timmer = false;
			TimeText.SetActive (false);
			StaticMannager.TimeLeft = 120;
			StaticMannager.TimeLeftF = 120.0f;
			Player.GetComponent<Rigidbody>().isKinematic = true;

			// Unparenting lets HumanMove walk the passenger away instead of the passenger riding
			// on with the bike.
			Pessanger.gameObject.transform.parent = null;
			GameControlPanel.SetActive (false);
		}
	}
}
