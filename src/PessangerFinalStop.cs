/*
 * Handles the outcome at the drop-off stop. Update tracks the active bike and passenger. On TimeUp
 * it unparents the passenger and sets it walking, and three seconds later PessangerDestory removes
 * it, shows the fail panel and hides the stop. If the passenger reaches the trigger first, it is
 * removed, the bike is released, 200 coins are added to the saved total and the complete panel is
 * shown.
 */
using UnityEngine;

public class PessangerFinalStop : MonoBehaviour {

	public GameObject Player;
	public GameObject PessangerStop;
	public GameObject Pessanger;
	public GameObject CompletePannel;
	public GameObject FailPannel;
	public adsJD MyAds;
	// Use this for initialization
	void Start () {
	
		StaticMannager.Parking = true;
		MyAds.requestInterstitialAd ();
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

		if(StaticMannager.TimeUp)
		{
			
			
			// Cleared at once so the delayed failure is scheduled only once per timeout.
			StaticMannager. TimeUp = false;
			Pessanger.gameObject.transform.parent = null;
			StaticMannager.IsHumanMove = true;
			Invoke ("PessangerDestory",3);
		}

	}


	public void PessangerDestory()
	{

		StaticMannager.IsHumanMove = false;
		Destroy( Pessanger.gameObject);
		FailPannel.SetActive (true);
		MyAds.showInterstitialAd ();
		PessangerStop.SetActive(false);
	}

	void OnTriggerEnter(Collider Other)
	{
		
		if (Other.gameObject.tag=="Pessanger")
		{
			StaticMannager.IsHumanMove = false;
			Player.GetComponent<Rigidbody>().isKinematic = false;
			Destroy(Other.gameObject);
			CompletePannel.SetActive (true);
			MyAds.ShowDefaultAd ();
			// Coins persist in PlayerPrefs; the menu and gameplay coin labels read this same key.
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") +200);
			PessangerStop.SetActive(false);

		}
		
	}

}
