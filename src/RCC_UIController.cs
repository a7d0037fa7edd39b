/*
 * Turns a held UI button into an analog value from 0 to 1. Pointer events or OnPress set pressing.
 * Each frame, input rises at sensitivity per second while the button is held and falls at gravity
 * per second after release, clamped to that range.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RCC_UIController : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler{

	internal float input=0f;
	public bool pressing=false;

	private float sensitivity = 3f;
	private float gravity = 3f;
	
	public void OnPointerDown(PointerEventData eventData)
	{
		pressing = true;
	
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		pressing = false;
	
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			pressing = true;

		} 
		else
		{
			pressing = false;

		}
	}
	
	void Update()
	{
		if (pressing == true)
		{
			// With both rates at 3, a full press reaches 1 in about a third of a second and falls
			// back to 0 just as fast.
			input += (Time.deltaTime * sensitivity);
		}
		
		else if (pressing == false)
		{
			input -= (Time.deltaTime * gravity);
		}
		if (input < 0.0f)
		{
			input = 0.0f;
		}
		if (input > 1.0f)
		{
			input = 1f;
		}
	}
	
	void OnDisable()
	{
		// Resets to the released state so a re-enabled button starts from 0.
		input = 0.0f;
		pressing = false;
	}
}
