/*
 * Component holding one public integer, timeW, set on each instance.
 */
using UnityEngine;
using System.Collections;

public class LevelVals : MonoBehaviour {
	
	public int timeW;
}
