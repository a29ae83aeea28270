/*
 * StartCamera enables car control and starts GameMenu's counter.
 */
using UnityEngine;
using System.Collections;

public class CameraRotation : MonoBehaviour {
	
	public CarControl carControl;
	
	public void StartCamera(){
		carControl.canControl = true;
		GameMenu.Instance.startcounter();
	}
}
