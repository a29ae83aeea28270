/*
 * Drives game settings, the exit prompt and downloaded promotions. While GameUtil.init is false,
 * Awake loads save data, initialises GameUtil and starts a chain of feed downloads. The game-list
 * feed stores store links and raises the promote flags that GameMarketingButton polls, then starts
 * the web ads feed, whose images fill three groups of ad slots. Slider handlers save music, SFX
 * and quality, and quality is applied after a short delay. Start registers the singleton and
 * reapplies textures already cached in GameUtil, and the Escape key opens an exit panel that
 * pauses play.
 */
using System.Collections;
using UnionAssets.FLE;
using System.Xml;
using System.IO;
using UnityEngine;


internal class GameManager : MonoBehaviour
{
    public Camera mainCamera;
    /// <summary>
    /// Slider order is fixed: 0 is music volume, 1 is SFX volume, 2 is graphics quality.
    /// </summary>
    public UISlider[] volumeBars;

    /// <summary>
    /// Counts instances started in the run and is never decremented. Only the first started
    /// instance becomes myInstance, although Instance falls back to FindObjectOfType before that.
    /// </summary>
    private static int instances = 0;

    [HideInInspector]
    public bool existScreen = false;
    public UIPanel exitPanel;

    public UITexture bannerVitality;
    public UITexture[] ads1WebVitality;
    public UITexture[] ads2WebVitality;
    public UITexture[] ads3WebVitality;
    public GameObject adsVitality;
    WWW load;
    WWW adsWebload;
    private bool bannerLoaded = false;
    private bool adsWebLoaded = false;

    [HideInInspector]
    public bool showInterstitial = true;

    [HideInInspector]
    public string xmlUrl = "https://www.games.example/reclm/mobilegames.xml";
    [HideInInspector]
    public string adsWebUrl = "https://www.games.example/reclm/supergames.xml";

    private static GameManager myInstance = null;

    public static GameManager Instance
    {
        get
        {//if the variable is unset
            if (myInstance == null)
            {
                //get the control class
                myInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return myInstance;
        }
    }

    void Awake()
    {
        // This block is skipped whenever GameUtil.init is set, while the slider binding below runs
        // on every Awake.
        if (!GameUtil.init)
        {
            SaveManager.CreateAndLoadData();
            GameUtil.Init();

            StartCoroutine(GameUtil.Wait());
            StartCoroutine(GameUtil.Statistics());

            // The try only covers starting the coroutine, which runs up to its first yield, so
            // errors after the download begins are not caught here.
            try
            {
                // Random.Range with ints excludes the upper bound, so the query number is 1000 to
                // 9998 and the URL varies per request; mode 0 selects the game-list handling.
                StartCoroutine(LoadXML(xmlUrl + "?" + Random.Range(1000, 9999), 0));
            }
            catch (System.Exception)
            {

            }
        }

        volumeBars[0].value = SaveManager.GetMusicVolume();
        AudioController.SetCategoryVolume("Music", volumeBars[0].value);
        volumeBars[1].value = SaveManager.GetSFXVolume();
        AudioController.SetCategoryVolume("SFX", volumeBars[1].value);
        // Quality levels are shown as fractions of 5; for example, level 3 sets the slider to 0.6.
        volumeBars[2].value = SaveManager.GetQuality() / 5f;
        // Started by name so that OnValueChangeQuality can stop it with StopCoroutine(string),
        // which only stops coroutines started by name.
        StartCoroutine("QualityTerrain");
    }
    void Start()
    {
        instances++;
        if (instances > 1)
        {
            Debug.Log("Warning: There are more than one GameManager at the level");
        }
        else
        {
            myInstance = this;
        }
        showInterstitial = true;

        // Textures already downloaded into GameUtil are reapplied here, because ReadXMLMobileAds
        // and ReadXMLAds only fill the UI objects that exist while they run.
        if (GameUtil.bannerTexture != null)
        {
            bannerVitality.mainTexture = GameUtil.bannerTexture;
        }
        if (!GameUtil.showFacebookStuff)
        {
            if (GameUtil.adsWebTexture != null)
            {
                // Each slot group shows only the texture with its own index; a slot whose download
                // failed stays null, and its objects keep their current state.
                foreach (UITexture ads in ads1WebVitality)
                {
                    if (GameUtil.adsWebTexture[0] != null)
                    {
                        ads.mainTexture = GameUtil.adsWebTexture[0];
                        ads.gameObject.SetActive(true);
                    }
                }
                foreach (UITexture ads in ads2WebVitality)
                {
                    if (GameUtil.adsWebTexture[1] != null)
                    {
                        ads.mainTexture = GameUtil.adsWebTexture[1];
                        ads.gameObject.SetActive(true);
                    }
                }
                foreach (UITexture ads in ads3WebVitality)
                {
                    if (GameUtil.adsWebTexture[2] != null)
                    {
                        ads.mainTexture = GameUtil.adsWebTexture[2];
                        ads.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Deactivates every web ad slot; a later Start or ReadXMLAds run reactivates the slots that
    /// have a texture.
    /// </summary>
    public void hideAdsWeb()
    {
        foreach (UITexture ads in ads1WebVitality)
        {
            ads.gameObject.SetActive(false);
        }
        foreach (UITexture ads in ads2WebVitality)
        {
            ads.gameObject.SetActive(false);
        }
        foreach (UITexture ads in ads3WebVitality)
        {
            ads.gameObject.SetActive(false);
        }
    }
    public void OnValueChangeQuality()
    {
        SaveManager.SetQuality(volumeBars[2].value);
        // Restarting the coroutine debounces slider drags: each change resets the 0.5 second wait,
        // so only the last value is applied.
        StopCoroutine("QualityTerrain");
        StartCoroutine("QualityTerrain");
    }
    IEnumerator QualityTerrain()
    {
        yield return new WaitForSeconds(0.5f);
        int q = SaveManager.GetQuality();
        // The false argument skips expensive changes such as anti-aliasing when switching level.
        QualitySettings.SetQualityLevel(q, false);
        // Levels 0 and 5 use fixed values, and the levels between use the formula; for example,
        // level 3 gives a far clip of 170 and a fog end of 180 with fog off. Fog is enabled only
        // at level 5, and without a camera only the quality level changes.
        if (q == 0)
        {
            if (mainCamera)
            {
                RenderSettings.fog = false;
                mainCamera.farClipPlane = 120;
                RenderSettings.fogEndDistance = 150;
            }
        }
        else if (q == 5)
        {
            if (mainCamera)
            {
                RenderSettings.fog = true;
                mainCamera.farClipPlane = 250;
                RenderSettings.fogEndDistance = 220;
            }
        }
        else
        {
            if (mainCamera)
            {
                RenderSettings.fog = false;
                mainCamera.farClipPlane = 110 + 20 * q;
                RenderSettings.fogEndDistance = 150 + 10 * q;
            }
        }
    }

    public void OnValueChangeMusic()
    {
        SaveManager.SetMusicVolume(volumeBars[0].value);
        AudioController.SetCategoryVolume("Music", volumeBars[0].value);
    }
    public void OnValueChangeSFX()
    {
        SaveManager.SetSFXVolume(volumeBars[1].value);
        AudioController.SetCategoryVolume("SFX", volumeBars[1].value);
    }

    void Update()
    {
        // existScreen stops the panel from reopening while it is up; NoButton clears it and
        // unpauses a running game.
        if (Input.GetKeyDown(KeyCode.Escape) && !existScreen)
        {
            NGUITools.SetActive(exitPanel.gameObject, true);
            existScreen = true;
            if (GameUtil.isPlayingGame)
            {
                GameMenu.Instance.setPausedGame(true);
            }
        }
    }

    public void NoButton()
    {
        NGUITools.SetActive(exitPanel.gameObject, false);
        existScreen = false;
        showInterstitial = true;
        if (GameUtil.isPlayingGame)
        {
            GameMenu.Instance.setPausedGame(false);
        }
    }
    public void YesButton()
    {
        GameUtil.ExitGame();
    }
    public void BannerButton()
    {
        GameUtil.BannerButton();
    }
    public void Ads1Button()
    {
        // Indices 0 to 2 match the adsWebTexture slots that ReadXMLAds fills.
        GameUtil.AdsButton(0);
    }
    public void Ads2Button()
    {
        GameUtil.AdsButton(1);
    }
    public void Ads3Button()
    {
        GameUtil.AdsButton(2);
    }

    void EnableDisable(GameObject what, bool activate)
    {
        what.SetActive(activate);
    }

    /// <summary>
    /// The event data must be a bool: false freezes game time, and true restores normal speed.
    /// </summary>
    void OnFocusChanged(CEvent e)
    {
        bool isOn = (bool)e.data;
        if (isOn == false)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Downloads a feed and dispatches by mode: 0 reads the game list, 1 the web ads, 2 the mobile
    /// banner. Modes 0 and 1 are skipped entirely while Facebook features are on, and a failed
    /// download ends silently, so the next feed in the chain is never requested.
    /// </summary>
    public IEnumerator LoadXML(string filepath, int mobile)
    {
        if (!GameUtil.showFacebookStuff || mobile == 2)
        {
            WWW call = new WWW(filepath);
            yield return call;
            if (call.error == null)
            {
                StringReader reader = new StringReader(call.text);
                XmlDocument XMLFile = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities.
                XMLFile.XmlResolver = null;
                XMLFile.Load(reader);
                // Yielding a plain object makes the coroutine wait one frame before it handles the
                // document.
                yield return XMLFile;
                if (mobile == 0)
                {
                    ReadXML(XMLFile);
                }
                else if (mobile == 1)
                {
                    loadAds(XMLFile, false);
                }
                else if (mobile == 2)
                {
                    loadAds(XMLFile, true);
                }
            }
        }
    }
    /// <summary>
    /// Expects a root element named mobile and scans its third child for game entries whose NUME
    /// attribute equals GameUtil.gameName. From those entries it copies the link element's ANDROID,
    /// IOS and FACEBOOK attributes.
    /// </summary>
    void ReadXML(XmlDocument XMLFile)
    {
        // A missing node or attribute throws and is swallowed here. Links assigned before the
        // throw remain, and the steps after the try still run.
        try
        {
            // Enumerating an XmlDocument yields its top-level nodes, such as the declaration and
            // the root element.
            foreach (XmlNode node in XMLFile)
            {
                if (node.Name.Equals("mobile"))
                {
                    foreach (XmlNode xmlRoot in node.ChildNodes[2])
                    {
                        if (xmlRoot.Name.Equals("game") && xmlRoot.Attributes.GetNamedItem("NUME").Value.Equals(GameUtil.gameName))
                        {
                            foreach (XmlNode child in xmlRoot)
                            {
                                if (child.Name.Equals("link"))
                                {
                                    GameUtil.linkAndroid = child.Attributes.GetNamedItem("ANDROID").Value;
                                    GameUtil.linkIOS = child.Attributes.GetNamedItem("IOS").Value;
                                    // FACEBOOK overwrites the global only when it is non-empty, so
                                    // an earlier link survives an empty attribute.
                                    if (!string.IsNullOrEmpty(child.Attributes.GetNamedItem("FACEBOOK").Value))
                                    {
                                        GameUtil.linkFacebook = child.Attributes.GetNamedItem("FACEBOOK").Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {

        }
        // Non-empty links are saved and raise the promote flags that GameMarketingButton polls
        // each frame; the Facebook promote flag is raised whether or not any link was found.
        if (!GameUtil.showFacebookStuff)
        {
            if (!string.IsNullOrEmpty(GameUtil.linkAndroid))
            {
                SaveManager.SetlinkAndroid(GameUtil.linkAndroid);
                GameUtil.showAndroidPromoteButtons = true;
            }
            if (!string.IsNullOrEmpty(GameUtil.linkIOS))
            {
                SaveManager.SetlinkIOS(GameUtil.linkIOS);
                GameUtil.showiOSPromoteButtons = true;
            }
            GameUtil.showFacebookPromoteButtons = true;
        }
        // Chains the web ads download so that it starts only after the game list has been handled.
        StartCoroutine(LoadXML(adsWebUrl + "?" + Random.Range(1000, 9999), 1));
    }
    void loadAds(XmlDocument XMLFile, bool mobile)
    {
        // As in Awake, the try only covers the part of the coroutine before its first yield.
        try
        {
            if (mobile)
            {
                StartCoroutine(ReadXMLMobileAds(XMLFile));
            }
            else
            {
                StartCoroutine(ReadXMLAds(XMLFile));
            }

        }
        catch (System.Exception)
        {

        }
    }
    /// <summary>
    /// Collects image entries from the ads child of a root game element, then downloads them one
    /// after another and fills the matching slot group as each one arrives.
    /// </summary>
    IEnumerator ReadXMLAds(XmlDocument XMLFile)
    {
        string[] url = new string[3] { "", "", "" };
        int x = 0;

        // Fresh arrays replace earlier results, so slots stay null until their download succeeds;
        // the arrays hold three entries, one for each slot group.
        GameUtil.adsWebTexture = new Texture2D[3];
        GameUtil.adsWebStrings = new string[3];
        foreach (XmlNode node in XMLFile)
        {
            if (node.Name.Equals("game"))
            {
                foreach (XmlNode xmlRoot in node)
                {
                    if (xmlRoot.Name.Equals("ads"))
                    {
                        foreach (XmlNode child in xmlRoot)
                        {
                            if (child.Name.Equals("image"))
                            {
                                GameUtil.adsWebStrings[x] = child.Attributes.GetNamedItem("LINK").Value;
                                url[x] = child.Attributes.GetNamedItem("URL").Value;
                                x++;
                            }
                        }
                    }
                }
            }
        }
        for (int i = 0; i < 3; i++)
        {
            adsWebload = null;
            adsWebLoaded = false;

            if (!string.IsNullOrEmpty(url[i]))
            {
                // Spaces in image URLs are percent-encoded before the request.
                url[i] = url[i].Replace(" ", "%20");
                adsWebload = new WWW(url[i]);
                yield return adsWebload;
                if (adsWebload.error == null)
                {
                    GameUtil.adsWebTexture[i] = new Texture2D(120, 90, TextureFormat.DXT1, false);
                    adsWebload.LoadImageIntoTexture(GameUtil.adsWebTexture[i]);
                    // With Facebook features on, textures are still stored in GameUtil but are not
                    // shown.
                    if (!GameUtil.showFacebookStuff)
                    {
                        switch (i)
                        {
                            case 0:
                                foreach (UITexture ads in ads1WebVitality)
                                {
                                    if (GameUtil.adsWebTexture[0] != null)
                                    {
                                        ads.mainTexture = GameUtil.adsWebTexture[0];
                                        ads.gameObject.SetActive(true);
                                    }
                                }
                                break;
                            case 1:
                                foreach (UITexture ads in ads2WebVitality)
                                {
                                    if (GameUtil.adsWebTexture[1] != null)
                                    {
                                        ads.mainTexture = GameUtil.adsWebTexture[1];
                                        ads.gameObject.SetActive(true);
                                    }
                                }
                                break;
                            case 2:
                                foreach (UITexture ads in ads3WebVitality)
                                {
                                    if (GameUtil.adsWebTexture[2] != null)
                                    {
                                        ads.mainTexture = GameUtil.adsWebTexture[2];
                                        ads.gameObject.SetActive(true);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        yield return 0;
    }
    /// <summary>
    /// Reads the banner section from the first child of the mobile root. The last image element
    /// whose TYPE matches wins and sets both the banner URL and GameUtil.link.
    /// </summary>
    public IEnumerator ReadXMLMobileAds(XmlDocument XMLFile)
    {
        string url = "";
        string type = "";
        bool hasAds = false;
        foreach (XmlNode node in XMLFile)
        {

            if (node.Name.Equals("mobile"))
            {
                foreach (XmlNode child in node.FirstChild)
                {

                    if (child.Name.Equals("image") && child.Attributes.GetNamedItem("TYPE").Value.Equals(type))
                    {
                        url = child.Attributes.GetNamedItem("URL").Value;
                        GameUtil.link = child.Attributes.GetNamedItem("LINK").Value;
                    }
                }
                // The banner texture goes to GameUtil and to bannerVitality, so Start can reapply
                // it later; if the download fails, the previous banner stays.
                if (!string.IsNullOrEmpty(url))
                {
                    load = new WWW(url);
                    yield return load;
                    if (load.error == null)
                    {
                        GameUtil.bannerTexture = new Texture2D(300, 250, TextureFormat.DXT1, false);
                        load.LoadImageIntoTexture(GameUtil.bannerTexture);
                        bannerVitality.mainTexture = GameUtil.bannerTexture;
                    }
                }
                if (hasAds)
                {
                    foreach (XmlNode xmlRoot in node.ChildNodes[1])
                    {

                        if (xmlRoot.Name.Equals("ad") && xmlRoot.Attributes.GetNamedItem("TYPE").Value.Equals(type) && xmlRoot.Attributes.GetNamedItem("ACTIVE").Value.Equals("true"))
                        {
                            if (!string.IsNullOrEmpty(xmlRoot.Attributes.GetNamedItem("DELAY").Value))
                            {
                                int delay = GameUtil.delayAds;
                                if (int.TryParse(xmlRoot.Attributes.GetNamedItem("DELAY").Value, out delay))
                                {
                                    GameUtil.delayAds = delay;
                                }
                            }
                            int max = 0;
                            foreach (XmlNode child in xmlRoot)
                            {
                                if (child.Name.Equals("image"))
                                {
                                    max++;
                                }
                            }
                            GameUtil.adsTexture = new Texture2D[max];
                            GameUtil.adsStrings = new string[max];
                            max = 0;
                            foreach (XmlNode child in xmlRoot)
                            {

                                if (child.Name.Equals("image"))
                                {
                                    bannerLoaded = false;
                                    load = null;
                                    if (!string.IsNullOrEmpty(child.Attributes.GetNamedItem("URL").Value))
                                    {
                                        load = new WWW(child.Attributes.GetNamedItem("URL").Value);
                                        yield return load;
                                        if (load.error == null)
                                        {

                                            Texture2D texture = new Texture2D(300, 250, TextureFormat.DXT1, false);
                                            load.LoadImageIntoTexture(texture);
                                            GameUtil.adsTexture[max] = texture;
                                            GameUtil.adsStrings[max] = child.Attributes.GetNamedItem("LINK").Value;
                                            if (max == 0)
                                            {
                                                GameUtil.currentAdsId = 0;
                                                adsVitality.renderer.material.mainTexture = GameUtil.adsTexture[0];
                                            }
                                            max++;
                                        }
                                    }
                                }
                                GameUtil.enableAds = true;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Must be started with StartCoroutine; calling it directly only creates an enumerator and
    /// shows nothing.
    /// </summary>
    public IEnumerator WaitInterstitial()
    {
        yield return new WaitForSeconds(1.5f);
        GameUtil.showAd(GameUtil.SHOW_INTERSTITIAL);

    }

    /// <summary>
    /// Yields until the given request finishes, so a caller can wait on it through StartCoroutine.
    /// </summary>
    public IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
    }
}
