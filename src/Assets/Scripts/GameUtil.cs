/*
 * Static holder for platform services and flags shared with the menu and level scripts. Init runs
 * its main body once: it sends page-sizing script to the hosting browser page, reads store links
 * from SaveManager, starts the Facebook SDK and sets the ad carousel defaults. When the SDK
 * finishes starting, isInit is set and more page layout is injected; facebookShare then posts or
 * logs in first. The class also rotates an in-game ad texture, keeps a play counter for the rate
 * popup and opens promo links. It posts push registration and stats requests and creates AdMob
 * banner and interstitial objects with their event handlers.
 */
using UnityEngine;
using UnionAssets.FLE;
using System.Collections;
using System.Collections.Generic;
using System;

using GoogleMobileAds.Api;

using Facebook;

public static class GameUtil {

	private const string MY_BANNERS_AD_UNIT_ID_Android = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID_Android = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	private const string SENDER_ID = "YOUR_GCM_SENDER_ID";
	

	private const string MY_BANNERS_AD_UNIT_ID_iOS = "YOUR_IOS_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID_iOS = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Command codes for showAd; GameMenu passes SHOW_INTERSTITIAL.
	/// </summary>
	public const string SHOW_BANNER = "B";
	public const string HIDE_BANNER = "H";
	public const string SHOW_INTERSTITIAL = "I";

	private static bool existScreen;
	public static bool isInit;

	private static BannerView bannerView;
	private static InterstitialAd interstitial;
	private static bool IsRegistred = false;
	public static bool init = false;
	
	public static Texture2D bannerTexture;
	
	/// <summary>
	/// adsTexture is indexed by currentAdsId in adsCarousel, and adsWebStrings by button number in
	/// AdsButton.
	/// </summary>
	public static Texture2D[] adsWebTexture;
	public static string[] adsWebStrings;
	public static Texture2D[] adsTexture;
	public static string[] adsStrings;
	
	/// <summary>
	/// False while adsCarousel waits, true again after it swaps the texture.
	/// </summary>
	public static bool enableAds;
	
	//web stuff
	public static bool showFacebookStuff;
	public static bool showGooglePlusStuff;
	public static bool showFacebookPromoteButtons;
	public static bool showMoreGamesPromoteButtons;
	public static bool showAndroidPromoteButtons = false;
	public static bool showiOSPromoteButtons = false;
	public static string link;
	
	public static bool isPlayingGame;
	/// <summary>
	/// GameMenu.Awake destroys the stored object and replaces it with its own loading screen.
	/// </summary>
	public static GameObject loadScreen;
	
	private static bool bannerInit = false;
	/// <summary>
	/// Set by the banner load, open and close handlers.
	/// </summary>
	private static bool bannerIsOnScreen = false;

	//****Rate us popup Text/Land
	private static string rateText = "If you enjoy playing, please take a moment to rate it. Thanks for your support!";
	
	//Android
	private static string rateUrlAndroid = "market://details?id=com.example.parking3d.cityrumble";
	
	/// <summary>
	/// With timePlayedFirst 2 and this 5, the check in openPopup matches at play counts 2, 7, 12
	/// and so on.
	/// </summary>
	private static int timePlayed = 5;//how many time played before popup rate
	private static int timePlayedFirst=2;//first time played when popup rate
	
	/// <summary>
	/// Results-screen counter that GameMenu uses to request an interstitial on every fourth result.
	/// </summary>
	public static int playTimeShowInterstitial;
	
	public static string gameName = "3DParkingCityRumble";
	public static string gameId = "51";
	public static string gameBgColor ="030301";
	
	/// <summary>
	/// GameMenu sets this to 2 before returning to the menu, and to 3 when a new car was unlocked.
	/// </summary>
	public static int nrMainMenuInterface = 2;
	
	/// <summary>
	/// Number of retry coroutines started by ShowInterstitial, capped at 3 and reset when an ad
	/// shows.
	/// </summary>
	private static int tryTime = 0;
	
	/// <summary>
	/// Time.time of the last interstitial shown, used to keep shows at least two seconds apart.
	/// </summary>
	private static float startTime = 0.0f;
	
	private static int initTimes = 2;
	
	public static string linkFacebook = string.Empty;
	public static string linkAndroid = string.Empty;
	public static string linkIOS = string.Empty;
	
	public static string vitalityLinkFacebook = "https://www.facebook.com/examplegames";
	public static string vitalityLinkGooglePlus = "https://plus.google.com/000000000000000000000";
	public static string vitalityLinkTwitter = "https://twitter.com/examplegames";
	public static string vitalityLinkMoreGames = "http://www.games.example/";
	
	/// <summary>
	/// The init flag limits the main body to the first call; the screen sleep setting is applied on
	/// every call.
	/// </summary>
	public static void Init() {
		if(!init)
		{
		//player for browser			
		init = true;

		//web stuff
		string jsCode5 = @"

						var css11 = document.createElement('style');
						css11.type = 'text/css';
						css11.innerHTML = 'div.content div#unityPlayerEmbed  {background-color:#19202a !important;}';
						document.body.appendChild(css11);

			            window.onresize = function() {
			              var unity = UnityObject2.instances[0].getUnity();

			              var width =  window.innerWidth;
			              var height = window.innerHeight;

			              var appWidth = " + 950 + @";
			              var appHeight = " + 534 + @";

			              unity.style.width = appWidth + ""px"";
			              unity.style.height = appHeight + ""px"";
						  unity.style.margin = ""0 auto"";
			            }

			            window.onresize(); // force it to resize now";

				Application.ExternalCall(jsCode5);
                  
				// Stored links replace the empty defaults only when they are non-empty.
				if (!string.IsNullOrEmpty(SaveManager.GetlinkAndroid())){
					linkAndroid = SaveManager.GetlinkAndroid();
				}
				
				if (!string.IsNullOrEmpty(SaveManager.GetlinkIOS())){
					linkIOS = SaveManager.GetlinkIOS();
				}

				showMoreGamesPromoteButtons = true;
				
				// OnInitComplete runs when the SDK reports it is ready, not during this call.
				FB.Init(OnInitComplete, OnHideUnity);
				
				initAds();
				enableAds = false;
				delayAds = 1;
				// Starting at -1 makes the first carousel step show texture 0.
				currentAdsId = -1;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public static int currentAdsId = -1;
	public static int delayAds = 1;
	
	public static void RemoveAds(){
	}
	
	public static void AddAds(){
	}
	
	/// <summary>
	/// Waits delayAds seconds, then moves to the next texture and wraps. With 3 textures the index
	/// goes -1→0→1→2→0. Needs at least one texture and a renderer on the object, and a
	/// MonoBehaviour must run it.
	/// </summary>
	public static IEnumerator adsCarousel(GameObject ads) {
		
		enableAds=false;
		
		yield return new WaitForSeconds(delayAds);

		if (currentAdsId==(adsTexture.Length-1)) {
			currentAdsId = 0;
		} else {
			currentAdsId ++;
		}
		ads.renderer.material.mainTexture = adsTexture[currentAdsId];

		enableAds=true;
	}
	
	/// <summary>
	/// Waits two seconds, then updates the play counter through openPopup. A MonoBehaviour must run
	/// it.
	/// </summary>
	public static IEnumerator Wait() {
		
		yield return new WaitForSeconds(2f);
		
		openPopup();
	}

	static void initAds(){
	}
	
	public static void ExitGame(){
		Application.Quit();
	}
	
	public static void showAd(string type) {
	}
	
	/// <summary>
	/// Uses bannerView, so RequestBanner must have run first.
	/// </summary>
	static void showBanner(bool bannerViz) {
		if(bannerViz) {
			bannerView.Show();
		}
		else {
			bannerView.Hide();
		}
	}

	static void showInterstitial() {
		// Resets the retry count so each outside request gets up to three retries.
		tryTime = 0;
		ShowInterstitial();
	}
	
	//Facebook Share
	public static void facebookShare(){
		// Three paths: post a feed entry if logged in, log in and share from the callback if the
		// SDK is ready, or open linkFacebook if it is not.
		if( isInit ){
			if(FB.IsLoggedIn){
				FB.Feed(
					string.Empty,
					"https://apps.facebook.com/parking-city-rumble/",
					"I'm playing 3D Parking: City Rumble the real parking experience!",
					"games.example",
					"Start playing now to unlock all the cars!",
					sharePictureLink,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					null,
					null
					);
			}else{
				// LoginCallbackShare calls facebookShare again only if the login succeeded.
				FB.Login("public_profile,publish_actions", LoginCallbackShare);
			}
		}else{
			if(!string.IsNullOrEmpty(linkFacebook)){
				Application.OpenURL(linkFacebook);
			}
		}
	}
	
	private static string sharePictureLink = "http://www.games.example/reclm/mobile/3d-parking-city-rumble-banner-for-facebook-shares-512x512.jpg";
	
	//Google+ Share for Coins
	public static void googleplusShareForCoins(){
	}
	
	private static void OnShareGPOK(){
	}
	
	/// <summary>
	/// A stored count of -1 means rating is finished (set in OnRatePopUpClose); any other count is
	/// checked against the schedule and then incremented.
	/// </summary>
	public static void openPopup(){
		int tp = SaveManager.GetTimePlayed();
		
		//check if you played more then timePlayed
		if(tp!=-1)
		{	
			if(  (tp-timePlayedFirst)%timePlayed==0 || (tp==timePlayedFirst))
			{
				if(tp!=0)
				{
				}
			}
			// Re-read so a -1 written during the check stops the increment.
			tp = SaveManager.GetTimePlayed();
			if(tp!=-1)
			{
				tp ++;
				SaveManager.SetTimePlayed(tp);
			}
		}			
	}
	
	/// <summary>
	/// Each handler removes itself before passing on the result, so one popup reports once.
	/// </summary>
	private static void OnRatePopUpCloseAndroid(CEvent e) {
		
		 ((AndroidRateUsPopUp) e.dispatcher).removeEventListener (AndroidRateUsPopUp.COMPLETE, OnRatePopUpCloseAndroid);
		OnRatePopUpClose(e.data.ToString());
	}
	
	private static void OnRatePopUpCloseiOS(CEvent e) {
		
		((IOSRateUsPopUp) e.dispatcher).removeEventListener (IOSRateUsPopUp.COMPLETE, OnRatePopUpCloseiOS);
		OnRatePopUpClose(e.data.ToString());
	}
	
	/// <summary>
	/// Any answer except "REMIND" stores -1, which stops openPopup from counting.
	/// </summary>
	private static void OnRatePopUpClose(string result) {
		//avoid showing the rate popup again
		if(result!="REMIND")
		{
			SaveManager.SetTimePlayed(-1);
		}
		
	}
	
	public static void BannerButton() {
		if (!string.IsNullOrEmpty(link)){
			Application.OpenURL(link);
		}
	}
	
	/// <summary>
	/// btn must be a valid index into adsWebStrings. Empty entries open nothing.
	/// </summary>
	public static void AdsButton(int btn) {

		if (!string.IsNullOrEmpty(adsWebStrings[btn])){
			Application.OpenURL(adsWebStrings[btn]);
		}
	}
	
	/// <summary>
	/// Posts the push registration id with gameId and leaves the request to a GameManager
	/// coroutine.
	/// </summary>
	private static void OnRegistration(CEvent e) {
		
		string regId = SA_Singleton<GoogleCloudMessageService>.instance.registrationId;
		
		string URL = "http://www.push.example/gcm/register.php";
		WWWForm form = new WWWForm();
		form.AddField( "regId", regId );
		form.AddField( "gameId", gameId );
		
		
		WWW www = new WWW(URL,form);
		
		GameManager.Instance.StartCoroutine(GameManager.Instance.WaitForRequest(www));
		
	}
	
	/// <summary>
	/// Sends the game id and the host of the page URL as query values, then yields until the
	/// request finishes.
	/// </summary>
	public static IEnumerator Statistics(){
				   string url = "https://www.games.example/gactive/gat_data.php?game_id="+gameId+"&domain="+formatUrl(Application.absoluteURL);
				   
				   WWWForm form = new WWWForm();

		           WWW www= new WWW(url, form);

		           yield return www;

	}
	
	
	/// <summary>
	/// Removes the http or https scheme and cuts at the first slash, so a URL made of scheme, host,
	/// slash and path returns just the host. After the scheme a slash must follow, or Substring
	/// throws. URLs without either scheme come back unchanged.
	/// </summary>
	public static string formatUrl(string url){

		if(url.Contains("https://"))
					{	
						url = url.Replace("https://","");
						url = url.Substring(0,url.IndexOf('/'));
					}
					else if (url.Contains("http://"))
					{
						url = url.Replace("http://","");
						url = url.Substring(0,url.IndexOf('/'));
					}
					
					return url;
	}
	
	
	//Facebook...
	private static void OnHideUnity(bool isGameShown) {
	}
	
	
	/// <summary>
	/// Called after the login prompt. It retries the share only when the user is now logged in.
	/// </summary>
	private static void LoginCallbackShare (FBResult result) {
		if(FB.IsLoggedIn){
			facebookShare();
		}
	}
	
	
	/// <summary>
	/// Alternative init callback that marks the SDK ready and shares right away.
	/// </summary>
	private static void OnInitCompleteSh() {
		OnInitComplete();
		
		facebookShare();
		
		
	}
	
	private static void OnInitComplete() {
		isInit = true;
		injectionFb();
	}
	
	/* This parses a positive value. */
	public static int IntParseFast (string value) {
	    int result = 0;
	    for (int i=0; i<value.Length; i++) {
	        char letter = value[i];
	        result = 10*result + (letter-48);
	    }
	    return result;
	}
	
	//injection FB!
	private static void injectionFb(){
					  // Builds a script with gameId and gameBgColor spliced in. It adds styles and
					  // wraps the player element with top, left, right and bottom frames and a
					  // clearing element. Each insertion index refers to the child list as already
					  // changed by the earlier inserts, so reordering the blocks moves the frames.
					  string jsCode = @"
var gameid="+gameId+@"
var css10 = document.createElement('style');
css10.type = 'text/css';
css10.innerHTML = 'div.content div#unityPlayerEmbed  { background-color:#"+gameBgColor+@" !important; width: 100%; height:100%; tex-align:center; position: relative; overflow: hidden; } div.content div#unityPlayerEmbed embed {width:950px; height:534px; margin: 0 auto; display: inline-block;} div.content, iframe#iframe_canvas, div#contentArea, div#pagelet_canvas_content, div#app_content_YOUR_FACEBOOK_APP_ID, div#pagelet_iframe_canvas_content {background-color:#"+gameBgColor+@" !important;}';
document.body.appendChild(css10);

var headerElement = document.createElement('div');
headerElement.className = 'topdiv';
var css = document.createElement('style');
css.type = 'text/css';
css.innerHTML = '.topdiv { width: 100%; height: 75px; text-align:center; display: inline-block;}';
document.body.appendChild(css);
headerElement.innerHTML = ('<iframe src=\'https://www.games.example/reclm/fb_top_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var bodyhtml = document.getElementById('unityPlayerEmbed');
var insertionPoint = bodyhtml.children[0];
bodyhtml.insertBefore(headerElement, insertionPoint);

var rightElement = document.createElement('div');
rightElement.className = 'rightdiv';
var css3 = document.createElement('style');
css3.type = 'text/css';
css3.innerHTML = '.rightdiv { display: inline-block; position: absolute; width:160px; left: calc(50% + 475px); }';
document.body.appendChild(css3);
rightElement.innerHTML = ('<iframe src=\'https://www.games.example/reclm/fb_right_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint3 = bodyhtml.children[2];
bodyhtml.insertBefore(rightElement, insertionPoint3);

var leftElement = document.createElement('div');
leftElement.className = 'leftdiv';
var css4 = document.createElement('style');
css4.type = 'text/css';
css4.innerHTML = '.leftdiv { display: inline-block; position: absolute; width:160px; right: calc(50% + 475px); }';
document.body.appendChild(css4);
leftElement.innerHTML = ('<iframe src=\'https://www.games.example/reclm/fb_left_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint4 = bodyhtml.children[1];
bodyhtml.insertBefore(leftElement, insertionPoint4);

var bottomElement = document.createElement('div');
bottomElement.className = 'bottomdiv';
var css2 = document.createElement('style');
css2.type = 'text/css';
css2.innerHTML = '.bottomdiv { width: 100%; height:812px; text-align:center; display: inline-block; }';
document.body.appendChild(css2);
bottomElement.innerHTML = ('<iframe src=\'https://www.games.example/reclm/fb_bottom_if.php?gid='+gameid+'&'+Math.floor((Math.random() * 9999) + 100)+'\' width=\'100%\' height=\'100%\' frameborder=\'no\' scrolling=\'no\'></iframe>');
var insertionPoint2 = bodyhtml.children[4];
bodyhtml.insertBefore(bottomElement, insertionPoint2);

var clearElement = document.createElement('div');
clearElement.className = 'cleardiv';
var css6 = document.createElement('style');
css6.type = 'text/css';
css6.innerHTML = '.cleardiv { clear: both;}';
document.body.appendChild(css6);
var insertionPoint5 = bodyhtml.children[4];
bodyhtml.insertBefore(clearElement, insertionPoint5);
			";

				Application.ExternalEval(jsCode);
		
		// Switches the promo flags to Facebook-only and hides the web ads.
		showFacebookStuff = true;
		showGooglePlusStuff = false;
		showiOSPromoteButtons = false;
		showAndroidPromoteButtons = false;
		showFacebookPromoteButtons = false;
		showMoreGamesPromoteButtons = false;
		
		GameManager.Instance.hideAdsWeb();
	}

	//ADD-ON ADMOB
	private static void RequestBanner() {
		string ADMOB_UNIT_ID = "unexpected_platform";
		// Creates a smart banner at the bottom, hooks all six events and starts loading.
		bannerView = new BannerView(ADMOB_UNIT_ID, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		bannerView.LoadAd(createAdRequest());

	}
	
	private static void RequestInterstitial() {

		string ADMOB_UNIT_ID = "unexpected_platform";
		// Each call makes a new interstitial. HandleInterstitialClosed destroys the old one and
		// calls this again to preload the next.
		interstitial = new InterstitialAd(ADMOB_UNIT_ID);
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		interstitial.LoadAd(createAdRequest());
	}

	private static AdRequest createAdRequest() {
		return new AdRequest.Builder()
			.Build();
	}

	/// <summary>
	/// True when an interstitial may be shown. It is cleared after each show until two seconds have
	/// passed.
	/// </summary>
	private static bool oneTime = true;
	
	private static void checkTime(){
		oneTime = false;
	}
	
	/// <summary>
	/// Calls within two seconds of the last show return at once. A loaded ad is shown and records
	/// the time. An unloaded one starts GameManager's WaitInterstitial coroutine, at most three
	/// times until a show resets tryTime.
	/// </summary>
	private static void ShowInterstitial() {
		
		
		if(!oneTime)
		{
			if ( ( startTime + 2f ) < Time.time ) {
				oneTime = true;
			}
			else{
				return;
			}
		}
		
		if (interstitial != null && oneTime ) {
			
			if ( interstitial.IsLoaded () )
			{
				startTime=Time.time;

				oneTime = false;
				tryTime = 0;
				
				interstitial.Show();
			}
			else
			{
				if (tryTime < 3)
				{
					GameManager.Instance.StartCoroutine(GameManager.Instance.WaitInterstitial());
					tryTime++;
				}
			}
		}
		
	}
	
	//ADD-ON ADMOB CALLBACK
	// Called when an ad request has successfully loaded.
	private static void HandleAdLoaded(object sender, EventArgs args) {
		// Marks the banner as ready and visible.
		bannerInit = true;
		bannerIsOnScreen = true;
	}

	// Called when an ad request failed to load.
	private static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		
	}

	// Called when an ad is clicked.
	private static void HandleAdOpened(object sender, EventArgs args) {
		bannerIsOnScreen = true;
	}

	// Called when the user is about to return to the application after clicking on the ad.
	private static void HandleAdClosing(object sender, EventArgs args) {

	}

	// Called when the ad is closed.
	private static void HandleAdClosed(object sender, EventArgs args) {

		bannerIsOnScreen = false;
	}

	// Called when the ad click caused the user to leave the application.
	private static void HandleAdLeftApplication(object sender, EventArgs args) {
	}
	//Interstitial
	//ADD-ON ADMOB CALLBACK
	// Called when an ad request has successfully loaded.
	private static void HandleInterstitialLoaded(object sender, EventArgs args) {

	}

	// Called when an ad request failed to load.
	private static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {

	}

	// Called when an ad is clicked.
	private static void HandleInterstitialOpened(object sender, EventArgs args) {
		
	}

	// Called when the user is about to return to the application after clicking on the ad.
	private static void HandleInterstitialClosing(object sender, EventArgs args) {
	}

	// Called when the ad is closed.
	private static void HandleInterstitialClosed(object sender, EventArgs args) {
		
		// Destroys the closed ad before requesting a fresh one, so there is always one loading for
		// the next show.
		interstitial.Destroy();
		RequestInterstitial();
	}

	// Called when the ad click caused the user to leave the application.
	private static void HandleInterstitialLeftApplication(object sender, EventArgs args) {
	}
}
