/*
 * Once control is enabled, the first nonzero axis input hides the move instructions, and each
 * collision calls GameMenu.SetLife(0.25f).
 */
using UnityEngine;
using System.Collections;

public class CarControl : MonoBehaviour {
	
	[HideInInspector]
	public bool canControl;
	
	private bool moved;
	
	void Update(){
		if (canControl && !moved && (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)) {
			moved = true;
			Instructions.Instance.hideMoveInstr();
		}
	}
	
	void OnCollisionEnter(Collision collision){
		if (canControl) GameMenu.Instance.SetLife(0.25f);
	}
}
