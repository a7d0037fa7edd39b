/*
 * Sets up the gameplay scene. It spawns the bike chosen in StaticMannager.CurrentBike, points the
 * follow camera and minimap at it, and schedules the first passenger call after 20 seconds. Update
 * keeps a smoothed frame time and shows the saved coin total. A coroutine picks a quality level
 * from the measured frame rate, once, two seconds after start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePlayMannager : MonoBehaviour
{
	public GameObject[] MyBikes;
	public GameObject BikeIntialPos;
	public Text TotalCoins;

	public GameObject MainCamera;
	public GameObject Bike;
	public GameObject MiniMap;
	public GameObject CallPannel;
	


	public float deltaTime = 0.0f;

	private float fps;

	void Awake ()
	{

	}
	
	void Start ()
	{
	
		Time.timeScale = 1;
		Bike = Instantiate (MyBikes[StaticMannager.CurrentBike], BikeIntialPos.transform.position, BikeIntialPos.transform.rotation);
		Invoke ("PessangerCall", 20);
		MainCamera.GetComponent<SmoothFollow> ().target = Bike.transform;
		MiniMap.GetComponent<MapCanvasController> ().playerTransform = Bike.transform;
		StartCoroutine (OptimizeFPS ());

	}
	void Update ()
	{


		// Each frame the smoothed value moves a tenth of the way toward the latest frame time; for
		// example, 0.02 and a 0.03 frame give 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		fps = 1.0f / deltaTime;
		print ("djskldjaksldjkslad");

		print (QualitySettings.GetQualityLevel());

		TotalCoins.text = PlayerPrefs.GetInt ("TotalCoins").ToString ();


		




	}
	public void PessangerCall()
	{
		CallPannel.SetActive (true);
	}

	IEnumerator OptimizeFPS()
	{

		yield return new WaitForSeconds (2);

		// The check runs once; for example, 30 fps fails the first test, passes the second and
		// selects level 1.
		if (fps<25)
		{

			print ("<25");

			QualitySettings.SetQualityLevel (0);

		}

		else if (fps<40)
		{


			print ("<40");
			QualitySettings.SetQualityLevel (1);

		}

		else if (fps<60)
		{
			print ("<60");

			QualitySettings.SetQualityLevel (3);
		}

		else {

			print (">60");
			QualitySettings.SetQualityLevel (5);


		}

	}

}
