/*
 * Prepares saved state before the game scene runs. On a first run, which it detects by an empty
 * saved board, Awake writes default settings and one of ten fixed starting boards. It then splits
 * the saved config, board and counters into static arrays that other scripts read, and derives a
 * screen-shape flag. After that, Start triggers the network load and then switches to the GamePlay
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoad : MonoBehaviour
{
    public static string _BEST = "_BEST", _SCORE = "_SCORE", _COIN = "_COIN", _SOUND = "_SOUND", _ADS = "_ADS", _CONFIG = "_CONFIG", _SQR = "_SQR", _BOMB = "_BOMB", _LUCKY_STAR = "_LUCKY_STAR", _COUNTDOWN = "_COUNTDOWN", _RATE = "_RATE", _POINT = "_POINT", _PAYCOIN1 = "_PAYCOIN1", _FINISH_QUEST = "_FINISH_QUEST", dtBosMter = "dtBosMter";

    // 6 bottles, minId, maxId, actNewS, monster colour, blood, ptr
    public static string[] _CONFIGARR;

    // 100 cells "id,exist,boss,time", x-major
    public static string[] _SQRARR;

    // magic bottles sold, monsters killed
    public static int[] _vlBosMt;

    /// <summary>
    /// Twelve '_'-separated fields in the _CONFIGARR order: six empty bottles, minId 1, maxId 2,
    /// and zero for the remaining four.
    /// </summary>
    public static string newConfig = "0_0_0_0_0_0_1_2_0_0_0_0";

    // three placed balls first, then two coming balls
    public static string[] arNewSqr =
    {
        board(41, 19, 50, 83, 6),
        board(9, 68, 12, 46, 74),
        board(7, 64, 27, 4, 11),
        board(55, 53, 8, 30, 11),
        board(70, 54, 7, 72, 15),
        board(28, 80, 74, 7, 73),
        board(74, 50, 6, 28, 5),
        board(71, 17, 37, 53, 18),
        board(69, 15, 73, 39, 71),
        board(87, 23, 13, 74, 73)
    };

    // id,target,reward
    public static string[] _questSco = { "1,500,100", "2,2000,200", "3,5000,500", "4,10000,1000" };
    public static string[] _questBos = { "5,1,100", "6,5,300", "7,10,500" };
    public static string[] _questMter = { "8,1,100", "9,5,300", "10,10,500" };

    public static Color32[] _cl =
    {
        new Color32(231, 76, 60, 255), new Color32(241, 196, 15, 255), new Color32(46, 204, 113, 255),
        new Color32(52, 152, 219, 255), new Color32(155, 89, 182, 255), new Color32(230, 126, 34, 255),
        new Color32(255, 215, 0, 255), new Color32(127, 140, 141, 255), new Color32(44, 62, 80, 255)
    };

    public static float space = 0.6f, CM;
    public static bool adsLoad;
    public static int countDownAds;

    /// <summary>
    /// Builds a saved board of 100 cells, all "0,0,0,0" except the listed ones. For example,
    /// board(41, 19, 50, 83, 6) marks 41, 19 and 50 as placed id-1 balls ("1,1,0,0") and 83 and 6
    /// as coming ones ("1,0,0,0"). Index 41 is column 4, row 1. A repeated index keeps its later
    /// value, and an index outside 0..99 throws.
    /// </summary>
    static string board(params int[] at)
    {
        string[] arr = new string[100];
        for (int i = 0; i < 100; i++)
        {
            arr[i] = "0,0,0,0";
        }
        for (int i = 0; i < at.Length; i++)
        {
            arr[at[i]] = i < 3 ? "1,1,0,0" : "1,0,0,0";
        }
        return string.Join("_", arr);
    }

    void Awake()
    {
        // A missing key reads as an empty string, so defaults are written only when no board has
        // ever been saved.
        if (PlayerPrefs.GetString(_SQR) == string.Empty)
        {
            PlayerPrefs.SetInt(_SOUND, 3);
            PlayerPrefs.SetInt(_ADS, 1);
            PlayerPrefs.SetInt(_PAYCOIN1, 1);
            PlayerPrefs.SetString(_CONFIG, newConfig);
            // Range(0, 10) picks an index from 0 to 9, so any of the ten layouts can be chosen.
            PlayerPrefs.SetString(_SQR, arNewSqr[Random.Range(0, 10)]);
            PlayerPrefs.SetString(dtBosMter, "0,0");
        }

        _CONFIGARR = PlayerPrefs.GetString(_CONFIG).Split('_');
        _SQRARR = PlayerPrefs.GetString(_SQR).Split('_');
        string[] arBm = PlayerPrefs.GetString(dtBosMter).Split(',');
        // The saved counter text must be two comma-separated integers, or int.Parse throws here.
        _vlBosMt = new int[] { int.Parse(arBm[0]), int.Parse(arBm[1]) };

        // CM is 0 only for screens taller than 16:9, such as 2340 by 1080 (ratio 2.17). A 1920 by
        // 1080 screen divides to exactly the same float as 16/9, so it is not greater and CM is 1.
        CM = (float)Screen.height / Screen.width > 16f / 9f ? 0 : 1;
    }

    void Start()
    {
        // The network load is started before the scene switch.
        NetworkCtr.Instance.load();
        SceneManager.LoadScene("GamePlay");
    }
}
