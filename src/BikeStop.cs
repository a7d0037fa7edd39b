/*
 * Runs a pickup stop where the bike halts and a passenger boards. Each frame, Update re-finds the
 * active objects tagged PlayerBike, SittingPos and Pessanger, and reacts to StaticMannager.TimeUp
 * by removing the passenger, showing the fail panel and hiding this stop. When the bike enters the
 * trigger, the bike is frozen and IsHumanMove is set so the passenger walks over, and the loading
 * image is scheduled. When the passenger enters, it is seated and parented to the seat, and a
 * marker and checkpoint are spawned at the next stop. A second later the stop is hidden and the
 * timer restarts.
 */
using UnityEngine;

public class BikeStop : MonoBehaviour
{
	float X_Axis;
	float y_Axis;
	float Z_Axis;

	public GameObject Player;
	public GameObject PessangerStop;
	public GameObject SittingPos;
	public GameObject HumanPessanger;
	public GameObject NextStop;
	public GameObject FailPanel;
	public GameObject MarkerPointPos;
	public GameObject CurrentMarkerPoint;
	public GameObject CheckPoint;
	public GameObject CurrentCheckPoint;
	public GameObject LoadingImage;

	public adsJD MyAds;

	void Start()
	{
		StaticMannager.Parking = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rescanning every frame picks up bikes spawned after Start; if several are active, the
		// last one found wins.
		GameObject[] bikes = GameObject.FindGameObjectsWithTag ("PlayerBike");
		
		
		for (int i=0; i<bikes.Length; i++)
		{
			if (bikes[i].activeSelf)
			{
				Player = bikes[i];
			}
		}

		GameObject[] seats = GameObject.FindGameObjectsWithTag ("SittingPos");
		
		
		for (int i=0; i<seats.Length; i++)
		{
			if (seats[i].activeSelf)
			{
				SittingPos = seats[i];
			}
		}

		GameObject[] pessangers = GameObject.FindGameObjectsWithTag ("Pessanger");
		
		
		for (int i=0; i<pessangers.Length; i++)
		{
			if (pessangers[i].activeSelf)
			{
				HumanPessanger = pessangers[i];
			}
		}

		// TimeUp is cleared first, so this failure branch runs once per timeout rather than on
		// every frame.
		if(StaticMannager.TimeUp)
		{

			StaticMannager.TimeUp = false;
			StaticMannager.IsHumanMove = false;
			Destroy(HumanPessanger.gameObject);
			FailPanel.SetActive(true);
			MyAds.showInterstitialAd ();
			PessangerStop.SetActive(false);


		}
		
	}

	public void PessangerstopDestory()
	{
		LoadingImage.SetActive(false);
		StaticMannager.Timmer = true;
		PessangerStop.SetActive(false);
	

	}

	public void FadeIn()
	{

		LoadingImage.SetActive(true);


	}

	void OnTriggerEnter(Collider Other)
	{
		if (Other.gameObject.tag=="PlayerBike")
		{

			Debug.Log ("hahahhaaaaaaaaaaaaaaaaaaaaaaahhhahhahhahahha");

			StaticMannager.IsHumanMove = true;
			StaticMannager.Timmer = false;
			// A kinematic bike stays put while the passenger walks to it; it is released once the
			// passenger is seated.
			Player.GetComponent<Rigidbody>().isKinematic = true;
			Destroy(GameObject.FindWithTag("Marker"));
			Destroy(GameObject.FindWithTag("CheckPoint"));
			// The loading image appears 2.6 seconds after arrival and is hidden again by
			// PessangerstopDestory after the passenger is seated.
			Invoke ("FadeIn",2.6f);

		}

		if (Other.gameObject.tag=="Pessanger")
		{

			NextStop.SetActive(true);
			CurrentMarkerPoint = Instantiate(MarkerPointPos,NextStop.transform.position,NextStop.transform.rotation);
			CurrentCheckPoint = Instantiate(CheckPoint,NextStop.transform.position,NextStop.transform.rotation);

			// Snapping to SittingPos and parenting to it makes the passenger ride along with the
			// bike.
			Other.transform.position = SittingPos.transform.position;
			Other.transform.rotation = SittingPos.transform.rotation;

			Other.gameObject.transform.SetParent(SittingPos.transform);

			HumanPessanger.GetComponent<Animation>().Play("Sitting");
			Player.GetComponent<Rigidbody>().isKinematic = false;
			StaticMannager.IsHumanMove = false;
			Invoke("PessangerstopDestory",1);
		}
	}
}
