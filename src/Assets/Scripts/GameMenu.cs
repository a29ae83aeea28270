/*
 * Runs one parking level. Awake turns on the level object whose name matches the saved current
 * level and takes its time limit. Update then counts that time down while the static counter flag
 * is set and the game is not paused. Callers report damage and parking through SetLife,
 * SetGameScore, checkParking and r1..r4. A timeout, zero life or a finished park all end in
 * GoToResults, which scores the run, saves stars, level and car unlocks through SaveManager, and
 * shows the results panel. Paused time is tracked by adding and subtracting Time.time, so pause
 * and resume calls must alternate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMenu : MonoBehaviour {
	
	public CameraRotation cameraC;
	public GameObject[] nivele;
	public GameObject[] resultStars;
	public UILabel[] resultText;
	public UIPanel[] menuPanels;
	public GameObject load;

	/// <summary>
	/// Static count of Start calls. Only the first instance to start assigns myInstance; later ones
	/// just log a warning.
	/// </summary>
	private static int instances;

	public VCButtonBase forwardBtn;
	public VCButtonBase backwardBtn;
	public VCButtonBase shifterBtn;
	public GameObject volan;

	public GameObject nextLevelBtn;
	
	public UILabel timeText;
	public UILabel levelText;
	public UILabel levelScore;
	public UILabel newCarText;
	public UIProgressBar progressbarlife;
	
	[HideInInspector]
	public int maxScore=1200;

	public int CountDownSeconds = 20;
	
	[HideInInspector]
	public bool parcat;
	[HideInInspector]
	public int gameScore;
	[HideInInspector]
	public bool forMobile;
	[HideInInspector]
	public bool hasGun;
	
	[HideInInspector]
	public bool isPaused;
	[HideInInspector]
	public static bool counter;
	
	private float startTime;
	private float restSeconds;
	private int roundedRestSeconds;
	private float displaySeconds;
	private float displayMinutes;
	
	private float Timeleft;
	private float life = 1f;
	
	[HideInInspector]
	public int r1, r2, r3, r4;
	/// <summary>
	/// Holds total paused time as a signed offset. Pausing adds Time.time and resuming subtracts
	/// it. A pause at t=10 and a resume at t=15 leave -5, which Update adds to remove those seconds
	/// from the elapsed time.
	/// </summary>
	private float pauseTime = 0f;
	
	private bool newcar;
	
	AsyncOperation LoadingHangarOperation = null;
		
	private static GameMenu myInstance = null;
	/// <summary>
	/// Finds the scene's GameMenu lazily the first time it is read, unless Start has already
	/// assigned one.
	/// </summary>
	public static GameMenu Instance
	{
	    get 
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(GameMenu)) as GameMenu;
            }
            return myInstance;
        }
	}
	
	/// <summary>
	/// Keeps one loading screen alive across scene loads: it destroys the previously kept one and
	/// keeps this scene's instead. Level objects are matched by name, e.g. current level 3 matches
	/// "Level3". If none matches, CountDownSeconds and maxScore keep their field values.
	/// </summary>
	void Awake(){
		if (GameUtil.loadScreen != null) Destroy(GameUtil.loadScreen);
		GameUtil.loadScreen = load.transform.parent.gameObject;
		DontDestroyOnLoad(load.transform.parent.gameObject);
		load.SetActive(false);
		isPaused= false;
		foreach(GameObject lvl in nivele){
			if (lvl.name.Equals("Level"+SaveManager.GetCurrentLevel())) {
				lvl.SetActive(true);
				CountDownSeconds = lvl.GetComponent<LevelVals>().timeW;
				maxScore = CountDownSeconds * 10;
				break;
			}
		}
		// Shows the full starting time. A CountDownSeconds of 0 or less sends calculateTime
		// straight into GoToResults.
		calculateTime(CountDownSeconds);
		levelText.text = ""+ SaveManager.GetCurrentLevel();
	}

	// Use this for initialization
	void Start () {
		instances++;
		if (instances > 1){
			Debug.Log("Warning: There are more than one WinLost at the level");
		}else
		{
			myInstance = this;
		}
		if (!AudioController.IsPlaying("Game")) AudioController.PlayMusic("Game");
				
		forwardBtn.gameObject.SetActive(false);
		backwardBtn.gameObject.SetActive(false);
		shifterBtn.gameObject.SetActive(false);
		volan.gameObject.SetActive(false);
		
		forMobile = false;
		r1 = r2 = r3 = r4 = 0;
		pauseTime = 0f;
		// Shows the game panel and unpauses. It also subtracts Time.time from pauseTime, which
		// startcounter later resets to 0.
		GoToGame();
		cameraC.StartCamera();
	}
	
	/// <summary>
	/// Resets per-run state and starts the clock. Scores, life loss and parking count only after
	/// this call.
	/// </summary>
	public void startcounter()
	{
		parcat = false;
		levelText.text = ""+ SaveManager.GetCurrentLevel();
		pauseTime=0;
		gameScore = 0;
		life = 1f;
		startTime = Time.time;
		counter=true;
	}

	void Update(){
		
		if (counter && !isPaused) {
			// Timeleft here is elapsed time. Example: start at t=5, 3 s paused (pauseTime -3), now
			// t=12 gives 4 s elapsed, so 16 of 20 seconds remain.
			Timeleft = Time.time+ pauseTime - startTime;
			restSeconds = CountDownSeconds - Timeleft;
			calculateTime(restSeconds);
		}
		
	}
	
	/// <summary>
	/// Rounds up, so 75.2 s becomes 76 and shows 01:16. At 0 or below both parts are at most 0,
	/// which triggers the expiry. For -1.5 the rounded value is -1, so seconds is -1 and the label
	/// is left unchanged. GoToResults clears counter, so Update stops calling this.
	/// </summary>
	void calculateTime(float rss){
		roundedRestSeconds = Mathf.CeilToInt(rss);
		displaySeconds = roundedRestSeconds % 60;
		displayMinutes = roundedRestSeconds / 60;
		if (displayMinutes >=0 && displaySeconds >=0) timeText.text = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);
		if (displayMinutes <=0 && displaySeconds <=0) {
			GoToResults("TIME EXPIRED! TRY AGAIN!");
		}
	}
	
	/// <summary>
	/// Adds to the running adjustment. Only SetLife passes a negative value here, and GoToResults
	/// adds this total to the time-based score.
	/// </summary>
	public void SetGameScore(int val){
		if (!counter) return;
		gameScore += val;
	}
	
	/// <summary>
	/// Life starts at 1 and each hit subtracts val. Each hit also costs CountDownSeconds points,
	/// which is a tenth of maxScore when a level matched.
	/// </summary>
	public void SetLife(float val){
		if (!counter) return;
		life -=  val;
		SetGameScore(-CountDownSeconds);
		if (life <= 0) GoToResults("Failed! Try again!");
		progressbarlife.value = life;
	}
	
	/// <summary>
	/// parcat is set before GoToResults, both so scoring runs and so a second report cannot end the
	/// level twice.
	/// </summary>
	public void checkParking(){
		
		if (!counter) return;
		
		if (r1==1 && r2==1 && r3==1 && r4==1 && !parcat) {
			parcat=true;
			GoToResults("");
		}
	}
	
	public bool isPausedGame(){
		return isPaused;
	}
	
	public void setPausedGame(bool val){
		isPaused = val;
	}
	
	public void GoToGame(){
		// menuPanels must be ordered pause, results, game, and the game panel must be named
		// "GameScreen" for GoToPanel to unpause.
		GoToPanel(menuPanels[2]);
		pauseTime -= Time.time;
	}
	
	public void GoToPause(){
		GoToPanel(menuPanels[0]);
		pauseTime += Time.time;
	}

	public void GoToResults(string message){
		counter=false;
		cameraC.carControl.canControl = false;
		newCarText.text = "EARN STARS TO UNLOCK NEW CARS";
		// Hides the unlock hint once the collected stars reach the threshold of the last item.
		if (SaveManager.GetColectedStars() >= SaveManager.GetUnlockItemLevel(SaveManager.GetTotalItems())) newCarText.text="";
		if (parcat) {
			// Timeleft is reused here as remaining time. The two steps below give the accumulated
			// gameScore plus 10 × remaining seconds. Example: maxScore 200, one hit (-20), 12.5 s
			// left gives (int)(200+20-125)=95, then 200-95=105.
			Timeleft = (CountDownSeconds - (Time.time + pauseTime - startTime));
			gameScore = (int) (maxScore - gameScore - (10 * Timeleft));
			gameScore = maxScore - gameScore;
			
			// A negative score is shown as 0 but stays negative for the star check, which gives no
			// stars.
			if (gameScore < 1) {
				message = "Score: 0";
			}else {
				message = "Score: " + gameScore;
			}
			
			bool lvlSelect = true;
			
			
			// With maxScore 200 the cut-offs are 32, 66 and 124, so the example score 105 earns
			// two stars.
			if(gameScore < 0.16f * maxScore) {
				lvlSelect = false;
			}else if(gameScore < 0.33f * maxScore) {
				resultStars[0].SetActive(true);
				SaveManager.SetLeveStar(1);
			}else if(gameScore < 0.62f * maxScore) {
				resultStars[0].SetActive(true);
				resultStars[1].SetActive(true);
				SaveManager.SetLeveStar(2);
			}else {
				foreach (GameObject st in resultStars) st.SetActive(true);
				SaveManager.SetLeveStar(3);
			}
			// On the last level the next button is always hidden.
			if (SaveManager.GetTotalLevels() == SaveManager.GetCurrentLevel()) {
				nextLevelBtn.SetActive(false);
			}else if (lvlSelect) {
				
				// Unlocks a new level only when this is the highest selectable level, so replaying
				// an older level advances nothing.
				if (SaveManager.GetSelectableLevels() == SaveManager.GetCurrentLevel()){
					SaveManager.SetSelectableLevels();
				}
				nextLevelBtn.SetActive(true);
			}else{
				nextLevelBtn.SetActive(false);
			}
			
			//check new car
			newcar = false;
			// At most one car unlocks per result. Setting newcar makes NextLevel go to the menu
			// instead of the next level.
			if (SaveManager.GetSelectableItems() < SaveManager.GetTotalItems() && SaveManager.GetColectedStars() >= SaveManager.GetUnlockItemLevel(SaveManager.GetSelectableItems()+1)){
				SaveManager.SetSelectableItems();
				newCarText.text = "NEW CAR UNLOCKED";
				newcar = true;
			}
			
			
		}else if (SaveManager.GetTotalLevels() == SaveManager.GetCurrentLevel()) {
			nextLevelBtn.SetActive(false);
		}else if (SaveManager.GetSelectableLevels() > SaveManager.GetCurrentLevel()) {
			nextLevelBtn.SetActive(true);
		}
		else nextLevelBtn.SetActive(false);
		
		GoToPanel(menuPanels[1]);
		
		levelScore.text = message;

		// The counter runs 0 to 3 and the ad request is made on the call that finds 3, so every
		// fourth results screen.
		if (GameUtil.playTimeShowInterstitial == 3) {
			GameUtil.playTimeShowInterstitial = 0;
			GameUtil.showAd(GameUtil.SHOW_INTERSTITIAL);
		}
		else {
			GameUtil.playTimeShowInterstitial++;
		}
	}
	
	/// <summary>
	/// After a car unlock it selects the new car and opens the main menu with interface 3, without
	/// advancing the level.
	/// </summary>
	public void NextLevel(){
		if (!newcar) {
			if (SaveManager.GetCurrentLevel() < SaveManager.GetTotalLevels()) {
				SaveManager.SetCurrentLevel(SaveManager.GetCurrentLevel()+1);
			}
			
			StartCoroutine(LoadLevelAsync("Level_"+SaveManager.GetCurrentLevel()));
		}else{
			SaveManager.SetCurrentItem(SaveManager.GetSelectableItems());
			
			GameUtil.nrMainMenuInterface = 3;
			
			StartCoroutine(LoadLevelAsync("MainMenu"));
			GameUtil.showAd(GameUtil.SHOW_INTERSTITIAL);
			
		}
	}
	
	public void RestartLevel(){
		// "currentLevel" is a marker that LoadLevelAsync turns into a reload of the active scene.
		StartCoroutine(LoadLevelAsync("currentLevel"));
	}
	
	public void GoToMenu(){
		GameUtil.nrMainMenuInterface = 2;

		StartCoroutine(LoadLevelAsync("MainMenu"));
		GameUtil.showAd(GameUtil.SHOW_INTERSTITIAL);
	}
	
	/// <summary>
	/// Toggles pause without changing panels, using the same add and subtract pairing on pauseTime.
	/// </summary>
	public void PauseGame(){
		if (isPaused){
			isPaused = false;
			GameUtil.isPlayingGame = true;
			pauseTime -= Time.time;
		}else{
			isPaused = true;
			GameUtil.isPlayingGame = false;
			pauseTime += Time.time;
		}
	}
	
	/// <summary>
	/// Every panel is hidden, then the target is shown. Only the "GameScreen" name unpauses; any
	/// other panel pauses and releases the cursor lock.
	/// </summary>
	private void GoToPanel (UIPanel targetPanel) {
		if (targetPanel.name.Equals("GameScreen")) {
			isPaused = false;
			GameUtil.isPlayingGame = true;
		} else {
			isPaused = true;
			GameUtil.isPlayingGame = false;
			Screen.lockCursor = false;
		}
		foreach(UIPanel menPan in menuPanels) {
			NGUITools.SetActive(menPan.gameObject, false);
		}
		if (targetPanel.name.Equals("GameScreen")) {
			NGUITools.SetActive(targetPanel.gameObject, true);
		}
		else {
			NGUITools.SetActive(targetPanel.gameObject, true);
		}
	}
	
	/// <summary>
	/// Hides the panels and shows the loading screen. Level numbers map onto shared scenes: 1–2 to
	/// Level_2, 3–8 to Level_7, 9 and up to Level_10, e.g. "Level_5" loads Level_7. Any name other
	/// than "currentLevel" must be at least six characters for the Substring check.
	/// </summary>
	IEnumerator LoadLevelAsync(string level) {
		
		foreach(UIPanel menPan in menuPanels) {
			NGUITools.SetActive(menPan.gameObject, false);
		}
		load.SetActive(true);
		if (level.Equals("currentLevel")) {
			LoadingHangarOperation = Application.LoadLevelAsync(Application.loadedLevel);
		}else if (level.Substring(0, 6).Equals("Level_")) {
			int lvl = GameUtil.IntParseFast(level.Substring(6, level.Length-6));
			
			if (lvl <= 2) {
				level = "Level_2";
			}else if (lvl >= 3 && lvl <= 8) {
				level = "Level_7";
			} else if (lvl >= 9) {
				level = "Level_10";
			}
			
			LoadingHangarOperation = Application.LoadLevelAsync(level);
		}else{
			LoadingHangarOperation = Application.LoadLevelAsync(level);
		}
		while (!LoadingHangarOperation.isDone) yield return 0;
	}
	
	
}
