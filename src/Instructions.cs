/*
 * At scene start, shows the instruction overlay only if the saved flag allows it, and keeps the
 * mobile variant hidden either way. hideMoveInstr later hides the movement hint and records that
 * the instructions should not appear again.
 */
using UnityEngine;
using System.Collections;

class Instructions : MonoBehaviour 
{
	public GameObject instr;
	public GameObject instrMobile;
	public GameObject[] moveObjM;
	public GameObject moveObj;
	public bool isInstr=false;
	
	public static Instructions Instance {
		get {
			if(myInstance==null){
				myInstance=FindObjectOfType(typeof (Instructions)) as Instructions;
			}
			return myInstance;
		}
	}
	
	private static int instances = 0;
	static Instructions myInstance = null;
	
	private void Awake() {
		if (SaveManager.GetCanShowInstr()){
			isInstr=true;
		    instr.SetActive(true);
			instrMobile.SetActive(false);
		}
		else
		{
			isInstr=false;
		    instr.SetActive(false);
			instrMobile.SetActive(false);
		}
    }
	
	private bool hideMove=false;
	
	/// <summary>
	/// Acts once per instance, and only while the instructions are showing. moveObj is hidden three
	/// seconds after the call, but the flag is saved at once.
	/// </summary>
	public void hideMoveInstr()
	{
		if (!isInstr)
			return;
		if(hideMove)
			return;
		hideMove=true;
		StartCoroutine(hideMoveC());
		SaveManager.SetDontShowInstr();
	}
	
	IEnumerator hideMoveC()
	{
		yield return new WaitForSeconds(3f);
		moveObj.SetActive(false);
	}
}
