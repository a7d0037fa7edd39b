/*
 * Counts down the delivery time shared through StaticMannager while Timmer is set, showing whole
 * seconds. When time runs out, it hides the controls and time image, resets both counters to 120,
 * stops itself and raises TimeUp for the stop scripts to handle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyTimer : MonoBehaviour {

	public Text TimeText;
	public GameObject GameOverPannel;
	public GameObject ControlsPanel;
	public GameObject TimeImage;
	// Use this for initialization
	void Start () {
	
		StaticMannager.Timmer = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if(StaticMannager.Timmer)
		{
			// TimeLeftF keeps the fractional time and TimeLeft its floor, so 119.4 shows 119.
			// Because the test is greater than 1, the timeout fires on the frame after the shown
			// value reaches 1.
			if(StaticMannager.TimeLeft > 1)
			{
				StaticMannager.TimeLeftF -= Time.deltaTime;
				StaticMannager.TimeLeft = Mathf.FloorToInt (StaticMannager.TimeLeftF);
				TimeText.text = StaticMannager.TimeLeft.ToString();
			}
			else
			{
				ControlsPanel.SetActive(false);
				TimeImage.SetActive(false);
				StaticMannager.TimeLeft = 120;
				StaticMannager.TimeUp = true;
				StaticMannager.TimeLeftF = 120.0f;
				TimeText.text = StaticMannager.TimeLeft.ToString();
				StaticMannager.Timmer = false;
			}
			
		}
	}
	

}
