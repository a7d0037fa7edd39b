/*
 * Runs the main menu and the garage. Menu buttons switch panels and cameras, load the gameplay
 * scene and toggle sound. In the garage, the left and right buttons cycle BikeNumber through
 * BikeArray with wrap-around, replace the kinematic preview and save the browsed index as
 * BikeValue. LockSystem then shows either the buy price or the select button. Select copies
 * BikeValue into BikeNumber, which PlayBtnFuntion passes to gameplay through
 * StaticMannager.CurrentBike. Coins live in PlayerPrefs under TotalCoins; BuyBtnFunction spends
 * them and a finished rewarded video earns them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MainMenuMannager : MonoBehaviour {

	public GameObject MainMenuPannel;
	public GameObject GeragePannel;
	public GameObject WatchVideoPannel;
	public GameObject ExitPannel;
	public GameObject SettingPannel;

	// for Gerage
	public int BikeNumber = 0;
	public GameObject[] BikeArray;
	public GameObject BikeInitailPos;
	public GameObject CurrentBike;
	public GameObject MainCamera;
	public GameObject GerageCamera;
		
	private GameObject[] MainMenuTrucks;
	public GameObject SoundBtn;
	public Sprite SoundOn;
	public Sprite SoundOff;
	
	public GameObject BuyBtn;
	public GameObject BusPrice;
	public GameObject SelectBtn;
	public Text PriceText;
	public Text TotalCoins;
	public GameObject ParkingPoints;
	
	public GameObject[] Locked;
	public GameObject[] lvlbtn;
	public GameObject LoadingImage;

	public adsJD MyAds;
	// Use this for initialization
	void Awake()
	{
	MyAds.requestInterstitialAd ();	
	}
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Refreshed every frame so purchases and video rewards show at once.
		TotalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString ();
	}
	
	public void  BackBtn()
	{
		MainMenuPannel.SetActive(true);
		SettingPannel.SetActive(false);
		GeragePannel.SetActive(false);
		ExitPannel.SetActive(false);
		MainCamera.SetActive(true);
		GerageCamera.SetActive(false);
		ParkingPoints.SetActive(false);
		disable_all ();
	}

	public void PlayBtnFuntion()
	{
		// Reads the saved selection, so a bike takes effect only after SelectTruckBtnFuntion has
		// stored it; with no saved key, bike 0 is used.
		StaticMannager.CurrentBike = PlayerPrefs.GetInt("BikeNumber");
		LoadingImage.SetActive (true);
		SceneManager.LoadScene ("GamePlay");
		MyAds.showInterstitialAd ();
	}
	
	public void SettingBtn()
	{
		MainMenuPannel.SetActive(false);
		SettingPannel.SetActive(true);
	}

	
	public void GerageBtnFuntion()
	{

		// Entering the garage resets the saved selection, the browsed bike and BikeValue to bike 0 and
		// previews it. Previews are kinematic so they stay on the display point.
		PlayerPrefs.SetInt("BikeNumber", 0);
		BikeNumber = 0;
		PlayerPrefs.SetInt("BikeValue", 0);
		LockSystem ();
		CurrentBike = Instantiate (BikeArray [0], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
		CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
		MainMenuPannel.SetActive (false);
		MainCamera.SetActive (false);
		GerageCamera.SetActive (true);
		GeragePannel.SetActive (true);
		ParkingPoints.SetActive (true);
		MyAds.showInterstitialAd ();

	}
	
	public void ExitBtnFuntion()
	{
		MainMenuPannel.SetActive(false);
		ExitPannel.SetActive(true);
	}
	
	public void SelectLevelBtnFuntion(int Level)
	{
		PlayerPrefs.SetInt("Level",Level);
		StaticMannager.CurrentBike = PlayerPrefs.GetInt("BikeNumber");
	}
	public void SelectTruckBtnFuntion()
	{
		// BikeValue holds the previewed index; copying it makes that bike the one used on the next
		// play.
		PlayerPrefs.SetInt("BikeNumber",PlayerPrefs.GetInt("BikeValue"));
		Debug.Log ("BikeNumber"+PlayerPrefs.GetInt("BikeNumber"));
		MainCamera.SetActive (true);
		GerageCamera.SetActive (false);
		MainMenuPannel.SetActive (true);
		GeragePannel.SetActive (false);
		ParkingPoints.SetActive (false);
		disable_all  ();
	}
	public void FacebookBtnFuntion()
	{

		Application.OpenURL ("https://www.facebook.com/ExampleStudio-000000000000000/");
	}
	
	
	public void MoreAppsBtnFuntion()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=ExampleStudio");
	}
	
	
	public void MusicOnOffBtnFunction()
	{
		// Sound is saved as 1 for on and 0 for off. A missing key reads 1, as sound plays until
		// the first press turns it off.
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
			AudioListener.pause = true;
			SoundBtn.GetComponent<Image> ().sprite = SoundOff;
			PlayerPrefs.SetInt ("Sound", 0);
		} else {
			AudioListener.pause = false;
			SoundBtn.GetComponent<Image> ().sprite = SoundOn;
			PlayerPrefs.SetInt ("Sound", 1);
		}
	}
	
	public void LeftBtnFuntion()
	{
		
				
		// Moving left from bike 0 wraps to the last bike; for example, with 5 bikes index 0 goes
		// to 4.
		if(BikeNumber>0)
		{
			
			// The old preview is removed before the new one spawns, so one bike stands on the
			// display point.
			disable_all ();
			BikeNumber-=1;
			CurrentBike = Instantiate (BikeArray[BikeNumber], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
			CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
			print ("truck"+BikeNumber);
			PlayerPrefs.SetInt("BikeValue",BikeNumber);
			LockSystem ();

		}
		
		else if (BikeNumber==0)
		{
			
			disable_all ();
			BikeNumber = BikeArray.Length-1;
			CurrentBike = Instantiate (BikeArray [BikeArray.Length-1], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
			LockSystem ();
			CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
			Debug.Log("truck" +BikeNumber);
			PlayerPrefs.SetInt("BikeValue",BikeNumber);
			
		}
		
		else 
		{
			
			
			disable_all ();
		
			CurrentBike = Instantiate (BikeArray [BikeNumber-=1], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
			CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
			PlayerPrefs.SetInt("BikeValue",BikeNumber-=1);
			
			
			
		}
		
		
		
	}
	
	
	
	public void RightBtnFunction()
	{
		// Moving right from the last bike wraps to 0; for example, with 5 bikes index 4 goes to 0.
		if(BikeNumber<BikeArray.Length-1)
		{
			
			disable_all ();
			BikeNumber+=1;
			BikeArray[BikeNumber].SetActive(true);
		 
			CurrentBike = Instantiate (BikeArray[BikeNumber], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
			CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
			LockSystem ();
			Debug.Log ("truck"+BikeNumber);
			PlayerPrefs.SetInt("BikeValue",BikeNumber);
		}
		
		else
		{
			
			disable_all ();

			CurrentBike = Instantiate (BikeArray [0], BikeInitailPos.transform.position, BikeInitailPos.transform.rotation);
			CurrentBike.GetComponent<Rigidbody>().isKinematic = true;
			BikeNumber = 0;
			Debug.Log ("Truck" +BikeNumber);
			PlayerPrefs.SetInt("BikeValue",BikeNumber);
			LockSystem ();
		}
	}
	
	/// <summary>
	/// Removes the current preview bike so the next one can take its place.
	/// </summary>
	public void disable_all()
	{
		for(int i=0 ; i<BikeArray.Length; i++)
		{
			Destroy(CurrentBike);
		}
	}


	public void DisableMainMenuTruck()
	{

		// The found set is kept because objects tagged this way can no longer be found once
		// inactive; EnableMainMenuTruck relies on this array, so it must run after this method.
		MainMenuTrucks = GameObject.FindGameObjectsWithTag("MainMenuBike");
		
		for(int i=0 ; i<MainMenuTrucks.Length; i++)
		{

			if (MainMenuTrucks[i].activeInHierarchy)
			{
				MainMenuTrucks[i].SetActive(false);
			}

			
		}


	}

//  when return baack from gerage for main menu
	public void EnableMainMenuTruck()
	{
			Debug.Log ("hhahhahahhahhahaha");
		for(int i=0 ; i<MainMenuTrucks.Length; i++)
		{
			
				MainMenuTrucks[i].SetActive(true);
			
			
		}


	}
	

	
	
	public void LockSystem()
	{
		// Bike 0 is marked owned on every call, so the first bike never shows a price. Ownership
		// is a PlayerPrefs flag keyed by the prefab name, where 1 means owned and a missing key
		// reads 0.
		PlayerPrefs.SetInt(BikeArray[0].name, 1);
		
		if(PlayerPrefs.GetInt(BikeArray[BikeNumber].name) == 0)
		{
			
			BusPrice.SetActive(true);
			// Price grows with the index; for example, bike 3 costs 3000 coins.
			PriceText.text = ""+(1000 * BikeNumber);
			BuyBtn.SetActive(true);
			SelectBtn.SetActive(false);
		}
		
		else
		{
			
			SelectBtn.SetActive(true);	
			BuyBtn.SetActive(false);
			BusPrice.SetActive(false);
		}
		
	}
	
	
	
	
	public void BuyBtnFunction()
	{
		
		// Uses the same 1000-per-index price that LockSystem shows; for example, bike 2 bought
		// with 2500 coins leaves 500 and sets its owned flag.
		if(PlayerPrefs.GetInt("TotalCoins") >= (1000 * BikeNumber))
		{
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") -  1000 * BikeNumber);
			PlayerPrefs.SetInt(BikeArray[BikeNumber].name , 1);
			
			SelectBtn.SetActive(true);
			BusPrice.SetActive(false);
			BuyBtn.SetActive(false);

		}
		
		else
		{
			// With too few coins, the panel offering a rewarded video for coins opens.
			WatchVideoPannel.SetActive(true);
			
			Debug.Log ("Not Enough Money");
		}
	}
	
	
	
	public void BacklevelBtnFunction()
	{
		MainMenuPannel.SetActive(true);
	}
	
	public void BackWatchVideoBtnFunction()
	{
		
		WatchVideoPannel.SetActive(false);
	}
	
	public void GetFreeCoinsBtnFuntion()
	{
		Debug.Log ("hhahhahahahhahahhaha");
		ShowRewardedVideoForCoins ();
	}
	
	
	public void YesBtnFunctoin()
	{
		
		Application.Quit();
	}
	
	
	public void NoBTnFunction()
	{
		
		ExitPannel.SetActive(false);
		MainMenuPannel.SetActive(true);
		MyAds.showInterstitialAd();
	}

	void ShowRewardedVideoForCoins()
	{
		// The result callback decides the reward, so coins are added only after the ad reports its
		// outcome.
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResultForCoins;
		
		Advertisement.Show("rewardedVideo", options);
	}
	
	private void HandleShowResultForCoins(ShowResult result)
	{
		// Only a finished video adds 200 coins; skipped or failed results only log.
		if (result == ShowResult.Finished)
		{
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 200);
			Debug.Log("Video completed - Offer a reward to the player");
			
		}
		else if (result == ShowResult.Skipped)
		{
			Debug.LogWarning("Video was skipped - Do NOT reward the player");
			
		}
		else if (result == ShowResult.Failed)
		{
			Debug.LogError("Video failed to show");
		}
	}
}
