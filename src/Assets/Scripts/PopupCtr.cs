/*
 * Drives the modal popup layer over the game: settings, continue countdown, game over, shop,
 * confirm dialogs, quest, introduce and the four-page guide. SetPanel(name, true) instantiates a
 * prefab, pushes it onto a panel stack under a dimmed backdrop, and setElementButton wires that
 * instance's child buttons by child index and slides it in. SetPanel with false slides the top
 * panel out, destroys it and calls finishOff, which runs the follow-up action chosen by
 * confirm_sw. The on flag stays false while a panel animates, and most button handlers do nothing
 * until it is true again. Coins, sound flags, items and help cost are read from and written to
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;

/// <summary>
/// A single scene controller that the other scripts reach through the static instance.
/// </summary>
public class PopupCtr : MonoBehaviour
{
    /// <summary>
    /// Set in Start by the first PopupCtr to run; later instances leave it unchanged.
    /// </summary>
    public static PopupCtr instance;
    /// <summary>
    /// Stack of open popup instances; the last element is the one on top, and many handlers remove
    /// it with RemoveAt(Count - 1).
    /// </summary>
    [SerializeField] private List<GameObject> nPanel = new List<GameObject>();
    /// <summary>
    /// Prefabs chosen by name in SetPanel; prTbTx is instead cloned by callNotifyPn for short
    /// notices.
    /// </summary>
    [SerializeField] private GameObject Pu_Setting, Pu_Over, Pu_Shop, Pu_Continue, Pu_Confirm, Pu_Quest, prTbTx, Pu_QC, Pu_HDan;
    /// <summary>
    /// Index 0 is drawn on a settings toggle that is off and index 1 on one that is on.
    /// </summary>
    [SerializeField] private Sprite[] arBTMS1 = new Sprite[2];
    /// <summary>
    /// One sprite per guide page; nextImHD keeps nd inside 0..3, so exactly four entries are
    /// needed.
    /// </summary>
    [SerializeField] private Sprite[] arImHDan = new Sprite[4];
    /// <summary>
    /// Body text copied into the Confirm panel when it opens; callConfirm sets it before opening,
    /// and the "update" case leaves the previous value in place.
    /// </summary>
    public string confirm_conten = string.Empty;
    /// <summary>
    /// Input gate: false while a panel slides in or out, true when the tween finishes; most
    /// handlers return early while it is false.
    /// </summary>
    [SerializeField] private bool on;
    /// <summary>
    /// _coin holds the reward given by the last Over panel; confirm_sw selects what the confirm
    /// buttons and finishOff do (1 back, 2 restart, 5 video, 6 rating, 7 update, 8 help).
    /// </summary>
    public int _coin, confirm_sw;
    /// <summary>
    /// _time is the Continue countdown, where -2 stops demTime; nd is the current guide page.
    /// </summary>
    private int _time, nd;
    /// <summary>
    /// confirm_conten2 becomes the Confirm title, and yesPopup compares that title with "Warning!"
    /// to decide which branch runs.
    /// </summary>
    private string confirm_conten2 = string.Empty, link = string.Empty;
    /// <summary>
    /// References to the current instance of each popup type; Unity's null check makes them compare
    /// equal to null once destroyed, which the handlers rely on.
    /// </summary>
    private GameObject ob_setting, ob_over, ob_shop, ob_Continue, ob_Confirm, ob_Quest, ob_Qc, ob_HDan;
    /// <summary>
    /// emt holds the shrunken panel that sits under a newer one; emt2 holds the panel that is
    /// sliding out.
    /// </summary>
    [SerializeField] private GameObject emt, emt2;
    /// <summary>
    /// Full-screen backdrop whose Image alpha is tweened; every popup is parented under it.
    /// </summary>
    public GameObject BGR;
    void Start()
    {
        // Only the first controller claims the singleton.
        if (instance == null)
        {
            instance = this;
		}
        // Input starts enabled because no panel is animating yet.
        on = true;
    }
	void Update ()
    {

    }

    /// <summary>
    /// Opens (sw true) or closes the top popup (sw false). When opening, an unmatched name leaves
    /// ob null and adds nothing to the stack. When closing, several callers have already destroyed
    /// and removed panels themselves, so the branches below must cope with a count of 0 or 1.
    /// </summary>
    public void SetPanel(string namePopup, bool sw)
    {
        if (sw)
        {
            // Pauses gameplay while any popup is showing; checkOnPlay or finishOff case 1 resume
            // it once the stack is empty.
            GamePlay.instance.onPlay = false;
            on = false;
            // The fade-in only runs when the backdrop is hidden, so stacking a second panel does
            // not restart the fade.
            if (!BGR.activeInHierarchy)
            {
                BGR.SetActive(true);
                BGR.GetComponent<Image>().DOFade(0.8f, 0.4f);
            }
            GameObject ob = null;
            switch (namePopup)
            {
                case "Setting":
                    ob = Pu_Setting;
                    break;
                case "Continue":
                    ob = Pu_Continue;
                    break;
                case "Over":
                    ob = Pu_Over;
                    break;
                case "Shop":
                    ob = Pu_Shop;
                    break;
                case "Confirm":
                    ob = Pu_Confirm;
                    break;
                case "Quest":
                    ob = Pu_Quest;
                    break;
                case "Introduce":
                    ob = Pu_QC;
                    break;
                case "HuongDan":
                    ob = Pu_HDan;
                    break;
            }
            if (ob != null)
            {
                // Spawns the panel at world y 13, above the view; setElementButton then tweens its
                // local y to 0 so it drops in.
                nPanel.Add(Instantiate(ob, new Vector3(0, 13, 0), Quaternion.identity));
                nPanel[nPanel.Count - 1].transform.SetParent(BGR.transform);
                nPanel[nPanel.Count - 1].transform.localScale = Vector3.one;
                // Keeps x and y but zeroes local z, so the panel sits in the canvas plane after
                // reparenting.
                nPanel[nPanel.Count - 1].GetComponent<RectTransform>().localPosition = new Vector3(nPanel[nPanel.Count - 1].GetComponent<RectTransform>().localPosition.x, nPanel[nPanel.Count - 1].GetComponent<RectTransform>().localPosition.y, 0);
                // Must run after the Add, because setElementButton reads the new panel from the
                // end of nPanel.
                setElementButton(namePopup);
            }
        }
        else
        {
            // With a panel underneath, the top one is moved to emt2 and the previous one is scaled
            // back from 0.4 to 1 and returned under BGR.
            if (nPanel.Count > 1)
            {
                nPanel[nPanel.Count - 1].transform.SetParent(emt2.transform);
                nPanel[nPanel.Count - 2].transform.DOScale(1.0f, 0.35f);
                nPanel[nPanel.Count - 2].transform.SetParent(BGR.transform);
            }
            // Closing the last or only panel fades the backdrop to transparent over 0.4 s and then
            // hides it.
            if (nPanel.Count <= 1)
            {
                BGR.GetComponent<Image>().DOFade(0, 0.4f).OnComplete(() =>
                {
                    BGR.SetActive(false);
                });
            }
            if (nPanel.Count > 0)
            {
                on = false;
                // The captured reference lets the callback remove the right panel by object even
                // if the list changes during the 0.36 s slide.
                GameObject pn = nPanel[nPanel.Count - 1];
                nPanel[nPanel.Count - 1].transform.DOLocalMoveY(1300, 0.36f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    on = true;
                    Destroy(pn);
                    nPanel.Remove(pn);
                    // Runs after the Remove, so finishOff case 1 sees the stack count without the
                    // closed panel.
                    finishOff();
                });
            }
            else
            {
                // Nothing left to animate, so the follow-up action runs after a fixed 0.3 s, close
                // to the length of the fade.
                Invoke("finishOff", 0.3f);
            }
        }
    }
    /// <summary>
    /// Wires the buttons of the panel just pushed, using fixed child indices of each prefab, then
    /// parks the panel below it and slides the new one in. The prefab hierarchies must keep these
    /// child orders.
    /// </summary>
    private void setElementButton(string swName)
    {
        switch (swName)
        {
            case "Setting":
                ob_setting = nPanel[nPanel.Count - 1];
                ob_setting.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { callPnRestart(); });
                ob_setting.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { viewRankings(); });
                ob_setting.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { shopBt(); });
                ob_setting.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => { likeBt(); });
                ob_setting.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL("https://www.facebook.com/examplegamepage");
                });
                ob_setting.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(() => { exitPopup(1); });
                ob_setting.transform.GetChild(7).GetComponent<Button>().onClick.AddListener(() => { MusicSound(true); });
                ob_setting.transform.GetChild(8).GetComponent<Button>().onClick.AddListener(() => { MusicSound(false); });
                ob_setting.transform.GetChild(9).GetComponent<Button>().onClick.AddListener(() => { helpBt(); });
                // _SOUND packs two toggles: 1 means the music toggle (child 7) is on, 2 means the
                // second toggle (child 8) is on, and 3 means both. Values 0 and 2 show child 7 as
                // off; 0 and 1 show child 8 as off.
                if (PlayerPrefs.GetInt(GameLoad._SOUND) == 2 || PlayerPrefs.GetInt(GameLoad._SOUND) == 0)
                {
                    ob_setting.transform.GetChild(7).GetComponent<Image>().sprite = arBTMS1[0];
                }
                if (PlayerPrefs.GetInt(GameLoad._SOUND) < 2)
                {
                    ob_setting.transform.GetChild(8).GetComponent<Image>().sprite = arBTMS1[0];
                }
                break;
            case "Continue":
                ob_Continue = nPanel[nPanel.Count - 1];
                // Starts at 11 while the label shows 10; the first tick of demTime, one second
                // later, drops _time to 10 and rewrites the same label.
                _time = 11;
                ob_Continue.transform.GetChild(1).GetComponent<Text>().text = "10";
                ob_Continue.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { yesWatch(); });
                ob_Continue.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { exitPopup(4); });
                StartCoroutine(demTime());
                break;
            case "Over":
                ob_over = nPanel[nPanel.Count - 1];
                // Concatenating with string.Empty turns the integer score into text.
                ob_over.transform.GetChild(1).GetComponent<Text>().text = string.Empty + GamePlay.instance.Score;
                ob_over.transform.GetChild(2).GetComponent<Text>().text = string.Empty + GamePlay.instance.Best;
                _coin = 0;
                // Reward bands: more than 1000 and under 5000 gives 50, 5000 to 9999 gives 200,
                // 10000 and up gives 500; a score of exactly 1000 gives 0.
                if (GamePlay.instance.Score > 1000 && GamePlay.instance.Score < 5000)
                {
                    _coin = 50;
                }
                if (GamePlay.instance.Score >= 5000 && GamePlay.instance.Score < 10000)
                {
                    _coin = 200;
                }
                if (GamePlay.instance.Score >= 10000)
                {
                    _coin = 500;
                }
                if(_coin > 0)
                {
                    // The reward is added to the stored balance as soon as the panel opens, before
                    // any button is pressed.
                    PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + _coin);
                    GamePlay.instance.setTx(4);
                }
                ob_over.transform.GetChild(3).GetComponent<Text>().text = "+" + _coin + " COIN";
                ob_over.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
                {
                    playAgainBt();
                });
                ob_over.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
                {
                    viewRankings();
                });
                ob_over.transform.GetChild(6).GetComponent<Button>().onClick.AddListener(() =>
                {
                    likeBt();
                });
                ob_over.transform.GetChild(7).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL("https://www.facebook.com/examplegamepage");
                });
                // Delayed 0.2 s so the lose sound follows the panel opening; calSoundOver stops
                // the music first.
                Invoke("calSoundOver", 0.2f);
                break;
            case "Shop":
                ob_shop = nPanel[nPanel.Count - 1];
                ob_shop.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { exitPopup(2); });
                setTextCoin();
                // Under child 4, then child 0, the item buttons call setBuying: children 0 and 1
                // spend coins (cases 5 and 6), and children 2 to 4 start the three coin purchases
                // (cases 0 to 2).
                ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { setBuying(5); });
                ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { setBuying(6); });
                ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    setBuying(0);
                });
                ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    setBuying(1);
                });
                ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
                {
                    setBuying(2);
                });
                // Children 5 and 6 (purchase case 3 and restore purchases) are wired only while
                // _ADS is positive; otherwise they are disabled and faded to alpha 25 of 255, the
                // same look offBoxBuyAds applies later.
                if (PlayerPrefs.GetInt(GameLoad._ADS) > 0)
                {
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        setBuying(3);
                    });
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(6).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        setBuying(4);
                    });
                }
                else
                {
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).GetComponent<Button>().enabled = false;
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).GetComponent<Image>().color = new Color32(255, 255, 255, 25);
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 25);
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 255, 255, 25);
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(6).GetComponent<Button>().enabled = false;
                    ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(6).GetComponent<Image>().color = new Color32(255, 255, 255, 25);

                }
                break;
            case "Confirm":
                ob_Confirm = nPanel[nPanel.Count - 1];
                // Title and body come from the fields callConfirm fills just before it calls
                // SetPanel("Confirm", true).
                ob_Confirm.transform.GetChild(0).GetComponent<Text>().text = confirm_conten2;
                ob_Confirm.transform.GetChild(1).GetComponent<Text>().text = confirm_conten;
                ob_Confirm.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { yesPopup(); });
                ob_Confirm.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { exitPopup(3); });
                break;
            case "Quest":
                ob_Quest = nPanel[nPanel.Count - 1];
                ob_Quest.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { exitPopup(1); });
                break;
            case "Introduce":
                ob_Qc = nPanel[nPanel.Count - 1];
                ob_Qc.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(()=> { pathCaiGame(); });
                ob_Qc.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { exitPopup(1); });
                // Closes the introduce panel automatically after 30 s if it is still open; see
                // offIntroduce.
                Invoke("offIntroduce", 30);
                break;
            case "HuongDan":
                ob_HDan = nPanel[nPanel.Count - 1];
                ob_HDan.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { exitPopup(1); });
                ob_HDan.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => { nextImHD(false); });
                ob_HDan.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => { nextImHD(true); });
                // Every new guide panel starts on page 0.
                nd = 0;
                break;
        }
        // Shrinks the panel now underneath to 0.4 scale and parks it under emt; SetPanel(false)
        // restores it to full scale.
        if(nPanel.Count > 1)
        {
            nPanel[nPanel.Count - 2].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            nPanel[nPanel.Count - 2].transform.SetParent(emt.transform);
        }
        // Slides in with an overshoot over 0.4 s and only then reopens input, so buttons cannot be
        // pressed mid-animation.
        nPanel[nPanel.Count - 1].transform.DOLocalMoveY(0, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            on = true;
        });
    }
    private void calSoundOver()
    {
        // Stops the music before playing the lose clip.
        AudioCtr.instance.audioSource.Stop();
        FScript._play(AudioCtr.instance.youLose);
    }
    /// <summary>
    /// Follow-up action after a panel closes, chosen by confirm_sw. Case 1 resumes play only when
    /// no panel is left, case 2 restarts the game, and case 8 calls bomKhiOver and falls back to 1.
    /// All other values do nothing.
    /// </summary>
    void finishOff()
    {
        switch (confirm_sw)
        {
            case 0:
                break;
            case 1:
                if(nPanel.Count < 1)
                {
                    GamePlay.instance.onPlay = true;
                    GamePlay.act = false;
                }
                break;
            case 2:
                // Restarting also resumes music, but only when the music bit of _SOUND is set
                // (values 1 or 3).
                FirebaseAnalytics.LogEvent("replay_game", "percent", 1);
                int swsound = PlayerPrefs.GetInt(GameLoad._SOUND);
                if (swsound == 3 || swsound == 1)
                {
                    AudioCtr.instance.audioSource.Play();
                }
                GamePlay.instance.resetGame(true);
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                // yes ----- confirm help
                GamePlay.instance.bomKhiOver();
                confirm_sw = 1;
                break;
            case 9:
                break;
        }
    }
    /// <summary>
    /// Resumes gameplay only when the popup stack is empty.
    /// </summary>
    public void checkOnPlay()
    {
        if (nPanel.Count <= 0)
        {
            GamePlay.instance.onPlay = true;
            GamePlay.act = false;
        }
    }
    /// <summary>
    /// Back/close handler for the popups; tpe names the caller: 1 generic back, 2 shop, 3 confirm
    /// "no", 4 continue "no". Ignored while a panel is animating.
    /// </summary>
    public void exitPopup(int tpe)
    {
        if (on)
        {
            switch (tpe)
            {
                case 0:
                    break;
                case 1:
                    // back
                    confirm_sw = 1;
                    SetPanel(string.Empty, false);
                    break;
                case 2:
                    // With the shop opened from settings, settings sits just under the shop, so it
                    // is removed at Count - 2.
                    if (ob_setting != null)
                    {
                        Destroy(ob_setting);
                        nPanel.RemoveAt(nPanel.Count - 2);
                    }
                    // confirm_sw 8 means the shop came from a help warning, so closing it returns
                    // to the help confirm, which recomputes whether coins now suffice.
                    if (confirm_sw == 8)
                    {
                        if (ob_shop != null)
                        {
                            Destroy(ob_shop);
                            nPanel.RemoveAt(nPanel.Count - 1);
                        }
                        callConfirm("help");
                    }
                    else
                    {
                        confirm_sw = 1;
                        SetPanel("Shop", false);
                    }
                    break;
                case 3:
                    // pn confirm
                    if (confirm_sw == 5)
                    {
                        GamePlay.instance.setAtBtVD(true);
                    }
                    // Declining rating (6) moves on to the help offer; declining help (8) shows
                    // the Over panel.
                    if (confirm_sw == 6 || confirm_sw == 8)
                    {
                        if (ob_Confirm != null)
                        {
                            Destroy(ob_Confirm);
                            nPanel.RemoveAt(nPanel.Count - 1);
                        }
                        if (confirm_sw == 8)
                        {
                            SetPanel("Over", true);
                        }
                        else
                        {
                            callConfirm("help");
                        }
                    }
                    else
                    {
                        confirm_sw = 1; SetPanel(string.Empty, false);
                    }
                    break;
                case 4:
                    // continue
                    _time = -2;
                    if (ob_Continue != null)
                    {
                        Destroy(ob_Continue);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    SetPanel("Over", true);
                    break;
            }
        }
    }
    /// <summary>
    /// Settings restart button; asks for confirmation instead of restarting at once.
    /// </summary>
    private void callPnRestart()
    {
        if (on)
        {
            callConfirm("resetGame");
        }
    }
    private void viewRankings()
    {
        if (on)
        {
            NetworkCtr.ShowLeaderboardsUI();
        }
    }
    public void shopBt()
    {
        if (on)
        {
            SetPanel("Shop", true);
        }
    }
    /// <summary>
    /// Swaps the settings panel for the guide panel rather than stacking the guide on top of it.
    /// </summary>
    public void helpBt()
    {
        if (on)
        {
            if (ob_setting != null)
            {
                Destroy(ob_setting);
                nPanel.RemoveAt(nPanel.Count - 1);
            }
            SetPanel("HuongDan", true);
        }
    }
    public void likeBt()
    {
        link = "https://play.google.com/store/apps/details?id=com.example.linepuzzlemonster";
        Application.OpenURL(link);
    }
    /// <summary>
    /// Toggles one half of the _SOUND flags: sw true flips the music bit (value 1) and starts or
    /// stops the music source, sw false flips the other bit (value 2). Example: value 3 with sw
    /// false becomes 1, and child 8 shows sprite 0.
    /// </summary>
    private void MusicSound(bool sw)
    {
        if (on)
        {
            int iSound = PlayerPrefs.GetInt(GameLoad._SOUND);
            if (sw)
            {
                if (iSound == 1 || iSound == 3)
                {
                    ob_setting.transform.GetChild(7).GetComponent<Image>().sprite = arBTMS1[0];
                    AudioCtr.instance.audioSource.Stop();
                    if (iSound == 1)
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 0);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 2);
                    }
                }
                else
                {
                    ob_setting.transform.GetChild(7).GetComponent<Image>().sprite = arBTMS1[1];
                    AudioCtr.instance.audioSource.Play();
                    if (iSound == 0)
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 3);
                    }
                }
            }
            else
            {
                if (iSound == 2 || iSound == 3)
                {
                    ob_setting.transform.GetChild(8).GetComponent<Image>().sprite = arBTMS1[0];
                    if (iSound == 2)
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 0);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 1);
                    }
                }
                else
                {
                    ob_setting.transform.GetChild(8).GetComponent<Image>().sprite = arBTMS1[1];
                    if (iSound == 0)
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 2);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(GameLoad._SOUND, 3);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Play-again on the Over panel: confirm_sw 2 makes finishOff restart the game once SetPanel
    /// has finished closing.
    /// </summary>
    private void playAgainBt()
    {
        if (!on)
            return;
        confirm_sw = 2;
        // The panel is destroyed and removed first, so SetPanel(false) finds no panel to slide and
        // runs finishOff after 0.3 s.
        Destroy(ob_over);
        nPanel.RemoveAt(nPanel.Count - 1);
        SetPanel(string.Empty, false);
        NetworkCtr.Instance.ShowInterstitial();
    }
    /// <summary>
    /// Accepts the continue offer: stops the countdown, closes the panel at once without animation,
    /// and requests a rewarded video with typeGift 0.
    /// </summary>
    private void yesWatch()
    {
        if (on)
        {
            _time = -2;
            ob_Continue.transform.GetChild(1).GetComponent<Text>().text = "0";
            Destroy(ob_Continue);
            nPanel.RemoveAt(nPanel.Count - 1);
            BGR.SetActive(false);
            if (GamePlay.instance.actBtVD)
            {
                GamePlay.instance.setAtBtVD(true);
            }
            GamePlay.instance.typeGift = 0;
            FScript.instance.ShowRewardBasedVideo();
        }
    }
    /// <summary>
    /// One-second countdown that restarts itself each tick. When _time reaches 0 it closes the
    /// Continue panel and opens Over. Setting _time to -2 stops the chain at the next tick.
    /// </summary>
    IEnumerator demTime()
    {
        yield return new WaitForSeconds(1.0f);
        if (_time > 0)
        {
            _time--;
            ob_Continue.transform.GetChild(1).GetComponent<Text>().text = string.Empty + _time;
            StartCoroutine(demTime());
        }
        else if (_time == 0)
        {
            // Blocks input before the swap so a late button press cannot act on the Continue panel
            // being destroyed.
            on = false;
            if (ob_Continue != null)
            {
                Destroy(ob_Continue);
                nPanel.RemoveAt(nPanel.Count - 1);
            }
            SetPanel("Over", true);
        }
    }
    /// <summary>
    /// Shop actions by code: 0 to 2 start coin-pack purchases, 3 the purchase in PRODUCT_RMADS, 4
    /// restores purchases, 5 and 6 exchange 1000 coins for one item each.
    /// </summary>
    private void setBuying(int num)
    {
        if (on)
        {
            switch (num)
            {
                case 0:
                    UnityIAP.Instance.Buy(UnityIAP.PRODUCT_10kc);
                    break;
                case 1:
                    UnityIAP.Instance.Buy(UnityIAP.PRODUCT_20kc);
                    break;
                case 2:
                    UnityIAP.Instance.Buy(UnityIAP.PRODUCT_50kc);
                    break;
                case 3:
                    UnityIAP.Instance.Buy(UnityIAP.PRODUCT_RMADS);
                    break;
                case 4:
                    UnityIAP.Instance.RestorePurchases();
                    break;
                case 5:
                    // Coin trades check the stored balance; with 2500 coins a bomb leaves 1500,
                    // and with 900 only a notice is shown.
                    if (PlayerPrefs.GetInt(GameLoad._COIN) >= 1000)
                    {
                        FirebaseAnalytics.LogEvent("buy_bomb", "percent", 1);
                        FScript._play(AudioCtr.instance.xongNhiemVu);
                        PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) - 1000);
                        PlayerPrefs.SetInt(GameLoad._BOMB, PlayerPrefs.GetInt(GameLoad._BOMB) + 1);
                        callNotifyPn("-1000 coin, +1 item bomb");
                        GamePlay.instance.setTx(2);
                        GamePlay.instance.setTx(4);
                        setTextCoin();
                    }
                    else
                    {
                        callNotifyPn("Not enough coins!");
                    }
                    break;
                case 6:
                    if (PlayerPrefs.GetInt(GameLoad._COIN) >= 1000)
                    {
                        FirebaseAnalytics.LogEvent("buy_refesh", "percent", 1);
                        FScript._play(AudioCtr.instance.xongNhiemVu);
                        PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) - 1000);
                        PlayerPrefs.SetInt(GameLoad._LUCKY_STAR, PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) + 1);
                        callNotifyPn("-1000 coin, +1 item Lucky Star");
                        GamePlay.instance.setTx(1);
                        GamePlay.instance.setTx(4);
                        setTextCoin();
                    }
                    else
                    {
                        callNotifyPn("Not enough coins!");
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Refreshes the shop's coin label from PlayerPrefs; does nothing if no shop panel is open.
    /// </summary>
    public void setTextCoin()
    {
        if (ob_shop != null)
        {
            ob_shop.transform.GetChild(3).GetComponent<Text>().text = string.Empty + PlayerPrefs.GetInt(GameLoad._COIN);
        }
    }
    /// <summary>
    /// Spawns a notice from the prTbTx prefab under this controller and sets its first child's
    /// text; nothing here removes it.
    /// </summary>
    public void callNotifyPn(string title)
    {
        GameObject caloU = Instantiate(prTbTx, transform.position, Quaternion.identity);
        caloU.transform.SetParent(gameObject.transform);
        caloU.transform.localScale = Vector3.one;
        caloU.transform.GetChild(0).GetComponent<Text>().text = title;
    }
    /// <summary>
    /// Greys out the shop's children 5 and 6 and disables their buttons, matching the state used
    /// when _ADS is not positive.
    /// </summary>
    public void offBoxBuyAds()
    {
        if (ob_shop != null)
        {
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).GetComponent<Button>().enabled = false;
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).GetComponent<Image>().color = new Color32(255, 255, 255, 25);
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 25);
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(5).transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 255, 255, 25);
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(6).GetComponent<Button>().enabled = false;
            ob_shop.transform.GetChild(4).transform.GetChild(0).transform.GetChild(6).GetComponent<Image>().color = new Color32(255, 255, 255, 25);
        }
    }
    /// <summary>
    /// Fills the confirm texts, sets confirm_sw to the matching action code and opens the Confirm
    /// panel; yesPopup and exitPopup(3) later branch on that code.
    /// </summary>
    public void callConfirm(string tyName)
    {
        switch (tyName)
        {
            case "watchVideo":
                confirm_sw = 5;
                confirm_conten2 = "Watch video";
                confirm_conten = "Watch video to get random a gift!";
                SetPanel("Confirm", true);
                break;
            case "resetGame":
                confirm_sw = 2;
                confirm_conten2 = "Confirm";
                confirm_conten = "You are want restart game?";
                SetPanel("Confirm", true);
                break;
            case "rating":
                confirm_sw = 6;
                confirm_conten2 = "Rating for us";
                confirm_conten = "Support us by rating, thank you!";
                SetPanel("Confirm", true);
                break;
            case "update":
                confirm_sw = 7;
                confirm_conten2 = "Update Game";
                SetPanel("Confirm", true);
                break;
            case "help":
                confirm_sw = 8;
                // Help costs 1000 times _PAYCOIN1. Example: with _PAYCOIN1 at 2 and 1500 coins the
                // cost is 2000, so a "Warning!" reports 500 coins missing.
                if (PlayerPrefs.GetInt(GameLoad._COIN) >= 1000 * PlayerPrefs.GetInt(GameLoad._PAYCOIN1))
                {
                    confirm_conten2 = "Help";
                    confirm_conten = "You want to use " + (1000 * PlayerPrefs.GetInt(GameLoad._PAYCOIN1)) + " coin get help!";
                }
                else
                {
                    confirm_conten2 = "Warning!";
                    confirm_conten = "You need " + (1000 * PlayerPrefs.GetInt(GameLoad._PAYCOIN1)) + " coin.\n Number of coin is missing " + ((1000 * PlayerPrefs.GetInt(GameLoad._PAYCOIN1)) - PlayerPrefs.GetInt(GameLoad._COIN)) + " coin";
                }
                SetPanel("Confirm", true);
                
                break;
        }
    }
    /// <summary>
    /// Handles the confirm "yes" button according to confirm_sw; codes without a case do nothing.
    /// </summary>
    private void yesPopup()
    {
        if (on)
        {
            switch (confirm_sw)
            {
                case 2:
                    if (ob_Confirm != null)
                    {
                        Destroy(ob_Confirm);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    // A restart from settings also removes the settings panel under the confirm,
                    // so the close that follows finds an empty stack and finishOff case 2 resets
                    // the game.
                    if (ob_setting != null)
                    {
                        Destroy(ob_setting);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    SetPanel(string.Empty, false);
                    FirebaseAnalytics.LogEvent("click_restart", "percent", 1);
                    NetworkCtr.Instance.ShowInterstitial();
                    break;
                case 5:
                    if (ob_Confirm != null)
                    {
                        Destroy(ob_Confirm);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    GamePlay.instance.setAtBtVD(false);
                    confirm_sw = 1;
                    BGR.SetActive(false);
                    // Counts this video offer in GameLoad.countDownAds before the rewarded video
                    // is requested with typeGift 1.
                    GameLoad.countDownAds++;
                    checkOnPlay();
                    GamePlay.instance.typeGift = 1;
                    FScript.instance.ShowRewardBasedVideo();
                    break;
                case 6:
                    FirebaseAnalytics.LogEvent("yes_rating", "percent", 1);
                    if (ob_Confirm != null)
                    {
                        Destroy(ob_Confirm);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    likeBt();
                    PlayerPrefs.SetInt(GameLoad._RATE, 1);
                    // After rating, the dialog chain moves straight on to the help offer.
                    callConfirm("help");
                    break;
                case 7:
                    if (ob_Confirm != null)
                    {
                        Destroy(ob_Confirm);
                        nPanel.RemoveAt(nPanel.Count - 1);
                    }
                    // Dims the update button to alpha 51 and disables it after the player accepts.
                    GamePlay.instance.obBtUpdate.GetComponent<Image>().color = new Color32(255, 255, 255, 51);
                    GamePlay.instance.obBtUpdate.GetComponent<Animator>().StartPlayback();
                    GamePlay.instance.obBtUpdate.GetComponent<Button>().enabled = false;
                    confirm_sw = 1;
                    SetPanel(string.Empty, false);
                    likeBt();
                    break;
                case 8:
                    if (ob_Confirm != null)
                    {
                        // The title distinguishes the two help dialogs: when coins were enough it
                        // pays the cost and increments _PAYCOIN1, so 1000 coins at level 1 makes
                        // the next help cost 2000, and the close then runs finishOff case 8.
                        if (ob_Confirm.transform.GetChild(0).GetComponent<Text>().text != "Warning!")
                        {
                            PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) - (1000 * PlayerPrefs.GetInt(GameLoad._PAYCOIN1)));
                            PlayerPrefs.SetInt(GameLoad._PAYCOIN1, PlayerPrefs.GetInt(GameLoad._PAYCOIN1) + 1);
                            GamePlay.instance.setTx(4);
                            SetPanel(string.Empty, false);
                        }
                        else
                        {
                            // A "Warning!" title means coins were short, so the confirm is
                            // replaced by the shop; confirm_sw stays 8 so closing the shop returns
                            // here.
                            Destroy(ob_Confirm);
                            nPanel.RemoveAt(nPanel.Count - 1);
                            SetPanel("Shop", true);
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Timer callback from the introduce panel; acts only if that panel still exists.
    /// </summary>
    private void offIntroduce()
    {
        if(ob_Qc != null)
        {
            exitPopup(1);
        }
    }
    /// <summary>
    /// Introduce panel action: removes the panel, hides the backdrop immediately without the fade,
    /// resumes play if nothing else is open, and opens a store page.
    /// </summary>
    private void pathCaiGame()
    {
        if (!on)
            return;
        if (ob_Qc != null)
        {
            Destroy(ob_Qc);
            nPanel.RemoveAt(nPanel.Count - 1);
        }
            confirm_sw = 1;
            BGR.SetActive(false);
            checkOnPlay();
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.blockcolorpuzzle");
    }
    /// <summary>
    /// Steps the guide page forward or back, clamped to 0..3, and shows it as "1/4" to "4/4".
    /// </summary>
    private void nextImHD(bool nex)
    {
        if (ob_HDan != null)
        {
            if (nex)
            {
                nd++;
                if (nd > 3)
                {
                    nd = 3;
                }
            }
            else
            {
                nd--;
                if (nd < 0)
                {
                    nd = 0;
                }
            }
            ob_HDan.transform.GetChild(5).GetComponent<Image>().sprite = arImHDan[nd];
            ob_HDan.transform.GetChild(4).GetComponent<Text>().text = nd + 1 + "/4";
        }
    }
}
