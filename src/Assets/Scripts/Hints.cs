/*
 * Shows a random hint on the loading overlay and spins the loading indicator every frame. Start
 * picks from the desktop list; Change cycles through the mobile list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hints : MonoBehaviour {
	
	public UILabel hintText;
	private string[] hint={
		"You can unlock new cars by collecting more stars.",
		"Accidents will affect your final score.",
		"For difficult parking spots you can move the camera using the mouse.",
		"Just because the car is smaller that does not mean the parking will be easier.",
		"You can choose a new car if you have at enough stars.",
		"To receive 3 stars, park in the shortest time possible.",
		"Use SPACE to brake and keyboard Arrows to drive.",
		"To reset the camera position use the button positioned near PAUSE button.",
		"Give us a good rating to motivate us to develop better games."};
	private string[] hintM={
		"You can unlock new cars by collecting more stars.",
		"Accidents will affect your final score.",
		"Use your finger to move the camera.",
		"You can choose a new car if you have at enough stars.",
		"To receive 3 stars, park in the shortest time possible.",
		"To reset the camera position use the button positioned near PAUSE button.",
		"Give us a good rating to motivate us to develop better games."};

	public Transform loading;
	
	private int cT;

	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes its upper bound, so this picks index 0 to 7.
		hintText.text = hint[Random.Range(0,8)];

	}
	
	void Update(){
		// Turns the indicator 200 degrees per second about -z, independent of frame rate.
		loading.Rotate(Vector3.back * 200 * Time.deltaTime);
	}
	
	/// <summary>
	/// Each run shows one mobile hint and advances cT, wrapping to 0 past the end. The wait then
	/// ends the coroutine without another change.
	/// </summary>
	private IEnumerator Change(){
		if (cT >= hintM.Length) cT = 0;
		hintText.text = hintM[cT];
		cT++;
		yield return new WaitForSeconds(5);
	}
}
