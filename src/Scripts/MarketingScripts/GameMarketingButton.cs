/*
 * Shows or hides one promotional or social button and opens its link when clicked. Inspector flags
 * pick the button's role. Each frame Update polls the global flag for that role and calls
 * UpdateBtns only when the flag differs from the cached copy, then refreshes the cache. UpdateBtns
 * works out visibility and the target link from the same globals and switches the sprite, child
 * objects and collider together, so a hidden button cannot be clicked.
 */
using UnityEngine;

public class GameMarketingButton : MonoBehaviour
{
    public bool isWalkthrough;
    public bool isFacebookShare;
    public bool isFacebookBtn;
    public bool isAndroidBtn;
    public bool isiOSBtn;
    public bool isMoreGamesBtn;
    public bool isAdsBtn;
    public bool isRestorePurchases;
    public bool isFacebookStuff;
    public bool isGooglePlusStuff;

    /// <summary>
    /// Cached copies of the last global flags seen. They start false and Start does not set them,
    /// so when a global is already true the first Update calls UpdateBtns a second time.
    /// </summary>
    private bool showFacebookStuff;
    private bool showGooglePlusStuff;
    private bool showFacebookButtons;
    private bool showAndroidButtons;
    private bool showiOSButtons;
    private bool showMoreGamesButtons;
    private bool showAdsButtons;
    private string link;
    private UISprite sprite;

    void Start()
    {
        sprite = GetComponent<UISprite>();
        UpdateBtns();
    }

    void Update()
    {
        // Only the first matching branch is watched, so if several role flags are set, changes to
        // the other roles' globals are ignored. A restore-purchases button has no branch here and
        // is updated only from Start.
        if (isFacebookStuff || isFacebookShare)
        {
            if (GameUtil.showFacebookStuff != showFacebookStuff)
            {
                UpdateBtns();
                showFacebookStuff = GameUtil.showFacebookStuff;
            }
        }
        else if (isGooglePlusStuff)
        {
            if (GameUtil.showGooglePlusStuff != showGooglePlusStuff)
            {
                UpdateBtns();
                showGooglePlusStuff = GameUtil.showGooglePlusStuff;
            }
        }
        else if (isFacebookBtn)
        {
            if (GameUtil.showFacebookPromoteButtons != showFacebookButtons)
            {
                UpdateBtns();
                showFacebookButtons = GameUtil.showFacebookPromoteButtons;
            }
        }
        else if (isAndroidBtn)
        {
            if (GameUtil.showAndroidPromoteButtons != showAndroidButtons)
            {
                UpdateBtns();
                showAndroidButtons = GameUtil.showAndroidPromoteButtons;
            }
        }
        else if (isiOSBtn)
        {
            if (GameUtil.showiOSPromoteButtons != showiOSButtons)
            {
                UpdateBtns();
                showiOSButtons = GameUtil.showiOSPromoteButtons;
            }
        }
        else if (isMoreGamesBtn || isWalkthrough)
        {
            if (GameUtil.showMoreGamesPromoteButtons != showMoreGamesButtons)
            {
                UpdateBtns();
                showMoreGamesButtons = GameUtil.showMoreGamesPromoteButtons;
            }
        }
        else if (isAdsBtn)
        {
            if (SaveManager.GetHasAds() != showAdsButtons)
            {
                UpdateBtns();
                showAdsButtons = SaveManager.GetHasAds();
            }
        }
    }
    void UpdateBtns()
    {
        // There are two separate decision chains: the first covers the social and share roles, and
        // the second starts again at isFacebookBtn. When flags from both chains are set, the later
        // chain decides show.
        bool show = false;
        if (isFacebookStuff)
        {
            if (GameUtil.showFacebookStuff)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isGooglePlusStuff)
        {
            if (GameUtil.showGooglePlusStuff)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isFacebookShare)
        {
            // A share button is always visible. The link is replaced only by a non-empty global;
            // otherwise it keeps its previous value, which starts as null.
            if (!string.IsNullOrEmpty(GameUtil.linkFacebook))
            {
                link = GameUtil.linkFacebook;
            }
            show = true;
        }
        if (isFacebookBtn)
        {
            if (!string.IsNullOrEmpty(GameUtil.linkFacebook))
            {
                link = GameUtil.linkFacebook;
            }
            if (GameUtil.showFacebookPromoteButtons)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isAndroidBtn)
        {
            if (!string.IsNullOrEmpty(GameUtil.linkAndroid))
            {
                link = GameUtil.linkAndroid;
            }
            if (GameUtil.showAndroidPromoteButtons)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isiOSBtn)
        {
            if (!string.IsNullOrEmpty(GameUtil.linkIOS))
            {
                link = GameUtil.linkIOS;
            }
            if (GameUtil.showiOSPromoteButtons)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isMoreGamesBtn)
        {
            link = "http://www.games.example";
            if (GameUtil.showMoreGamesPromoteButtons)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isAdsBtn)
        {
            // The ads button gets no link here, so unless another role set one, clicking it opens
            // nothing.
            if (SaveManager.GetHasAds())
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isWalkthrough)
        {
            link = "http://www.games.example/games/walkthrough/3d-parking-city-rumble.html";
            if (GameUtil.showMoreGamesPromoteButtons)
            {
                show = true;
            }
            else
            {
                show = false;
            }
        }
        else if (isRestorePurchases)
        {
            show = false;
        }
        if (show)
        {
            // The sprite, child objects and collider switch together; with the collider disabled,
            // NGUI delivers no OnClick to this button.
            collider.enabled = true;
            sprite.enabled = true;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }
        else
        {
            sprite.enabled = false;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            collider.enabled = false;
        }
    }


    void OnClick()
    {
        // Social and Google Plus indicator buttons only display state and ignore clicks; a
        // restore-purchases click does nothing.
        if (isFacebookStuff || isGooglePlusStuff)
        {
            return;
        }
        if (isRestorePurchases)
        {
        }
        else if (isFacebookShare)
        {
            // Uses the flag cached in Update: with Facebook features on, it shares through
            // GameUtil; otherwise it opens the fixed Facebook page instead.
            if (showFacebookStuff)
            {
                GameUtil.facebookShare();
            }
            else
            {
                link = "https://social.example/pages/game-page";
                Application.OpenURL(link);
            }
        }
        else if (!string.IsNullOrEmpty(link))
        {
            Application.OpenURL(link);
        }
    }

}
