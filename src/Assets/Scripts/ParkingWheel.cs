/*
 * Entering a trigger writes 1 and leaving writes 0 into the GameMenu field r1 to r4 chosen by
 * wheel, then checkParking runs, even for a wheel outside 1 to 4.
 */
using UnityEngine;
using System.Collections;

public class ParkingWheel : MonoBehaviour {
	
	public int wheel;
	
	void OnTriggerEnter(Collider other){
		SetWheel(1);
	}
	
	void OnTriggerExit(Collider other){
		SetWheel(0);
	}
	
	void SetWheel(int val){
		switch (wheel) {
			case 1: GameMenu.Instance.r1 = val; break;
			case 2: GameMenu.Instance.r2 = val; break;
			case 3: GameMenu.Instance.r3 = val; break;
			case 4: GameMenu.Instance.r4 = val; break;
		}
		GameMenu.Instance.checkParking();
	}
}
