/*
 * Drives the gameplay UI panels and the passenger call cycle. The call panel appears through
 * PessangerCall, scheduled with Invoke after the next, play-again or decline buttons. Accepting a
 * call spawns a random passenger prefab at a random start point, places a marker and checkpoint
 * there, and starts a 120-second countdown through StaticMannager. Pause, resume, restart and menu
 * buttons switch panels, time scale and scenes, and show or remove ads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasMannager : MonoBehaviour {

	public GameObject[] Pessangers;
	public GameObject CurrentPessanger;
	public GameObject[] PessangerIntialPos;
	public GameObject CallPannel;
	public GameObject GameOverPanel;
	public GameObject CompletePanel;
	public GameObject MissionFailPanel;
	public GameObject GamePlayControlPannel;
	public GameObject LoadingImage;
	public GameObject PausePanel;
	public GameObject TimeText;
	public GameObject MarkPointPos;
	public GameObject CurrentMarkPointPos;
	public GameObject CheckPoint;
	public GameObject CurrentCheckPoint;

	public adsJD MyAds;

	// Use this for initialization
	void Start ()
	{
	MyAds.showBannerAd ();
	MyAds.requestInterstitialAd ();	
	}

	void Update ()
	{

	}

	void Fixed ()
	{
	}
	public void NextBtnFunction()
	{


		GamePlayControlPannel.SetActive (true);
		// Only the first object found with each tag is destroyed; the next call panel then follows
		// 20 seconds later.
		Destroy(GameObject.FindWithTag("Marker"));
		Destroy(GameObject.FindWithTag("CheckPoint"));
		Invoke ("PessangerCall",20);
		CompletePanel.SetActive (false);
	
	}

	public void MainMenuExitBtn()
	{

		// Time scale is restored before leaving, since pause sets it near zero and the value would
		// otherwise carry into the loaded scene.
		Time.timeScale = 1;
		LoadingImage.SetActive (true);

		MyAds.removeBanner ();
		SceneManager.LoadScene ("MainMenu");
	}

	public void PauseBtn()
	{

		GamePlayControlPannel.SetActive (false);
		PausePanel.SetActive (true);
		MyAds.showInterstitialAd ();
		// A tiny nonzero scale slows gameplay almost to a stop; ResumeBtn sets it back to 1.
		Time.timeScale = .0001f;

	}

	public void ResumeBtn()
	{

		Time.timeScale = 1;
		GamePlayControlPannel.SetActive (true);
		PausePanel.SetActive (false);
	}

	public void RestartBtn()
	{
		Time.timeScale = 1;
		SceneManager.LoadScene ("GamePlay");

	}

	public void PlayBtn()
	{  
		GamePlayControlPannel.SetActive (true);
		MissionFailPanel.SetActive (false);
		Destroy(GameObject.FindWithTag("Marker"));
		Destroy(GameObject.FindWithTag("CheckPoint"));
		Invoke ("PessangerCall",20);

	}
	public void PasssengerYesBtn()
	{

		// Integer Random.Range excludes the maximum, so both indices stay within their arrays; for
		// example, 4 passengers gives 0 to 3.
		StaticMannager.PessangerIndex = Random.Range (0, Pessangers.Length);
		StaticMannager.PessangerIntialPosIndex = Random.Range (0, PessangerIntialPos.Length);

		CurrentPessanger = Instantiate (Pessangers [StaticMannager.PessangerIndex], PessangerIntialPos
			[StaticMannager.PessangerIntialPosIndex].transform.position, PessangerIntialPos
				[StaticMannager.PessangerIntialPosIndex].transform.rotation);
		PessangerIntialPos [StaticMannager.PessangerIntialPosIndex].SetActive (true);


		
		CurrentMarkPointPos = Instantiate(MarkPointPos , PessangerIntialPos
			[StaticMannager.PessangerIntialPosIndex].transform.position, PessangerIntialPos
			[StaticMannager.PessangerIntialPosIndex].transform.rotation);

		CurrentCheckPoint = Instantiate(CheckPoint , PessangerIntialPos
			[StaticMannager.PessangerIntialPosIndex].transform.position, PessangerIntialPos
			[StaticMannager.PessangerIntialPosIndex].transform.rotation);


		// Both counters are reset because MyTimer counts down the float and floors it into the int
		// shown on screen.
		StaticMannager.Timmer = true;
		StaticMannager.TimeLeft = 120;
		StaticMannager.TimeLeftF = 120.0f;
		TimeText.SetActive (true);
		CallPannel.SetActive (false);
	}

	public void PassengerNoBtn()
	{
		CallPannel.SetActive (false);
		// Declining delays the next call by 30 seconds instead of 20.
		Invoke ("PessangerCall", 30);
	}

	public void CameraBtnFuntion()
	{
		StaticMannager.ChangeCamera = true;
	}

	public void PessangerCall()
	{
		CallPannel.SetActive (true);
	}
}
