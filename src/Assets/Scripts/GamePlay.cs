/*
 * Runs a lines-style puzzle on a 10×10 grid of cell objects. The player's selected piece travels
 * along a route found by checkSqr, searchP2 and Optimal; moveSqrUi animates the move, and checkEat
 * then looks for runs of five or more matching pieces in the row, column and both diagonals
 * through the landing cell, which moveEat merges into the next-higher id. When a move makes no
 * run, actiSqrNew reveals the pending pieces one at a time, creNewSqr places a new batch and
 * checkOver decides whether the game is over. The counters Rock, Bom and Monster, the turn phase
 * CrNew and the current piece id _id are shared by all these steps, and tween callbacks and
 * coroutines chain each stage into the next. saveGame writes board, spawn state and slider
 * progress to PlayerPrefs, and creatArSqr(true) restores them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using DG.Tweening;
using System.Collections;
using Firebase.Analytics;

/// <summary>
/// Most methods pass state through the private fields below rather than through parameters. For
/// example, checkEat relies on _id, x1 and y1 having been set by the step that ran before it, so
/// reordering calls changes which piece is checked.
/// </summary>
public class GamePlay : MonoBehaviour
{

    /// <summary>
    /// Awake sets this only for the first instance; a later instance leaves it unchanged but still
    /// configures its own canvases.
    /// </summary>
    public static GamePlay instance;
    bool oneLoad;

    public int typeGift;
    public static int showads;

    [SerializeField]
    private GameObject prSqr, UI, UI2, btVD;

    public GameObject obBtUpdate;
    string titleUpdate;

    public bool actBtVD;

    [SerializeField]
    private Text coiTx, scoTx, besTx, delMonTx, bomTx, delMTerTx, finQuestTx;

    [SerializeField]
    private Sprite[] arTronNho = new Sprite[2];

    [SerializeField]
    private Sprite[] arImBos = new Sprite[6];

    public Sprite[] arImgCol;

    /// <summary>
    /// Dash-separated list of "x,y" cell coordinates. noBomb splits it on '-' and then on ',' and
    /// indexes arSqr with each pair, so every number must be between 0 and 9.
    /// </summary>
    private string nmeBomTo = "4,4-5,4-5,5-4,5-3,5-3,4-3,3-4,3-5,3-6,3-6,4-6,5-6,6-5,6-4,6-3,6-2,6-2,5-2,4-2,3-2,2-3,2-4,2-5,2-6,2-7,2-7,3-7,4-7,5-7,6-7,7-6,7-5,7-4,7-3,7-2,7-1,6-1,5-1,4-1,3-3,1-4,1-5,1-6,1-8,3-8,4-8,5-8,6-6,8-5,8-4,8-3,8";

    /// <summary>
    /// The board, indexed [x, y], with x running 0 to 9 from left to right and y running 0 to 9
    /// from top to bottom, as laid out by creatArSqr. Each entry's sqrCtr holds the cell state in
    /// its id, Exist, Boss, tiMe, idA and order fields.
    /// </summary>
    GameObject[,] arSqr = new GameObject[10, 10];

    GameObject boxSqr, boxEff;

    [SerializeField]
    private GameObject[] arSliderBoss = new GameObject[6];

    /// <summary>
    /// Progress of the six boss sliders, one per colour 1–6. creImBoss adds one per eaten boss
    /// piece up to 10, setSlider shows the claim button at 10, and getMoney resets the value to 0.
    /// </summary>
    int[] valueSlide = new int[6];

    [SerializeField]
    private int minId = 1, maxId = 2;

    public int Score, Best;
    /// <summary>
    /// Points already awarded but not yet counted into Score by setScoTx. saveGame adds this to
    /// Score, so points still counting up are not lost when saving.
    /// </summary>
    int more;

    public GameObject obMter;

    [SerializeField]
    private GameObject[] arNewSqr;

    [SerializeField]
    private GameObject[] arEat;

    /// <summary>
    /// Monster is the number of monster pieces on the board, 0 or 1. ldCreM counts the first merges
    /// of moves (lowered in moveEat) before crYD may spawn a monster; crYD sets it to -1 once a
    /// monster spawns, so it stops counting until resetGame rerolls it.
    /// </summary>
    public int Monster, ldCreM;

    /// <summary>
    /// Bom is 1 while a countdown piece is on the board. Rock counts rock pieces. drbom counts crYD
    /// calls until the next countdown, and atBoss counts placed pieces until the next boss. CrNew
    /// is the turn phase: 0 while a pending piece is revealed, 1 after the player's piece lands, 2
    /// once a merge has happened. atShoot counts monster turns until it fires, and Creat1 counts
    /// pending pieces.
    /// </summary>
    [SerializeField]
    private int Bom, Rock, drbom, atBoss, CrNew, atShoot, Creat1;

    /// <summary>
    /// Extra pending pieces earned when the player moves onto a cell that already holds a pending
    /// piece (see Optimal). actiSqrNew adds it to the base of 2 for the next batch and then sets it
    /// back to 0.
    /// </summary>
    public int actNewS;

    /// <summary>
    /// creNewSqr sets this to true only when more than five cells were empty before it placed the
    /// batch. CheckMoveMter only refreshes the monster cell while it is set, and actiSqrNew clears
    /// it when a monster piece is revealed.
    /// </summary>
    bool onMove = true;

    /// <summary>
    /// _id is the id of the piece currently being moved, revealed or merged; crePoinM, moveSqrUi,
    /// checkEat, moveEat and creMutEat all read it. _nCb counts merges in the current chain,
    /// starting at 1.
    /// </summary>
    int _id, _nCb = 1;

    bool _boss;

    /// <summary>
    /// Holds the countdown value of a countdown piece while it travels, because finish empties the
    /// origin cell before the piece lands.
    /// </summary>
    int _tiMe;

    /// <summary>
    /// fisYD records that crYD has already produced a countdown or monster since the last completed
    /// move, so at most one special appears between moves. lok is set once the 100 cells exist, so
    /// later creatArSqr calls reuse them instead of instantiating more.
    /// </summary>
    bool fisYD, lok;




    //dam hieu ung
    public bool onPlay;

    [SerializeField]
    private GameObject prUiDan, prPoinMv, prImBoss, prEffDelRock, prText, prCoin, prCoi2, prMutE, prNhapO, effBomRock, sqrMove, effBomStar, effNhNhBom,effBomTo, spinCombo;

    /// <summary>
    /// Effect pools. Each pool has a ring index (nShoot, nEfRock, nBoss, nPoin, nTx, nCoi, nCo2)
    /// that wraps to 0 at the array length, so once all slots are used the oldest one is taken
    /// over, even if its tween is still running.
    /// </summary>
    GameObject[] arDan = new GameObject[50], arEfDelRock = new GameObject[50], arEffEatBoss = new GameObject[18], arPoinMv = new GameObject[80], arText = new GameObject[3], arImCoin = new GameObject[25], arEffCoi2 = new GameObject[5];

    /// <summary>
    /// Up to eight pieces can fly into a merge centre: the two ends of a run in each of the four
    /// directions checkEat scans.
    /// </summary>
    [SerializeField]
    private GameObject[] arMutM = new GameObject[8];

    GameObject[] arEffNhO = new GameObject[3];

    [SerializeField]
    private Sprite[] arImCombo;

    [SerializeField]
    private int nPoin, nBoss, nEfRock, nTx, nCoi, nShoot, nCo2, nMut, nNhO;
    /// <summary>
    /// notId is the last colour whose slider sound creImBoss played; moveEat resets it to 0 each
    /// merge. nUse counts effShoot projectiles still in flight, and the callback that brings it to
    /// 0 or below moves the turn on.
    /// </summary>
    int notId, nUse;
    /// <summary>
    /// Flips on every coin in showCoin, so consecutive coins on the wavy path bend to opposite
    /// sides.
    /// </summary>
    bool dmvCoi;
    /// <summary>
    /// ob1 is the piece the player selected. checkSqr requires it to be set and reads ob2 as the
    /// destination; finish clears ob1 when the move ends or fails.
    /// </summary>
    public GameObject ob1;
    GameObject ob2;
    /// <summary>
    /// Frontier of neighbours the path search passed over. searchP2 falls back to the entry at idx
    /// - 1 when no neighbour brings it closer to the target.
    /// </summary>
    List<GameObject> list1 = new List<GameObject>();
    /// <summary>
    /// Route recorded during the backward search, from the destination toward ob1. Each cell's
    /// order field is set to its index here, and Optimal uses these indices to find shortcuts.
    /// </summary>
    List<GameObject> list2 = new List<GameObject>();
    [SerializeField]
    private GameObject[] arObj3;
    /// <summary>
    /// x1, y1 first hold the step the path search chooses and later the cell where a merge is
    /// centred. minIdA, idA1 and idA2 are the idA values searchP2 accepts, gives to queued cells
    /// and gives to visited cells. idx is the frontier position, de is the route's last index
    /// (which WPCallback counts down), and Dx, Dy is the search target.
    /// </summary>
    int x1, y1, minIdA, idA1, idA2, idx, de, Dx, Dy;
    /// <summary>
    /// Distance from the current search cell to the target. searchP2 lowers it each time it finds a
    /// nearer neighbour.
    /// </summary>
    float dtcAB;


    /// <summary>
    /// Holds the address of the settings sheet that check_update downloads.
    /// </summary>
    string[] linkSetting = new string[1];

    /// <summary>
    /// Blocks the popup buttons wired in setButton. Each handler runs only while act is false and
    /// then sets it to true. The locals named act in checkEat and actiSqrNew hide this field.
    /// </summary>
    public static bool act = true;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Both canvases take the same width/height match value from GameLoad.CM, so they scale
        // together.
        UI.GetComponent<CanvasScaler>().matchWidthOrHeight = GameLoad.CM;
        UI2.GetComponent<CanvasScaler>().matchWidthOrHeight = GameLoad.CM;
  

    }
    void Start()
    {
        // A sound setting of 1 or 3 starts the music.
        if (PlayerPrefs.GetInt(GameLoad._SOUND) == 3 || PlayerPrefs.GetInt(GameLoad._SOUND) == 1)
        {
            AudioCtr.instance.audioSource.Play();
        }
        linkSetting[0] = "https://sheets.example/settings/export?format=csv&gid=1590120413";
        
        // The update check starts only when FScript.checkConnect() returns true, and
        // callUpdateAndNew waits one second before downloading.
        if (FScript.checkConnect())
        {
            StartCoroutine(callUpdateAndNew());
        }

        // Children 2 and 3 of UI are the board container and the effects anchor. creatArSqr lays
        // cells out around boxSqr, so these lookups must come before taoGame.
        boxSqr = UI.transform.GetChild(2).gameObject;
        boxEff = UI.transform.GetChild(3).gameObject;

        obBtUpdate.GetComponent<Animator>().StartPlayback();
        btVD.GetComponent<Animator>().StartPlayback();
        setButton();
        // resetGame(false) only rerolls the spawn counters. The saved board is rebuilt afterwards
        // by taoGame through creatArSqr(true).
        resetGame(false);
        Invoke("taoGame", 0.05f);
    }

    void Update()
    {
        // Any mouse release hides the first-play hint while the best score is below 5.
        if (Input.GetMouseButtonUp(0))
        {
            if (Best < 5)
            {
                UI2.transform.GetChild(4).gameObject.SetActive(false);
            }
        }
    }

    void taoGame()
    {
        #region Intro_ first play
        // A player with a best score above 0 sees the Introduce panel; a first-time player gets
        // the hint overlay instead.
        if (PlayerPrefs.GetInt(GameLoad._BEST) > 0)
        {
            PopupCtr.instance.SetPanel("Introduce", true);
        }
        else
        {
            UI2.transform.GetChild(4).gameObject.SetActive(true);
        }
        #endregion

        // setTx(6) loads score, best, coins, booster counts and slider values from PlayerPrefs,
        // and checkQuest reads the best score. Both must run before creatArSqr(true) rebuilds the
        // board from the saved config and cells.
        setTx(6);
        checkQuest();
        creatArSqr(true);
        // Starts the 120 s timer for the video gift button.
        StartCoroutine(giftTime());

    }

    public void setSlider(bool sw)
    {
        // With sw false, the six values are first read from config entries 0–5; with sw true, the
        // in-memory values are only redrawn. Fill is value / 10, so 7 gives 0.7. At 10 or more,
        // the claim button and two child markers switch on.
        for (int i = 0; i < 6; i++)
        {
            if (!sw)
            {
                valueSlide[i] = int.Parse(GameLoad._CONFIGARR[i]);
            }

            arSliderBoss[i].GetComponent<Image>().fillAmount = valueSlide[i] / 10f;
            if (valueSlide[i] >= 10)
            {
                arSliderBoss[i].transform.GetChild(4).GetComponent<Button>().enabled = true;
                arSliderBoss[i].transform.GetChild(1).gameObject.SetActive(true);
                arSliderBoss[i].transform.GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                arSliderBoss[i].transform.GetChild(4).GetComponent<Button>().enabled = false;
                arSliderBoss[i].transform.GetChild(1).gameObject.SetActive(false);
                arSliderBoss[i].transform.GetChild(3).gameObject.SetActive(false);
            }
        }
    }

    void getMoney(int muc)
    {
        // Claims slider muc; values outside 1–6 do nothing. Progress resets at once, and five
        // coins fly out, each worth 20 * muc / 5 in integer maths, so muc 3 gives 12 per coin and
        // 60 in total. The boss counter _vlBosMt[0] rises by one, capped at 1000, and is saved
        // immediately.
        if (muc > 0 && muc < 7)
        {
            FScript._play(AudioCtr.instance.xongNhiemVu);
            valueSlide[muc - 1] = 0;
            arSliderBoss[muc - 1].transform.GetChild(4).GetComponent<Button>().enabled = false;
            arSliderBoss[muc - 1].transform.GetChild(3).gameObject.SetActive(false);

            showCoin(arSliderBoss[muc - 1].transform.position, 20 * muc / 5, true);

            if (GameLoad._vlBosMt[0] < 1000)
            {
                GameLoad._vlBosMt[0]++;
                PlayerPrefs.SetString(GameLoad.dtBosMter, FScript.arrJoin<int>(GameLoad._vlBosMt, ","));
            }

            // The fill tweens to 0 over one second. setSlider(true) then redraws from valueSlide,
            // which is already 0.
            arSliderBoss[muc - 1].GetComponent<Image>().DOFillAmount(0, 1).OnComplete(() => setSlider(true));
        }
    }

    public void resetGame(bool creG)
    {
        // Integer Random.Range excludes its upper bound: ldCreM becomes 3–5, and atBoss and drbom
        // become 10–19. _nCb and CrNew start a fresh turn.
        ldCreM = UnityEngine.Random.Range(3, 6);
        atBoss = UnityEngine.Random.Range(10, 20);
        drbom = UnityEngine.Random.Range(10, 20);
        _nCb = 1;
        CrNew = 0;

        // With creG true, the whole session is wiped: progress, counters, the monster, the saved
        // score and config, and the saved board, which is replaced by one of the first ten entries
        // of GameLoad.arNewSqr. The board is then rebuilt with creatArSqr(false).
        if (creG)
        {
            minId = 1;
            maxId = 2;
            Rock = 0;
            Bom = 0;
            Monster = 0;
            ob1 = null;

            valueSlide[0] = 0;
            valueSlide[1] = 0;
            valueSlide[2] = 0;
            valueSlide[3] = 0;
            valueSlide[4] = 0;
            valueSlide[5] = 0;

            PlayerPrefs.SetInt(GameLoad._SCORE, 0);
            PlayerPrefs.SetString(GameLoad._CONFIG, GameLoad.newConfig);
            PlayerPrefs.SetString(GameLoad._SQR, GameLoad.arNewSqr[UnityEngine.Random.Range(0, 10)]);
            setSlider(true);
            obMter.GetComponent<monsterCtr>().cfMonster(null, 0);

            actNewS = 0;
            Score = 0;

            effNhNhBom.SetActive(false);

            // If noBomb left the bomb button locked, its overlay is hidden and the button is
            // enabled again.
            if (UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(1).gameObject.activeInHierarchy)
            {
                UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(false);
                UI.transform.GetChild(4).transform.GetChild(1).GetComponent<Button>().enabled = true;
            }

            creatArSqr(false);
        }

    }

    /// <summary>
    /// Builds or refreshes the board. With reuse true, minId, maxId, actNewS and the monster come
    /// from GameLoad._CONFIGARR, and each cell comes from its saved string. With reuse false, every
    /// cell is emptied, three random pieces are placed and two pending pieces are queued. creNewSqr
    /// runs in both cases; with reuse true it only checks the board.
    /// </summary>
    void creatArSqr(bool reuse)
    {
        if (reuse)
        {
            minId = int.Parse(GameLoad._CONFIGARR[6]);
            maxId = int.Parse(GameLoad._CONFIGARR[7]);
            actNewS = int.Parse(GameLoad._CONFIGARR[8]);

            // Room for up to four restored pending pieces. Creat1 counts how many are found.
            arNewSqr = new GameObject[4];

            Creat1 = 0;
        }

        int count = 0;

        for (int j = 0; j < 10; j++)
        {
            for (int k = 0; k < 10; k++)
            {
                if (!lok)
                {
                    // Cells sit GameLoad.space apart, centred on boxSqr. With space 1, j = 0 is
                    // 4.5 units left of centre and j = 9 is 4.5 right, while k = 0 is the top row.
                    // z is forced to 0 after parenting.
                    arSqr[j, k] = Instantiate(prSqr, new Vector2(boxSqr.transform.position.x - 9 * GameLoad.space / 2 + j * GameLoad.space, boxSqr.transform.position.y + 9 * GameLoad.space / 2 - k * GameLoad.space), Quaternion.identity);
                    arSqr[j, k].transform.SetParent(boxSqr.transform);
                    arSqr[j, k].transform.localScale = Vector3.one;
                    arSqr[j, k].transform.position = new Vector3(arSqr[j, k].transform.position.x, arSqr[j, k].transform.position.y, 0);
                    arSqr[j, k].GetComponent<sqrCtr>().X = j;
                    arSqr[j, k].GetComponent<sqrCtr>().Y = k;
                }

                arSqr[j, k].GetComponent<sqrCtr>().id = 0;

                if (reuse)
                {
                    // Each saved entry is "id,exist,boss,tiMe" in the same j-major order saveGame
                    // writes, with count = j * 10 + k. Both loops must keep this order.
                    string[] arIdk = GameLoad._SQRARR[count].Split(char.Parse(","));

                    int id = int.Parse(arIdk[0]);
                    bool exist = int.Parse(arIdk[1]) > 0 ? true : false;
                    bool boss = int.Parse(arIdk[2]) > 0 ? true : false;

                    // A cell with an id that does not yet exist is a pending piece. It goes back
                    // into arNewSqr so actiSqrNew can reveal it later.
                    if (!exist && id > 0)
                    {
                        arNewSqr[Creat1] = arSqr[j, k];
                        Creat1++;
                    }

                    if (id == (int)SqrId.rock)
                    {
                        Rock++;
                    }

                    if (id == (int)SqrId.countdown)
                    {
                        // Only the first countdown and the first monster found are kept; any later
                        // one loads as an empty cell with id 0, which keeps Bom and Monster at 0
                        // or 1.
                        if (Bom == 0)
                        {
                            Bom++;
                            arSqr[j, k].GetComponent<sqrCtr>().tiMe = int.Parse(arIdk[3]);
                            if (exist)
                            {
                                // A saved time above 1 shows the calm warning animation; 1 or less
                                // shows the urgent one.
                                if (arSqr[j, k].GetComponent<sqrCtr>().tiMe > 1)
                                {
                                    showEffNhNh(arSqr[j, k].transform.position, false);
                                }
                                else
                                {
                                    showEffNhNh(arSqr[j, k].transform.position, true);
                                }

                            }
                        }
                        else
                        {
                            id = 0;
                        }
                    }

                    if (id == (int)SqrId.monster)
                    {
                        if (Monster == 0)
                        {
                            Monster++;
                            obMter.SetActive(true);
                            // The monster's colour index, health and _ptr come from config entries
                            // 9–11, as saveGame wrote them.
                            obMter.GetComponent<monsterCtr>()._ncl = int.Parse(GameLoad._CONFIGARR[9]);
                            obMter.GetComponent<monsterCtr>()._blood = int.Parse(GameLoad._CONFIGARR[10]);
                            obMter.GetComponent<monsterCtr>()._ptr = float.Parse(GameLoad._CONFIGARR[11]);
                            obMter.GetComponent<monsterCtr>()._runAnim2("monster2_binhthuong");

                            if (exist)
                            {
                                // A monster already on the board gets a fresh shot delay of 3–5
                                // turns.
                                atShoot = UnityEngine.Random.Range(3, 6);
                            }
                        }
                        else
                        {
                            id = 0;
                        }
                    }
                    arSqr[j, k].GetComponent<sqrCtr>().Exist = exist;
                    arSqr[j, k].GetComponent<sqrCtr>().getId(id, boss, true);
                }
                else
                {
                    // getId(-1, ...) blanks every cell before a new game.
                    arSqr[j, k].GetComponent<sqrCtr>().getId(-1, false, false);
                }

                count++;
            }
        }

        if (!reuse)
        {
            // findSqr lists the empty cells of the now-empty board, so its first three entries
            // become the starting pieces.
            GameObject[] arObj2 = findSqr();
            for (int i = 0; i < 3; i++)
            {
                int k = crYD();
                arObj2[i].GetComponent<sqrCtr>().Exist = true;
                arObj2[i].GetComponent<sqrCtr>().getId(k, false, true);
            }
            // The creNewSqr call below queues two pending pieces.
            Creat1 = 2;
        }
        else
        {
            
            // Passes the four-slot array through removeArrNull, keeping only the restored pending
            // pieces.
            arNewSqr = arNewSqr.removeArrNull();
            lok = true;
        }


        lok = true;
        // With reuse true, creNewSqr places nothing and only runs setActKillMter and the game-over
        // check.
        creNewSqr(reuse);
        scoTx.text = "" + Score;
    }

    /// <summary>
    /// Gathers every cell whose id is 0 or less, meaning it holds neither a piece nor a pending
    /// piece, and passes the list to ShuffleArray when it has two or more entries. It returns null
    /// on a full board, and creNewSqr treats that as game over.
    /// </summary>
    GameObject[] findSqr()
    {
        GameObject[] _arObj = new GameObject[100];
        GameObject[] _arObj2 = null;
        int _count = 0;

        for (int j = 0; j < 10; j++)
        {
            for (int k = 0; k < 10; k++)
            {
                if (arSqr[j, k].GetComponent<sqrCtr>().id <= 0)
                {
                    _arObj[_count] = arSqr[j, k];
                    _count++;
                }
            }
        }

        if (_count > 0)
        {
            _arObj2 = new GameObject[_count];
            for (int i = 0; i < _count; i++)
            {
                _arObj2[i] = _arObj[i];
            }

            if (_count > 1)
            {
                _arObj2.ShuffleArray();
            }

        }

        return _arObj2;
    }

    int crYD()
    {
        // Picks a colour in [minId, maxId). With minId 1 and maxId 4, the result is 1, 2 or 3.
        int dk = UnityEngine.Random.Range(minId, maxId);

        // A countdown replaces the colour only when drbom has run out, no countdown is on the
        // board, there are fewer than 42 rocks, and no special has appeared since the last move.
        if (drbom <= 0 && Bom < 1 && Rock < 42 && !fisYD)
        {
            dk = (int)SqrId.countdown;
            Bom = 1;
            fisYD = true;

            // The next countdown delay shrinks as the score grows: tay is 20, then 17 above 1000,
            // 14 from 5000 and 11 from 10000. For Score 6000, tay is 14 and drbom becomes 5–13.
            int tay = 20;
            if (Score > 1000 && Score < 5000)
            {
                tay = 17;
            }

            if (Score >= 5000 && Score < 10000)
            {
                tay = 14;
            }

            if (Score >= 10000)
            {
                tay = 11;
            }

            drbom = UnityEngine.Random.Range(5, tay);
        }
        else
        {
            // drbom and the monster check only advance once maxId is above 5, so early spawns are
            // colours only.
            if (maxId > 5)
            {
                if (Bom < 1)
                {
                    drbom--;
                }


                // A monster needs ldCreM at exactly 0, maxId above 6 and no monster on the board.
                // atShoot 1 is counted down on the monster's first turn, so it fires on its
                // second.
                if (ldCreM == 0 && maxId > 6 && Monster < 1 && !fisYD)
                {
                    dk = (int)SqrId.monster;
                    Monster++;
                    ldCreM = -1;
                    atShoot = 1;
                    fisYD = true;
                }
            }

        }

        return dk;
    }

    void creNewSqr(bool cr)
    {
        // finish ends up true when there is no room for all pending pieces or no legal move
        // remains; it leads to the bomb hint or to game over.
        bool finish = false;
        if (!cr)
        {
            GameObject[] _arObj = findSqr();

            if (_arObj != null)
            {
                // arNewSqr is resized to the batch size. When Creat1 is 0, the old array is kept.
                if (Creat1 > 0)
                {
                    arNewSqr = new GameObject[Creat1];
                }

                for (int i = 0; i < Creat1; i++)
                {
                    // crYD runs for every slot before the code checks whether an empty cell is
                    // left for it.
                    int dk = crYD();
                    if (_arObj.Length > i)
                    {
                        bool bossm = false;
                        // Ids below 7 are plain colours. One becomes a boss piece once atBoss has
                        // reached 0 and maxId is above 4, and atBoss is then reset to 5–9.
                        if (dk < 7)
                        {
                            if (atBoss <= 0 && maxId > 4)
                            {
                                bossm = true;

                                atBoss = UnityEngine.Random.Range(5, 10);
                            }
                        }
                        else
                        {
                            if (dk == (int)SqrId.countdown)
                            {
                                // A new countdown starts at 7–10 turns.
                                _arObj[i].GetComponent<sqrCtr>().tiMe = UnityEngine.Random.Range(7, 11);
                            }

                            if (dk == (int)SqrId.monster)
                            {
                                // Monster strength follows the score: health 10 and _ptr 0.1 up to
                                // Score 5000, 20 and 0.05 up to 20000, and 40 and 0.025 above
                                // that. The colour index _ncl is a random 0–5.
                                int _blood = 10;
                                float _ptr = 0.1f;

                                if (Score > 5000 && Score <= 20000)
                                {
                                    _blood = 20;
                                    _ptr = 0.05f;
                                }

                                if (Score > 20000)
                                {
                                    _blood = 40;
                                    _ptr = 0.025f;
                                }

                                obMter.SetActive(true);
                                obMter.GetComponent<monsterCtr>()._ncl = UnityEngine.Random.Range(0, 6);
                                obMter.GetComponent<monsterCtr>()._blood = _blood;
                                obMter.GetComponent<monsterCtr>()._ptr = _ptr;
                                obMter.GetComponent<monsterCtr>()._runAnim2("monster2_binhthuong");

                            }
                        }

                        // Pending pieces stay non-existing until actiSqrNew reveals them, so
                        // checkOver treats their cells as free and checkEat does not count them.
                        _arObj[i].GetComponent<sqrCtr>().Exist = false;
                        _arObj[i].GetComponent<sqrCtr>().getId(dk, bossm, true);
                        arNewSqr[i] = _arObj[i];

                        // atBoss counts down per placed piece, not per turn.
                        if (atBoss > 0)
                        {
                            atBoss--;
                        }
                    }
                    else
                    {
                        // The empty cells ran out: Creat1 is cut to the number placed, and setting
                        // i to 100 ends the loop.
                        finish = true;
                        Creat1 = i;
                        i = 100;
                    }
                }

                // Saving right after the batch is placed means a restart restores the pending
                // pieces.
                saveGame();

                // _arObj was taken before placing, so onMove compares the empty-cell count from
                // before the batch: 8 empty cells sets it, 5 clears it.
                if (_arObj.Length > 5)
                {
                    onMove = true;
                }
                else
                {
                    onMove = false;
                }

            }
            else
            {
                finish = true;
            }
        }

        setActKillMter();

        if (!finish)
        {
            // When a legal move remains, the bomb hint is hidden and PopupCtr.checkOnPlay is
            // called.
            if (!checkOver())
            {
                UI.transform.GetChild(4).transform.GetChild(5).gameObject.SetActive(false);
                PopupCtr.instance.checkOnPlay();
            }
            else
            {
                finish = true;
            }
        }

        if (finish)
        {
            onMove = false;
            // With a bomb in stock, the player only sees the bomb hint; the saved session is kept.
            if (PlayerPrefs.GetInt(GameLoad._BOMB) > 0)
            {
                UI.transform.GetChild(4).transform.GetChild(5).gameObject.SetActive(true);
                PopupCtr.instance.checkOnPlay();
            }
            else
            {
                // Game over. _COUNTDOWN cycles through 0–4 across game overs. When a rewarded
                // video is loaded, values 0 and 3 open the Continue panel, but 3 asks for a rating
                // instead if none has been given; every other case opens the help confirm.
                FirebaseAnalytics.LogEvent("gameOver", "percent", 1);

                if (FScript.load && FScript.checkConnect())
                {
                    if (FScript.instance.rewardBasedVideo.IsLoaded())
                    {
                        if (PlayerPrefs.GetInt(GameLoad._COUNTDOWN) == 0 || PlayerPrefs.GetInt(GameLoad._COUNTDOWN) == 3)
                        {
                            if (PlayerPrefs.GetInt(GameLoad._COUNTDOWN) == 3 && PlayerPrefs.GetInt(GameLoad._RATE) == 0)
                            {
                                PopupCtr.instance.callConfirm("rating");
                            }
                            else
                            {
                                PopupCtr.instance.SetPanel("Continue", true);
                            }
                        }
                        else
                        {
                            PopupCtr.instance.callConfirm("help");
                        }
                    }
                    else
                    {
                        PopupCtr.instance.callConfirm("help");
                    }
                }
                else
                {
                    PopupCtr.instance.callConfirm("help");
                }

                // Advances the cycle, so 4 becomes 5 and is wrapped back to 0.
                PlayerPrefs.SetInt(GameLoad._COUNTDOWN, PlayerPrefs.GetInt(GameLoad._COUNTDOWN) + 1);
                if (PlayerPrefs.GetInt(GameLoad._COUNTDOWN) > 4)
                {
                    PlayerPrefs.SetInt(GameLoad._COUNTDOWN, 0);
                }

                // The saved score, config and board are replaced with a fresh start, so reopening
                // begins a new game. The board in memory is left as it is.
                PlayerPrefs.SetInt(GameLoad._SCORE, 0);
                PlayerPrefs.SetString(GameLoad._CONFIG, GameLoad.newConfig);
                PlayerPrefs.SetString(GameLoad._SQR, GameLoad.arNewSqr[UnityEngine.Random.Range(0, 10)]);
            }
        }

    }

    bool checkOver()
    {
        // Returns false as soon as one existing, movable piece (below the monster id and not a
        // rock) has a non-existing neighbour up, down, left or right; otherwise it returns true.
        bool finish = true;

        for (int j = 0; j < 10; j++)
        {
            for (int k = 0; k < 10; k++)
            {
                int _id = arSqr[j, k].GetComponent<sqrCtr>().id;

                if (arSqr[j, k].GetComponent<sqrCtr>().Exist && _id < (int)SqrId.monster && _id != (int)SqrId.rock) //8 cục đá
                {
                    bool chua_ket_thuc = false;

                    if (j + 1 < 10 && !arSqr[j + 1, k].GetComponent<sqrCtr>().Exist)
                    {
                        finish = false;
                        chua_ket_thuc = true;

                        // Setting j and k to 100 ends both loops after the first free neighbour is
                        // found.
                        j = 100;
                        k = 100;
                    }

                    if (!chua_ket_thuc && j - 1 >= 0 && !arSqr[j - 1, k].GetComponent<sqrCtr>().Exist)
                    {
                        finish = false;
                        chua_ket_thuc = true;

                        j = 100;
                        k = 100;
                    }

                    if (!chua_ket_thuc && k + 1 < 10 && !arSqr[j, k + 1].GetComponent<sqrCtr>().Exist)
                    {
                        finish = false;
                        chua_ket_thuc = true;

                        j = 100;
                        k = 100;
                    }

                    if (!chua_ket_thuc && k - 1 >= 0 && !arSqr[j, k - 1].GetComponent<sqrCtr>().Exist)
                    {
                        finish = false;
                        chua_ket_thuc = true;

                        j = 100;
                        k = 100;
                    }
                }
            }
        }

        return finish;
    }

    //State_ hoạt động chính
    public void checkSqr(GameObject target)
    {
        // Entry point of a move; ob1 must already be the selected piece. The forward search walks
        // from ob1 toward target, accepting cells with idA 0 or 1, giving queued cells idA 2 and
        // visited cells idA 3.
        list1.Clear();

        minIdA = 0;
        idA1 = 2;
        idA2 = 3;
        idx = 0;

        Dx = target.GetComponent<sqrCtr>().X;
        Dy = target.GetComponent<sqrCtr>().Y;
        ob2 = target;

        ob1.GetComponent<sqrCtr>().idA = idA2;

        searchP2(false, ob1);
    }

    /// <summary>
    /// Resumes the search from frontier entry uh. It marks that entry visited and, during the
    /// backward pass, appends it to the recorded route with its index as order.
    /// </summary>
    void searchP1(bool again, int uh)
    {
        if (again)
        {
            list1[uh].GetComponent<sqrCtr>().idA = idA2;
            list2.Add(list1[uh]);
            list2[list2.Count - 1].GetComponent<sqrCtr>().order = list2.Count - 1;
        }
        else
        {
            list1[uh].GetComponent<sqrCtr>().idA = idA2;
        }

        searchP2(again, list1[uh]);
    }

    void searchP2(bool again, GameObject ob)
    {
        // One greedy step. Among the four neighbours whose idA equals minIdA or minIdA + 1, it
        // takes the one strictly nearer to the target, measured in world units, than the current
        // cell. The other candidates go into list1, and the search recurses from the chosen cell.
        // With no nearer neighbour it backtracks through list1.
        dtcAB = Vector2.Distance(arSqr[Dx, Dy].transform.position, ob.transform.position);
        int x2 = ob.GetComponent<sqrCtr>().X;
        int y2 = ob.GetComponent<sqrCtr>().Y;

        int en = 0;
        bool idx2 = false;

        GameObject[] _arObj = new GameObject[4];
        float[] _dtc = new float[4];

        // Neighbours are tried right, down, left, up. dtcAB drops each time a nearer one is found,
        // so a later neighbour replaces an earlier choice only if it is nearer still; on a tie the
        // earlier one stays chosen.
        if (x2 + 1 < 10)
        {
            if (arSqr[x2 + 1, y2].GetComponent<sqrCtr>().idA == minIdA || arSqr[x2 + 1, y2].GetComponent<sqrCtr>().idA == minIdA + 1)
            {
                _dtc[en] = Vector2.Distance(arSqr[Dx, Dy].transform.position, arSqr[x2 + 1, y2].transform.position);
                _arObj[en] = arSqr[x2 + 1, y2];

                if (_dtc[en] < dtcAB)
                {
                    dtcAB = _dtc[en];
                    x1 = arSqr[x2 + 1, y2].GetComponent<sqrCtr>().X;
                    y1 = arSqr[x2 + 1, y2].GetComponent<sqrCtr>().Y;
                    idx2 = true;
                }
                en++;
            }
        }

        if (y2 + 1 < 10)
        {
            if (arSqr[x2, y2 + 1].GetComponent<sqrCtr>().idA == minIdA || arSqr[x2, y2 + 1].GetComponent<sqrCtr>().idA == minIdA + 1)
            {
                _dtc[en] = Vector2.Distance(arSqr[Dx, Dy].transform.position, arSqr[x2, y2 + 1].transform.position);
                _arObj[en] = arSqr[x2, y2 + 1];

                if (_dtc[en] < dtcAB)
                {
                    dtcAB = _dtc[en];
                    x1 = arSqr[x2, y2 + 1].GetComponent<sqrCtr>().X;
                    y1 = arSqr[x2, y2 + 1].GetComponent<sqrCtr>().Y;
                    idx2 = true;
                }

                en++;
            }
        }

        if (x2 - 1 >= 0)
        {
            if (arSqr[x2 - 1, y2].GetComponent<sqrCtr>().idA == minIdA || arSqr[x2 - 1, y2].GetComponent<sqrCtr>().idA == minIdA + 1)
            {
                _dtc[en] = Vector2.Distance(arSqr[Dx, Dy].transform.position, arSqr[x2 - 1, y2].transform.position);
                _arObj[en] = arSqr[x2 - 1, y2];

                if (_dtc[en] < dtcAB)
                {
                    dtcAB = _dtc[en];
                    x1 = arSqr[x2 - 1, y2].GetComponent<sqrCtr>().X;
                    y1 = arSqr[x2 - 1, y2].GetComponent<sqrCtr>().Y;
                    idx2 = true;
                }

                en++;
            }
        }

        if (y2 - 1 >= 0)
        {
            if (arSqr[x2, y2 - 1].GetComponent<sqrCtr>().idA == minIdA || arSqr[x2, y2 - 1].GetComponent<sqrCtr>().idA == minIdA + 1)
            {
                _dtc[en] = Vector2.Distance(arSqr[Dx, Dy].transform.position, arSqr[x2, y2 - 1].transform.position);
                _arObj[en] = arSqr[x2, y2 - 1];

                if (_dtc[en] < dtcAB)
                {
                    dtcAB = _dtc[en];
                    x1 = arSqr[x2, y2 - 1].GetComponent<sqrCtr>().X;
                    y1 = arSqr[x2, y2 - 1].GetComponent<sqrCtr>().Y;
                    idx2 = true;
                }

                en++;
            }
        }

        if (en > 0)
        {
            // In the backward pass, when no neighbour is nearer but several are open, the nearest
            // open one is taken anyway rather than backtracking, so the recorded route keeps
            // moving.
            if (again && !idx2 && en > 1)
            {
                int uh = 0;
                float dd = _dtc[0];

                for (int i = 1; i < en; i++)
                {
                    if (_dtc[i] < dd)
                    {
                        dd = _dtc[i];
                        uh = i;
                    }
                }

                x1 = _arObj[uh].GetComponent<sqrCtr>().X;
                y1 = _arObj[uh].GetComponent<sqrCtr>().Y;
                idx2 = true;
            }

            // The chosen neighbour is marked visited and, in the backward pass, added to the
            // route; the rest join the frontier.
            if (idx2)
            {
                for (int i = 0; i < en; i++)
                {
                    if (_arObj[i].GetComponent<sqrCtr>().X != x1 || _arObj[i].GetComponent<sqrCtr>().Y != y1)
                    {
                        list1.Add(_arObj[i]);
                        _arObj[i].GetComponent<sqrCtr>().idA = idA1;
                    }
                    else
                    {
                        _arObj[i].GetComponent<sqrCtr>().idA = idA2;
                        if (again)
                        {
                            list2.Add(arSqr[x1, y1]);
                            list2[list2.Count - 1].GetComponent<sqrCtr>().order = list2.Count - 1;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < en; i++)
                {
                    list1.Add(_arObj[i]);
                    _arObj[i].GetComponent<sqrCtr>().idA = idA1;
                }
            }

            // idx points just past the newest frontier entry, and backtracking resumes from idx -
            // 1.
            idx = list1.Count;

        }

        if (idx2)
        {
            // Target reached. After the forward pass, the search reruns from ob2 back to ob1. It
            // accepts only idA 2 or 3, the cells the forward pass touched, and uses 1 and 4 as the
            // new queued and visited marks, with list2 starting at ob2. After the backward pass,
            // Optimal shortens the route.
            if (x1 == Dx && y1 == Dy)
            {
                if (!again)
                {
                    list1.Clear();
                    list2.Clear();
                    list2.Add(ob2);
                    Dx = ob1.GetComponent<sqrCtr>().X;
                    Dy = ob1.GetComponent<sqrCtr>().Y;

                    idA1 = 1;
                    idA2 = 4;
                    ob2.GetComponent<sqrCtr>().idA = idA2;
                    minIdA = 2;
                    searchP2(true, ob2);
                }
                else
                {
                    Optimal();
                }
            }
            else
            {
                searchP2(again, arSqr[x1, y1]);
            }

        }
        else
        {
            if (idx > 0)
            {
                idx -= 1;

                if (!again)
                {
                    searchP1(false, idx);
                }
                else
                {
                    searchP1(true, idx);
                }
            }
            else
            {
                // With the frontier exhausted in the forward pass there is no route, so
                // finish(false) drops the selection.
                if (!again)
                {
                    finish(false);
                }
                else
                {
                    print("loi roi");
                }
            }
        }
    }

    void Optimal()
    {
        // Walks list2 in order and keeps only the cells visited. Whenever a kept cell has a
        // neighbour whose order is at least two higher, the walk jumps to that neighbour and skips
        // the cells between. For orders 0–6 where cell 1 touches cell 5, the kept cells are 0, 1,
        // 5 and 6.
        GameObject[] arO = new GameObject[list2.Count];
        int ele = list2.Count, lii = 0;

        for (int i = 0; i < ele; i++)
        {
            arO[lii] = list2[i];
            lii++;

            // Cells outside the route keep order 0, so they never trigger a jump.
            int ord1 = list2[i].GetComponent<sqrCtr>().order;
            int x2 = list2[i].GetComponent<sqrCtr>().X, y2 = list2[i].GetComponent<sqrCtr>().Y;

            if (x2 + 1 < 10)
            {
                if (arSqr[x2 + 1, y2].GetComponent<sqrCtr>().order >= ord1 + 2)
                {
                    ord1 = arSqr[x2 + 1, y2].GetComponent<sqrCtr>().order;
                    i = ord1 - 1;
                }
            }

            if (y2 + 1 < 10)
            {
                if (arSqr[x2, y2 + 1].GetComponent<sqrCtr>().order >= ord1 + 2)
                {
                    ord1 = arSqr[x2, y2 + 1].GetComponent<sqrCtr>().order;
                    i = ord1 - 1;
                }
            }

            if (x2 - 1 >= 0)
            {
                if (arSqr[x2 - 1, y2].GetComponent<sqrCtr>().order >= ord1 + 2)
                {
                    ord1 = arSqr[x2 - 1, y2].GetComponent<sqrCtr>().order;
                    i = ord1 - 1;
                }
            }

            if (y2 - 1 >= 0)
            {
                if (arSqr[x2, y2 - 1].GetComponent<sqrCtr>().order >= ord1 + 2)
                {
                    ord1 = arSqr[x2, y2 - 1].GetComponent<sqrCtr>().order;
                    i = ord1 - 1;
                }
            }
        }

        // The unfilled tail of arO is passed through removeArrNull, and de is taken as the last
        // index, which is ob1's cell.
        arObj3 = arO.removeArrNull();
        de = arObj3.Length - 1;

        // _id and _boss are read from ob1 before finish empties it; crePoinM and moveSqrUi depend
        // on them.
        _id = ob1.GetComponent<sqrCtr>().id;
        _boss = ob1.GetComponent<sqrCtr>().Boss;

        // Moving onto a cell that holds a pending piece earns one extra pending piece in the next
        // batch, through actNewS.
        if (!arObj3[0].GetComponent<sqrCtr>().Exist)
        {
            if (arObj3[0].GetComponent<sqrCtr>().id > 0)
            {
                actNewS++;
            }
        }

        nPoin = 0;

        // Places one dot per route cell except the origin, each tinted with colour _id - 1.
        for (int i = 0; i < de; i++)
        {
            crePoinM(arObj3[i].transform.position);
        }

        // The countdown keeps its remaining time in _tiMe, and its warning effect is hidden while
        // it moves.
        if (_id == (int)SqrId.countdown)
        {
            _tiMe = ob1.GetComponent<sqrCtr>().tiMe;
            effNhNhBom.SetActive(false);
        }

        finish(true);
    }

    void finish(bool onCal)
    {
        // Clears the search marks: idA goes back to 0 on every non-existing cell and order to 0 on
        // every cell, so the next search starts clean.
        for (int j = 0; j < 10; j++)
        {
            for (int k = 0; k < 10; k++)
            {
                if (!arSqr[j, k].GetComponent<sqrCtr>().Exist)
                {
                    arSqr[j, k].GetComponent<sqrCtr>().idA = 0;
                }
                arSqr[j, k].GetComponent<sqrCtr>().order = 0;
            }
        }

        if (onCal)
        {
            ob1 = null;

            // Waypoints run opposite to arObj3 and skip the origin: p[0] is the cell next to ob1
            // and the last entry is the destination. For arObj3 = [D, B, A, O], p = [A, B, D].
            Vector3[] p = new Vector3[arObj3.Length - 1];
            int x = arObj3.Length - 2;

            for (int i = 0; i < arObj3.Length - 1; i++)
            {
                p[x] = arObj3[i].transform.position;
                x--;
            }

            // The origin is emptied before the animation starts; the piece reappears at the
            // destination when the tween completes.
            arObj3[de].GetComponent<sqrCtr>().id = 0;
            arObj3[de].GetComponent<sqrCtr>().getId(0, false, false);

            moveSqrUi(p);
        }
        else
        {
            // No route: the stop sound plays, the piece's animator gets chuyen = 1, and control
            // goes back to PopupCtr.checkOnPlay.
            FScript._play(AudioCtr.instance.stopClick);
            ob1.GetComponent<sqrCtr>().anim.SetInteger("chuyen", 1);
            ob1 = null;
            PopupCtr.instance.checkOnPlay();
        }
    }

    #region EFFECT
    void crePoinM(Vector2 target)
    {
        // Takes slot nPoin of the 80-dot pool, creating it under UI2's first child the first time
        // and reusing it afterwards.
        if (arPoinMv[nPoin] == null)
        {
            arPoinMv[nPoin] = Instantiate(prPoinMv, target, Quaternion.identity);
            arPoinMv[nPoin].transform.SetParent(UI2.transform.GetChild(0).transform);
            arPoinMv[nPoin].transform.localScale = Vector3.one;
        }
        else
        {
            arPoinMv[nPoin].SetActive(true);
            arPoinMv[nPoin].transform.position = target;
        }

        arPoinMv[nPoin].GetComponent<Image>().color = GameLoad._cl[_id - 1];
        nPoin++;

        if (nPoin >= arPoinMv.Length)
        {
            nPoin = 0;
        }
    }

    void creText(Vector2 target, int n)
    {
        // Shows "+n" using a pool of three labels. Each label fades in while rising one unit over
        // 0.5 s, then fades out after a further 0.5 s delay and is hidden. ch is captured, so the
        // callbacks act on this label even after nTx has moved on.
        int ch = nTx;

        if (arText[ch] == null)
        {
            arText[ch] = Instantiate(prText, target, Quaternion.identity);
            arText[ch].transform.SetParent(UI2.transform);
            arText[ch].transform.localScale = Vector3.one;
        }
        else
        {
            arText[ch].SetActive(true);
            arText[ch].transform.position = target;
        }

        arText[ch].GetComponent<Text>().text = "+" + n;

        arText[ch].GetComponent<Text>().DOFade(1f, 0.5f);
        arText[ch].transform.DOMoveY(target.y + 1f, 0.5f).OnComplete(() => {
            arText[ch].GetComponent<Text>().DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(() => {
                arText[ch].SetActive(false);
            });
        });

        nTx++;
        if (nTx >= arText.Length)
        {
            nTx = 0;
        }
    }

    void moveSqrUi(Vector3[] p)
    {
        // Flight time is 0.06 s per waypoint, so five points take 0.3 s. The sprite and trail take
        // the colour of _id.
        float timD = 0.06f * p.Length;

        sqrMove.SetActive(true);
        sqrMove.GetComponent<SpriteRenderer>().sprite = arImgCol[_id - 1];
        sqrMove.transform.position = p[0];
        sqrMove.transform.GetChild(0).GetComponent<TrailRenderer>().startColor = GameLoad._cl[_id - 1];
        sqrMove.transform.GetChild(0).GetComponent<TrailRenderer>().endColor = new Color32(GameLoad._cl[_id - 1].r, GameLoad._cl[_id - 1].g, GameLoad._cl[_id - 1].b, 0);

        // Each waypoint reached calls WPCallback, which hides the dot there.
        sqrMove.transform.DOPath(p, timD, PathType.Linear, PathMode.TopDown2D, 10, null).OnWaypointChange(WPCallback).SetEase(Ease.Linear).OnComplete(() =>
        {
            sqrMove.SetActive(false);
            // Unlocks the bomb button if noBomb's lock overlay is showing.
            if (UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(1).gameObject.activeInHierarchy)
            {
                UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(false);
                UI.transform.GetChild(4).transform.GetChild(1).GetComponent<Button>().enabled = true;
            }

            // A moved countdown gets its time back from _tiMe, and its warning reappears at the
            // new cell: urgent at 1 or less, calm above.
            if (_id == (int)SqrId.countdown)
            {
                arObj3[0].GetComponent<sqrCtr>().tiMe = _tiMe;
                if (arObj3[0].GetComponent<sqrCtr>().tiMe > 1)
                {
                    showEffNhNh(arObj3[0].transform.position, false);
                }
                else
                {
                    showEffNhNh(arObj3[0].transform.position, true);
                }
            }

            // The piece now exists at the destination with its id and boss flag.
            arObj3[0].GetComponent<sqrCtr>().Exist = true;
            arObj3[0].GetComponent<sqrCtr>().getId(_id, _boss, true);

            // Dots are filled from index 0, so the first empty pool slot ends the hiding loop.
            for (int i = 0; i < arPoinMv.Length; i++)
            {
                if (arPoinMv[i] != null)
                {
                    arPoinMv[i].SetActive(false);
                }
                else
                {
                    i = 100;
                }
            }

            // Clearing fisYD lets crYD produce a special again. CrNew 1 tells checkEat that this
            // was the player's move.
            fisYD = false;
            CrNew = 1;
            StartCoroutine(checkEat(arObj3[0], 0));

        });
    }

    void WPCallback(int waypointIndex)
    {
        // Dot de - 1 belongs to the cell next to the origin. Each waypoint hides one dot, working
        // toward the destination.
        arPoinMv[de - 1].SetActive(false);
        de--;
    }

    void creImBoss(Vector2 target, int clo)
    {
        // Flies a boss particle from an eaten boss piece to the slider of colour _id, tinted with
        // colour clo. ch and idCol are captured for the callbacks, because nBoss and _id change
        // before they run.
        int ch = nBoss;

        int idCol = _id;

        if (arEffEatBoss[ch] == null)
        {
            arEffEatBoss[ch] = Instantiate(prImBoss, target, Quaternion.identity);
            arEffEatBoss[ch].transform.localScale = Vector3.one;
        }
        else
        {
            arEffEatBoss[ch].SetActive(true);
            arEffEatBoss[ch].transform.position = target;
        }

        arEffEatBoss[ch].transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameLoad._cl[clo];
        arEffEatBoss[ch].transform.GetChild(1).GetComponent<ParticleSystem>().startColor = GameLoad._cl[clo];
        arEffEatBoss[ch].transform.GetChild(3).GetComponent<ParticleSystem>().startColor = GameLoad._cl[clo];
        arEffEatBoss[ch].transform.GetChild(3).transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameLoad._cl[clo];
        arEffEatBoss[ch].transform.GetChild(3).transform.GetChild(1).GetComponent<ParticleSystem>().startColor = GameLoad._cl[clo];

        bool ond = false;
        // The slider rises by one up to 10. ond marks the step that fills it, which later picks
        // the full-slider sound.
        if (valueSlide[idCol - 1] < 10)
        {
            valueSlide[idCol - 1]++;

            if (valueSlide[idCol - 1] == 10)
            {
                ond = true;
            }
        }

        float distX = 0, distY = 0;

        // The two control points bend the flight to one side, mirrored at random.
        distX = UnityEngine.Random.Range(-0.5f, -1f);
        distY = UnityEngine.Random.Range(-1.2f, -1.6f);

        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            distX *= -1;
            distY *= -1;
        }

        Vector3[] p = new Vector3[]
          {
                new Vector3(arEffEatBoss[ch].transform.position.x + distX, arEffEatBoss[ch].transform.position.y - 1f,10f),
                new Vector3(arEffEatBoss[ch].transform.position.x + distY, arEffEatBoss[ch].transform.position.y + UnityEngine.Random.Range(1f,2.4f), 10),
                arSliderBoss[idCol - 1].transform.position
          };

        // The duration is a random value between 0.9 and getDistance's result, which is at most 1.
        arEffEatBoss[ch].transform.DOPath(p, UnityEngine.Random.Range(0.9f, getDistance(arSliderBoss[idCol - 1].transform.position, target)), PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase(Ease.Linear).OnComplete(() => {

            setSlider(true);

            // A sound plays only for the first boss of a colour within a chain (tracked by notId)
            // or when a slider fills.
            if (notId != _id || ond)
            {
                notId = _id;
                if (ond)
                {
                    FScript._play(AudioCtr.instance.dayLo);
                }
                else
                {
                    FScript._play(AudioCtr.instance.bayVaoLo);
                }
            }

            arEffEatBoss[ch].transform.GetChild(0).gameObject.SetActive(false);
            arEffEatBoss[ch].transform.GetChild(3).gameObject.SetActive(true);

            arEffEatBoss[ch].GetComponent<SpriteRenderer>().color = Color.white;
            arEffEatBoss[ch].GetComponent<SpriteRenderer>().DOFade(0, 1.2f).OnComplete(() => {
                arEffEatBoss[ch].transform.GetChild(3).gameObject.SetActive(false);
                arEffEatBoss[ch].transform.GetChild(0).gameObject.SetActive(true);
                arEffEatBoss[ch].gameObject.SetActive(false);
            });

        });

        nBoss++;
        if (nBoss >= arEffEatBoss.Length)
        {
            nBoss = 0;
        }
    }

    float rdDtc(bool dis)
    {
        // Returns a random offset of 0.5–1 when dis is true, or 1.2–2 when it is false, with a
        // random sign.
        float dtc = 0;
        if (dis)
        {
            dtc = UnityEngine.Random.Range(-0.5f, -1f);
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                dtc = Mathf.Abs(dtc);
            }
        }
        else
        {
            dtc = UnityEngine.Random.Range(-1.2f, -2f);
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                dtc = Mathf.Abs(dtc);
            }
        }

        return dtc;
    }

    void creEffDelRock(Vector2 target)
    {
        // Plays the rock-break effect from a 50-slot pool at target.
        int ch = nEfRock;

        if (arEfDelRock[ch] == null)
        {
            arEfDelRock[ch] = Instantiate(prEffDelRock, target, Quaternion.identity);
            arEfDelRock[ch].transform.localScale = Vector3.one;
        }
        else
        {
            arEfDelRock[ch].SetActive(true);
            arEfDelRock[ch].transform.position = target;
        }

        nEfRock++;
        if (nEfRock >= arEfDelRock.Length)
        {
            nEfRock = 0;
        }
    }

    //Tạo coin
    public void showCoin(Vector3 target, int coi, bool sw)
    {
        // Sends five coins from target to the coin counter. Each coin adds coi to the saved
        // balance when it lands, so the total is 5 * coi. Flight times are staggered at 1.2, 1.4,
        // 1.6, 1.8 and 2.0 s. With sw true the path is wavy through four points; with false it
        // drops once, then goes straight to the counter.
        for (int i = 0; i < 5; i++)
        {
            int ch = nCoi;
            if (arImCoin[ch] == null)
            {
                arImCoin[ch] = Instantiate(prCoin, target, Quaternion.identity);
            }
            else
            {
                arImCoin[ch].SetActive(true);
                arImCoin[ch].transform.position = target;
            }

            Vector3[] p;

            if (sw)
            {
                float distX = 0, distY = 0, distZ = 1.6f;

                distX = UnityEngine.Random.Range(-0.1f, -0.3f);
                distY = UnityEngine.Random.Range(-0.2f, -0.4f);

                if (!dmvCoi)
                {
                    distX *= -1;
                    dmvCoi = true;
                }
                else
                {
                    distY *= -1;
                    dmvCoi = false;
                }

                p = new Vector3[]
                {
                new Vector3(arImCoin[ch].transform.position.x + distX, arImCoin[ch].transform.position.y - distZ * 2,10),
                new Vector3(arImCoin[ch].transform.position.x + distY, arImCoin[ch].transform.position.y - distZ * 2.4f,10),
                new Vector3(arImCoin[ch].transform.position.x - distY, arImCoin[ch].transform.position.y - distZ * 2.8f,10),
                new Vector3(arImCoin[ch].transform.position.x - UnityEngine.Random.Range(0.3f, 0.6f), arImCoin[ch].transform.position.y - distZ * 3.2f,10),
                UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(2).transform.position
                };
            }
            else
            {
                p = new Vector3[]
                {
                new Vector3(arImCoin[ch].transform.position.x, arImCoin[ch].transform.position.y - UnityEngine.Random.Range(1.5f, 3.5f), 10),
                UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(2).transform.position
                };

            }

            arImCoin[ch].transform.DOPath(p, 1.2f + i / 5f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase(Ease.Linear).OnComplete(() => {

                PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + coi);
                FScript._play(AudioCtr.instance.coinBay);

                // Every landing also writes the slider values into the saved config, so boss
                // progress is saved whenever coins arrive.
                setTx(4);

                //Save slide bos
                for (int k = 0; k < 6; k++)
                {
                    GameLoad._CONFIGARR[k] = "" + valueSlide[k];
                }

                PlayerPrefs.SetString(GameLoad._CONFIG, FScript.arrJoin<string>(GameLoad._CONFIGARR, "_"));


                UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(2).transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(2).transform.DOScale(1f, 0.15f);
                calEffCo2();

                // The coin shrinks to nothing, then its scale is reset for the next use before it
                // is hidden.
                arImCoin[ch].transform.DOScale(0, 0.3f).OnComplete(() => {
                    arImCoin[ch].transform.localScale = new Vector3(0.4f, 0.4f, 4f);
                    arImCoin[ch].SetActive(false);
                });
            });

            nCoi++;
            if (nCoi >= arImCoin.Length)
            {
                nCoi = 0;
            }
        }
    }

    void calEffCo2()
    {
        // Plays a burst at the coin counter from a five-slot pool. A reused burst is reactivated
        // where it was first created.
        int ch = nCo2;

        if (arEffCoi2[ch] == null)
        {
            arEffCoi2[ch] = Instantiate(prCoi2, UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(2).transform.position, Quaternion.identity);
        }
        else
        {
            arEffCoi2[ch].SetActive(true);
        }

        nCo2++;
        if (nCo2 >= arEffCoi2.Length)
        {
            nCo2 = 0;
        }
    }

    //Hiển thị nháo nháo
    public void showEffNhNh(Vector3 tp, bool sw)
    {
        // A single warning effect exists. It moves onto the countdown piece, and state true gives
        // the urgent look used when one turn is left.
        effNhNhBom.SetActive(true);
        effNhNhBom.transform.position = tp;

        Animator an = effNhNhBom.GetComponent<Animator>();

        if (sw)
        {
            an.SetBool("state", true);
        }
        else
        {
            an.SetBool("state", false);
        }
    }

    //Hiệu ứng bắn
    void effShoot(Vector3 origin, GameObject target, int kn, int dam)
    {
        // Fires a projectile from origin to target along a randomly bent path. kn selects what
        // happens on landing. For targets below the monster id, kn 0 and 1 clear the cell, while
        // kn 2 turns it into a rock and adds to Rock. For the monster, kn 1 deals 40 damage and kn
        // 0 deals dam.
        int ch = nShoot;
        if (arDan[ch] == null)
        {
            arDan[ch] = Instantiate(prUiDan, origin, Quaternion.identity);
        }
        else
        {
            arDan[ch].SetActive(true);
            arDan[ch].transform.position = origin;
        }

        Vector3[] p = { new Vector3(target.transform.position.x + UnityEngine.Random.Range(-1f, 1f),
            target.transform.position.y + UnityEngine.Random.Range(-1f, 1f),10),
                       target.transform.position};

        arDan[ch].transform.DOPath(p, getDistance(origin, target.transform.position), PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase(Ease.Linear).OnComplete(() => {

            arDan[ch].transform.DOScale(1, 0.2f).OnComplete(() => {
                arDan[ch].SetActive(false);
            });

            // This local _id hides the field, which still holds the merged piece's id for the
            // checkEat that follows.
            int _id = target.GetComponent<sqrCtr>().id;

            if (_id < (int)SqrId.monster)
            {
                if (kn < 2)
                {
                    if (_id == (int)SqrId.countdown)
                    {
                        effBomRock.SetActive(true);
                        effBomRock.transform.position = target.transform.position;

                        effNhNhBom.SetActive(false);
                    }
                    else
                    {
                        creEffDelRock(target.transform.position);
                    }

                    // id is zeroed before getId, so the cell counts as empty immediately.
                    target.GetComponent<sqrCtr>().id = 0;
                    target.GetComponent<sqrCtr>().getId(0, false, false);
                }
                else
                {
                    callEffNhapO(target.transform.position, obMter.GetComponent<monsterCtr>()._ncl);
                    target.GetComponent<sqrCtr>().getId((int)SqrId.rock, false, true);
                    Rock++;
                }
            }
            else
            {
                if (kn == 1)
                {
                    obMter.GetComponent<monsterCtr>().receiveDamage(40);
                }

                if (kn == 0)
                {
                    obMter.GetComponent<monsterCtr>().receiveDamage(dam);
                }
            }

            // The shot that brings nUse to 0 or below continues the turn: checkEat at (x1, y1)
            // after a merge shot (kn 0), or actiSqrNew after a lucky-star or monster shot.
            nUse--;
            if (nUse <= 0)
            {
                if (kn < 2)
                {
                    FScript._play(AudioCtr.instance.shoot);
                }
                else
                {
                    FScript._play(AudioCtr.instance.hoaDLau);
                }

                if (kn == 0)
                {
                    StartCoroutine(checkEat(arSqr[x1, y1], 0.2f));
                }

                if (kn >= 1)
                {
                    actiSqrNew();
                }
            }
        });

        nShoot++;
        if (nShoot >= arDan.Length)
        {
            nShoot = 0;
        }
    }

    float getDistance(Vector2 a, Vector2 b)
    {
        // Maps distance to a tween time: 0.2 or less gives 0.1 s, under 1.5 gives 0.4 s, under 3
        // gives 0.8 s, and anything farther 1 s. A distance of 2.0 gives 0.8 s.
        float dd = 0.1f;
        float dtc = Vector2.Distance(a, b);
        if (dtc > 0.2f && dtc < 1.5f) { dd = 0.4f; }
        if (dtc >= 1.5f && dtc < 3f) { dd = 0.8f; }
        if (dtc >= 3f) { dd = 1f; }

        return dd;

    }

    //Hiệu ứng combo
    public void CallEffCombo(int sw)
    {
        // Shows the combo spinner over the board centre and passes it the combo count.
        spinCombo.SetActive(true);
        spinCombo.transform.position = boxSqr.transform.position;
        spinCombo.GetComponent<effComboCtr>()._runAnim(sw);
    }
    #endregion

    #region CHECK AROUND
    IEnumerator checKId(bool del, float tii)
    {
        // Runs shortly after a merge that may hit obstacles. del true is the blast from an id-7
        // merge: it clears every existing cell in the 5×5 square around (x1, y1), the centre
        // included. del false is a normal merge that fires at selected obstacles. When nothing is
        // fired, the chain continues with checkEat.
        yield return new WaitForSeconds(tii);
        bool move = false;
        nUse = 0;

        if (del)
        {
            GameObject[] _arObj = arObjDo(arSqr[x1, y1], 2, 0);
            for (int i = 0; i < _arObj.Length; i++)
            {
                int _id = _arObj[i].GetComponent<sqrCtr>().id;

                if (_id < (int)SqrId.monster)
                {
                    if (_id == (int)SqrId.rock)
                    {
                        // Rock and Bom are updated before each cell is cleared, so the counters
                        // match the board. The monster takes 100 damage instead of being cleared.
                        Rock--;
                    }

                    if (_id == (int)SqrId.countdown)
                    {
                        Bom = 0;
                        effBomRock.SetActive(true);
                        effBomRock.transform.position = _arObj[i].transform.position;
                        effNhNhBom.SetActive(false);
                    }

                    _arObj[i].GetComponent<sqrCtr>().getId(0, false, false);
                }
                else
                {
                    obMter.GetComponent<monsterCtr>().receiveDamage(100);
                }
            }

            // Every rock, the countdown and the monster left anywhere on the board are shot. Rock
            // and Bom are counted down as targets are chosen, because each kn 0 shot clears its
            // cell when it lands.
            if (Rock > 0 || Bom > 0 || Monster > 0)
            {
                GameObject[] _arObj2 = new GameObject[50];
                bool dkk = Monster > 0 ? true : false;

                int dk = 0;
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        int _id = arSqr[i, j].GetComponent<sqrCtr>().id;

                        if (Rock > 0 && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.rock)
                        {
                            move = true;
                            _arObj2[dk] = arSqr[i, j];
                            Rock--;
                            dk++;
                        }

                        if (Bom > 0 && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.countdown)
                        {
                            move = true;
                            _arObj2[dk] = arSqr[i, j];
                            Bom = 0;
                            dk++;
                        }

                        if (dkk && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.monster)
                        {
                            move = true;
                            _arObj2[dk] = arSqr[i, j];
                            dkk = false;
                            dk++;
                        }
                    }
                }

                if (dk > 0)
                {
                    move = true;
                    for (int i = 0; i < dk; i++)
                    {
                        nUse++;
                        // Each blast shot would deal 5 damage if it hits the monster.
                        effShoot(arSqr[x1, y1].transform.position, _arObj2[i], 0, 5);
                    }

                }
            }

        }
        else
        {
            list2.Clear();

            bool bom = false;
            // The thresholds use the size of the group just eaten: more than five pieces fires at
            // one random rock, and more than six also fires at the countdown.
            if (arEat.Length > 6 && Bom > 0)
            {
                bom = true;
            }

            bool es = arEat.Length > 5 ? true : false;

            GameObject _arBom = null;
            GameObject _arMoter = null;

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int _id = arSqr[i, j].GetComponent<sqrCtr>().id;

                    if (es && Rock > 0 && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.rock)
                    {
                        list2.Add(arSqr[i, j]);
                    }

                    if (_arMoter == null && Monster > 0 && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.monster)
                    {
                        _arMoter = arSqr[i, j];
                    }

                    if (bom && arSqr[i, j].GetComponent<sqrCtr>().Exist && _id == (int)SqrId.countdown)
                    {
                        _arBom = arSqr[i, j];
                        bom = false;
                    }

                }
            }

            if (list2.Count > 0)
            {
                int rd = 0;
                move = true;
                // Rock is lowered now for the rock this shot will clear.
                Rock--;
                nUse++;

                if (list2.Count > 1)
                {
                    rd = UnityEngine.Random.Range(0, list2.Count);
                }

                effShoot(arSqr[x1, y1].transform.position, list2[rd], 0, 0);
            }

            if (_arBom)
            {
                move = true;
                Bom = 0;
                nUse++;

                effShoot(arSqr[x1, y1].transform.position, _arBom, 0, 0);
            }

            if (_arMoter)
            {
                move = true;
                nUse++;
                // _id here is the field, which moveEat has already raised, so the damage equals
                // the eaten pieces' id: eating 3s deals 3.
                effShoot(arSqr[x1, y1].transform.position, _arMoter, 0, _id - 1);
            }
        }

        if (!move)
        {
            StartCoroutine(checkEat(arSqr[x1, y1], 0.2f));
        }
    }

    //Check hoạt động sau khi click hoàn tất

    IEnumerator checkEat(GameObject ob, float tii)
    {
        // After tii seconds, it looks for runs of five or more existing pieces with id _id (1–7)
        // in the row, the column and both diagonals through (x1, y1), taken from ob. A run sends
        // its end pieces flying to the centre, and moveEat merges them. Otherwise the turn moves
        // on through countdown ticks, the monster, combo coins or the next pending piece.
        yield return new WaitForSeconds(tii);

        bool dk = false;

        if (_id < 8 && _id > 0)
        {
            x1 = ob.GetComponent<sqrCtr>().X;
            y1 = ob.GetComponent<sqrCtr>().Y;

            GameObject[] arOb = new GameObject[10], arOb2 = new GameObject[10], arOb3 = new GameObject[10], arOb4 = new GameObject[10];
            bool _x = true, _y = true, f = true, x = true;
            int xc = 0, vc = 0, vc2 = 0, pc = 0, n = 0, m = 0, vc3 = 0;

            int a, a2, a3;
            int _i = 0, i2 = 0, i3 = 0;

            // Start of the diagonal where x + y stays constant. For (2, 5) it starts at (0, 7) and
            // steps x up and y down. For (6, 7) the sum 13 is over 9, so it starts at (4, 9).
            if (x1 + y1 < 10)
            {
                a2 = y1 + x1;
                a = 0;
            }
            else
            {
                a = x1 - (9 - y1);
                a2 = 9;
            }

            // Start of the diagonal where x - y stays constant: (0, 3) for centre (2, 5), and (4,
            // 0) for centre (6, 2).
            if (x1 < y1)
            {
                _i = y1 - x1;
                a3 = 0;
            }
            else if (x1 > y1)
            {
                a3 = x1 - y1;
                _i = 0;
            }
            else
            {
                _i = 0;
                a3 = 0;
            }

            // Each direction counts its current run of matching cells. A break after five or more
            // stops that direction with the run kept. A shorter run is reset, and a break at
            // position 5 or later also stops the direction, because the remaining cells could no
            // longer make five.
            for (int i = 0; i < 10; i++)
            {
                if (_x)
                {
                    if (arSqr[i, y1].GetComponent<sqrCtr>().Exist && arSqr[i, y1].GetComponent<sqrCtr>().id == _id)
                    {
                        arOb[xc] = arSqr[i, y1];
                        xc++;
                    }
                    else if (xc >= 5)
                    {
                        _x = false;
                    }
                    else
                    {
                        if (i >= 5)
                        {
                            _x = false;
                        }
                        xc = 0;
                    }
                }

                if (_y)
                {
                    if (arSqr[x1, i].GetComponent<sqrCtr>().Exist && arSqr[x1, i].GetComponent<sqrCtr>().id == _id)
                    {
                        arOb2[vc] = arSqr[x1, i];
                        vc++;
                    }
                    else if (vc >= 5)
                    {
                        _y = false;
                    }
                    else
                    {
                        if (i >= 5)
                        {
                            _y = false;
                        }
                        vc = 0;
                    }
                }

                if (f && a < 10 && a2 >= 0)
                {
                    if (arSqr[a, a2].GetComponent<sqrCtr>().Exist && arSqr[a, a2].GetComponent<sqrCtr>().id == _id)
                    {
                        arOb3[vc2] = arSqr[a, a2];
                        vc2++;
                    }
                    else if (vc2 >= 5)
                    {
                        f = false;
                    }
                    else
                    {
                        if (i >= 5)
                        {
                            f = false;
                        }
                        vc2 = 0;
                    }

                    a++;
                    a2--;
                }

                if (x && a3 < 10 && _i < 10)
                {
                    if (arSqr[a3, _i].GetComponent<sqrCtr>().Exist && arSqr[a3, _i].GetComponent<sqrCtr>().id == _id)
                    {
                        arOb4[pc] = arSqr[a3, _i];
                        pc++;
                    }
                    else if (pc >= 5)
                    {
                        x = false;
                    }
                    else
                    {
                        if (i >= 5)
                        {
                            x = false;
                        }
                        pc = 0;
                    }

                    a3++;
                    _i++;
                }

            }

            // Only the two ends of a run fly in, and only if they are not the centre itself. vc3
            // counts them, at most eight in total.
            if (xc > 4)
            {
                _x = false;
                if (arOb[0].GetComponent<sqrCtr>().X != x1 && arOb[0].GetComponent<sqrCtr>().Y == y1)
                {
                    creMutEat(vc3, arOb[0]);
                    vc3++;
                }

                if (arOb[xc - 1].GetComponent<sqrCtr>().X != x1 && arOb[xc - 1].GetComponent<sqrCtr>().Y == y1)
                {
                    creMutEat(vc3, arOb[xc - 1]);
                    vc3++;
                }
            }

            if (vc > 4)
            {
                _y = false;
                if (arOb2[0].GetComponent<sqrCtr>().X == x1 && arOb2[0].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb2[0]);
                    vc3++;
                }

                if (arOb2[vc - 1].GetComponent<sqrCtr>().X == x1 && arOb2[vc - 1].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb2[vc - 1]);
                    vc3++;
                }
            }

            if (vc2 > 4)
            {
                f = false;
                if (arOb3[0].GetComponent<sqrCtr>().X != x1 && arOb3[0].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb3[0]);
                    vc3++;
                }

                if (arOb3[vc2 - 1].GetComponent<sqrCtr>().X != x1 && arOb3[vc2 - 1].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb3[vc2 - 1]);
                    vc3++;
                }
            }

            if (pc > 4)
            {

                x = false;
                if (arOb4[0].GetComponent<sqrCtr>().X != x1 && arOb4[0].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb4[0]);
                    vc3++;
                }

                if (arOb4[pc - 1].GetComponent<sqrCtr>().X != x1 && arOb4[pc - 1].GetComponent<sqrCtr>().Y != y1)
                {
                    creMutEat(vc3, arOb4[pc - 1]);
                    vc3++;
                }
            }

            // A direction still flagged true never finished a run of five, so its count is
            // dropped.
            if (_x)
            {
                xc = 0;
            }

            if (_y)
            {
                vc = 0;
            }

            if (f)
            {
                vc2 = 0;
            }

            if (x)
            {
                pc = 0;
            }

            // A row run of 5 and a column run of 6 give 11 slots with the centre listed twice.
            // Totals of 10 or more can only come from two or more runs, so only then is the array
            // passed through removeArrDuplicated.
            if (xc + vc + vc2 + pc >= 5)
            {
                dk = true;
                arEat = new GameObject[xc + vc + vc2 + pc];

                int j = 0, f2 = 0, d = 0;
                for (int i = 0; i < xc + vc + vc2 + pc; i++)
                {
                    if (i < xc)
                    {
                        arEat[i] = arOb[i];
                    }
                    else if (i >= xc && i < xc + vc)
                    {
                        arEat[i] = arOb2[j];
                        j++;
                    }
                    else if (i >= xc + vc && i < xc + vc + vc2)
                    {
                        arEat[i] = arOb3[f2];
                        f2++;
                    }
                    else
                    {
                        arEat[i] = arOb4[d];
                        d++;
                    }
                }

                if (xc + vc + vc2 + pc >= 10)
                {
                    arEat = arEat.removeArrDuplicated();
                }

                // Every eaten boss piece feeds its slider, and every eaten cell except the centre
                // is emptied.
                int bos = 0;
                foreach (GameObject ar in arEat)
                {
                    if (ar.GetComponent<sqrCtr>().Boss)
                    {
                        creImBoss(ar.transform.position, _id - 1);
                        bos++;
                    }

                    if (ar.GetComponent<sqrCtr>().X != x1 || ar.GetComponent<sqrCtr>().Y != y1)
                    {
                        ar.GetComponent<sqrCtr>().id = 0;
                        ar.GetComponent<sqrCtr>().getId(0, false, false);
                    }
                }

                byte dmm = 0;
                bool crB = false;
                // When every eaten piece was a boss and the id is below 6, the merged piece
                // becomes a boss too.
                if (bos == arEat.Length && _id < 6)
                {
                    crB = true;
                }

                // dmm counts the fly-ins still running. The lambdas share this captured variable,
                // so only the last tween to finish starts moveEat.
                for (int i = 0; i < vc3; i++)
                {
                    dmm++;
                    arMutM[i].transform.DOMove(arSqr[x1, y1].transform.position, 0.3f).OnComplete(() => {
                        dmm--;
                        if (dmm <= 0)
                        {
                            arMutM[0].GetComponent<SpriteRenderer>().DOFade(1f, 0.1f).OnComplete(() => {
                                moveEat(crB);

                                for (int w = 0; w < vc3; w++)
                                {
                                    arMutM[w].SetActive(false);
                                }

                            });

                        }

                    });
                }
            }
        }

        if (!dk)
        {
            // This local act hides the static field; it only decides whether actiSqrNew runs at
            // the end.
            bool act = true;
            // CrNew 1 means the player's piece landed without making a run: the countdown ticks
            // and the monster acts.
            if (CrNew == 1)
            {
                GameObject _arO = null;
                FScript._play(AudioCtr.instance.denDich);

                if (Bom > 0)
                {
                    // Only the first existing countdown is handled, and the loops end by setting j
                    // and k to 100. Its time drops by one: at 1 the urgent warning shows, and at 0
                    // it explodes.
                    for (int j = 0; j < 10; j++)
                    {
                        for (int k = 0; k < 10; k++)
                        {
                            if (arSqr[j, k].GetComponent<sqrCtr>().Exist && arSqr[j, k].GetComponent<sqrCtr>().id == (int)SqrId.countdown)
                            {
                                arSqr[j, k].GetComponent<sqrCtr>().tiMe--;
                                if (arSqr[j, k].GetComponent<sqrCtr>().tiMe > 0)
                                {
                                    if (arSqr[j, k].GetComponent<sqrCtr>().tiMe == 1)
                                    {
                                        showEffNhNh(arSqr[j, k].transform.position, true);
                                    }

                                    arSqr[j, k].GetComponent<sqrCtr>().getId((int)SqrId.countdown, false, false);
                                }
                                else
                                {
                                    _arO = arSqr[j, k];
                                }

                                j = 100;
                                k = 100;
                            }
                        }
                    }

                    if (_arO != null)
                    {
                        FScript._play(AudioCtr.instance.bombBe);
                        effNhNhBom.SetActive(false);
                        // The explosion turns every cell in the 3×3 square chosen by arObjDo mode
                        // 1 into a rock, adding to Rock each time; the monster takes 5 damage
                        // instead.
                        GameObject[] p1 = arObjDo(_arO, 1, 1);
                        effBomRock.SetActive(true);
                        effBomRock.transform.position = _arO.transform.position;

                        if (p1 != null)
                        {
                            for (int j = 0; j < p1.Length; j++)
                            {
                                int _id = p1[j].GetComponent<sqrCtr>().id;
                                if (_id != (int)SqrId.monster)
                                {
                                    p1[j].GetComponent<sqrCtr>().getId((int)SqrId.rock, false, true);
                                    Rock++;
                                }
                                else
                                {
                                    obMter.GetComponent<monsterCtr>().receiveDamage(5);
                                }
                            }
                        }

                        Bom = 0;
                        _arO.GetComponent<sqrCtr>().id = 0;
                        _arO.GetComponent<sqrCtr>().getId(0, false, false);
                    }
                }

                // With a monster on the board, CheckMoveMter finishes the turn instead, after 0.5
                // s if a countdown just exploded, so actiSqrNew is not called from here.
                if (Monster > 0)
                {
                    act = false;
                    if (_arO != null)
                    {
                        Invoke("CheckMoveMter", 0.5f);
                    }
                    else
                    {
                        CheckMoveMter();
                    }
                }
            }
            else if (CrNew == 2)
            {
                // CrNew 2 means a merge chain has ended. A chain of two or more merges pays five
                // coins worth 10 * _nCb / 5 each, so _nCb 3 pays 5 × 6 = 30.
                if (_nCb > 1)
                {
                    showCoin(boxEff.transform.position, 10 * _nCb / 5, false);
                }
            }

            if (act)
            {
                actiSqrNew();
            }

        }

    }

    void CheckMoveMter()
    {
        // The monster acts only while its piece exists. With atShoot at 0 it fires at a random
        // existing piece with id below 7; radius 6 from (4, 4) covers the whole board. The target
        // becomes a rock, and atShoot is reset to 3..dkA-1, with dkA falling from 12 to 6 as the
        // score rises. After a shot, effShoot's callback ends the turn; otherwise actiSqrNew runs
        // after 0.2 s.
        bool _dk = false;

        if (obMter.GetComponent<monsterCtr>().ImMonster.GetComponent<sqrCtr>().Exist)
        {
            if (atShoot == 0)
            {
                GameObject[] _arObj = arObjDo(arSqr[4, 4], 6, 2);

                if (_arObj != null)
                {
                    if (_arObj.Length > 1)
                    {
                        _arObj.ShuffleArray();
                    }

                    obMter.GetComponent<monsterCtr>()._runAnim2("monster2_tucdan");
                    effShoot(obMter.transform.position, _arObj[0], 2, 0);

                    _dk = true;

                    int dkA = 12;
                    if (Score > 1000 && Score < 5000)
                    {
                        dkA = 10;
                    }

                    if (Score >= 5000 && Score < 10000)
                    {
                        dkA = 8;
                    }

                    if (Score >= 10000)
                    {
                        dkA = 6;
                    }

                    atShoot = UnityEngine.Random.Range(3, dkA);
                }
                else
                {
                    // With no target, atShoot is set to 1; the block below counts it to 0, so the
                    // monster tries again next turn.
                    atShoot = 1;
                }
            }

            if (atShoot > 0 && !_dk)
            {
                // While onMove is set, the monster cell gets a fresh getId call with the third
                // argument false.
                if (onMove)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        for (int k = 0; k < 10; k++)
                        {
                            if (arSqr[j, k].GetComponent<sqrCtr>().Exist && arSqr[j, k].GetComponent<sqrCtr>().id == (int)SqrId.monster)
                            {
                                arSqr[j, k].GetComponent<sqrCtr>().getId((int)SqrId.monster, false, false);
                                j = 100;
                                k = 100;
                            }
                        }
                    }
                }

                if (atShoot > 0)
                {
                    atShoot--;
                }
            }
        }

        if (!_dk)
        {
            Invoke("actiSqrNew", 0.2f);
        }
    }

    void creMutEat(int nn, GameObject tg)
    {
        // Places pool slot nn on run end tg, using the plain or boss sprite for _id and a trail
        // that fades from that colour to transparent.
        if (arMutM[nn] == null)
        {
            arMutM[nn] = Instantiate(prMutE, tg.transform.position, Quaternion.identity);
        }
        else
        {
            arMutM[nn].SetActive(true);
            arMutM[nn].transform.position = tg.transform.position;
        }

        if (_id > 0 && _id < 8)
        {
            if (!tg.GetComponent<sqrCtr>().Boss)
            {
                arMutM[nn].GetComponent<SpriteRenderer>().sprite = arImgCol[_id - 1];
            }
            else
            {
                arMutM[nn].GetComponent<SpriteRenderer>().sprite = arImBos[_id - 1];
            }

            arMutM[nn].transform.GetChild(0).GetComponent<TrailRenderer>().startColor = GameLoad._cl[_id - 1];
            arMutM[nn].transform.GetChild(0).GetComponent<TrailRenderer>().endColor = new Color32(GameLoad._cl[_id - 1].r, GameLoad._cl[_id - 1].g, GameLoad._cl[_id - 1].b, 0);
        }

    }

    void moveEat(bool _crb)
    {
        // The first merge after a move (CrNew 1) lowers ldCreM. Later merges in the same chain
        // (CrNew 2) raise _nCb and show the combo.
        if (CrNew == 1)
        {
            if (ldCreM > 0)
            {
                ldCreM -= 1;
            }

            if (_id < 7)
            {
                FScript._play(AudioCtr.instance.eatC);
            }


        }

        if (CrNew == 2)
        {
            _nCb++;
            if (_id < 7)
            {
                FScript._play(AudioCtr.instance.combo);
                CallEffCombo(_nCb);
            }

        }

        CrNew = 2;
        notId = 0;

        // Points are _id × pieces eaten, or 10 × pieces for id 7. Five 3s score 15.
        int diii = _id * arEat.Length;
        if (_id == 7)
        {
            diii = 10 * arEat.Length;
        }

        addSco(arSqr[x1, y1].transform.position, diii);

        if (_id < 7)
        {
            // The merged piece goes up one id. Merging 4s makes a 5 and, if maxId was 5, raises it
            // to 6, so crYD can now spawn 5s.
            _id++;

            if (maxId < 7 && _id + 1 > maxId)
            {
                maxId = _id + 1;
            }

            callEffNhapO(arSqr[x1, y1].transform.position, _id - 1);

            arSqr[x1, y1].GetComponent<sqrCtr>().Exist = true;
            arSqr[x1, y1].GetComponent<sqrCtr>().getId(_id, _crb, true);

            // With obstacles on the board, checKId decides what to shoot before the chain
            // continues; otherwise checkEat looks for a further run at the same centre after 0.4
            // s.
            bool dapen = Rock > 0 || Bom > 0 || Monster > 0 ? true : false;

            if (dapen)
            {
                StartCoroutine(checKId(false, 0.1f));
            }
            else
            {
                StartCoroutine(checkEat(arSqr[x1, y1], 0.4f));
            }

        }
        else
        {
            // An id-7 merge is not upgraded. It pays 5 × 2 coins and sets off the 5×5 blast
            // through checKId(true).
            effBomStar.SetActive(true);
            effBomStar.transform.position = arSqr[x1, y1].transform.position;
            showCoin(arSqr[x1, y1].transform.position, 2, false);
            FScript._play(AudioCtr.instance.bombStar);
            StartCoroutine(checKId(true, 0.1f));
        }
    }

    GameObject[] arObjDo(GameObject oob, int radi, int dk)
    {
        // Collects cells in the square of radius radi around oob, clipped to the board. For X 1
        // and radius 2 the columns are 0–3; for X 7 they are 5–9. dk selects which cells: 0 any
        // existing cell, 1 existing cells below the rock id or the monster, 2 existing cells with
        // id below 7, 3 cells with id 8–10 whether existing or not.
        GameObject[] arOb = new GameObject[100];
        int _x = 0, _x2 = 10, _y = 0, _y2 = 10, idx = 0;

        if (oob.GetComponent<sqrCtr>().X - radi > 0)
        {
            _x = oob.GetComponent<sqrCtr>().X - radi;
        }

        if (oob.GetComponent<sqrCtr>().X + (radi + 1) < 10)
        {
            _x2 = oob.GetComponent<sqrCtr>().X + (radi + 1);
        }

        if (oob.GetComponent<sqrCtr>().Y - radi > 0)
        {
            _y = oob.GetComponent<sqrCtr>().Y - radi;
        }

        if (oob.GetComponent<sqrCtr>().Y + (radi + 1) < 10)
        {
            _y2 = oob.GetComponent<sqrCtr>().Y + (radi + 1);
        }

        byte po = 0;

        for (int i = _x; i < _x2; i++)
        {
            for (int j = _y; j < _y2; j++)
            {
                if (dk == 0 && arSqr[i, j].GetComponent<sqrCtr>().Exist)
                {
                    arOb[po] = arSqr[i, j];
                    po++;
                }

                if (dk == 1)
                {
                    int _id = arSqr[i, j].GetComponent<sqrCtr>().id;
                    if (arSqr[i, j].GetComponent<sqrCtr>().Exist)
                    {
                        if (_id < (int)SqrId.rock || _id == (int)SqrId.monster)
                        {
                            arOb[po] = arSqr[i, j];
                            po++;
                        }
                    }

                }

                if (dk == 2 && arSqr[i, j].GetComponent<sqrCtr>().Exist && arSqr[i, j].GetComponent<sqrCtr>().id < 7)
                {
                    arOb[po] = arSqr[i, j];
                    po++;
                }

                if (dk == 3 && arSqr[i, j].GetComponent<sqrCtr>().id > 7 && arSqr[i, j].GetComponent<sqrCtr>().id < 11)
                {
                    arOb[po] = arSqr[i, j];
                    po++;
                }
            }
        }
        // The unfilled tail of the 100-slot buffer is passed through removeArrNull.
        arOb = arOb.removeArrNull();

        return arOb;
    }

    void actiSqrNew()
    {
        // This local act hides the static field; here it means a pending piece is left to reveal.
        bool act = true;
        if (Creat1 > 0)
        {
            for (int j = 0; j < arNewSqr.Length; j++)
            {
                if (arNewSqr[j] != null)
                {
                    // Drops pending pieces that already exist or whose cell was emptied, for
                    // example by a blast, and lowers Creat1 for each one.
                    if (arNewSqr[j].GetComponent<sqrCtr>().Exist || arNewSqr[j].GetComponent<sqrCtr>().id <= 0)
                    {
                        Creat1--;
                        arNewSqr[j] = null;
                    }
                }
            }

            if (Creat1 <= 0)
            {
                act = false;
            }
        }
        else
        {
            act = false;
        }

        // With no merge this turn (CrNew below 2), the next pending piece is revealed and checked
        // for runs with CrNew 0. Once none are left, a new batch of 2 + actNewS is placed. After a
        // merge nothing is revealed: the game is saved, quests are refreshed and control goes back
        // to PopupCtr.
        if (CrNew < 2)
        {
            if (act)
            {
                arNewSqr = arNewSqr.removeArrNull();

                arNewSqr[0].GetComponent<sqrCtr>().actOb();
                _id = arNewSqr[0].GetComponent<sqrCtr>().id;

                Creat1--;
                CrNew = 0;
                GameObject _arO = arNewSqr[0];
                arNewSqr[0] = null;

                if (_id == (int)SqrId.countdown)
                {
                    showEffNhNh(_arO.transform.position, false);
                }

                // Revealing a monster clears onMove.
                if (_id == (int)SqrId.monster)
                {
                    onMove = false;
                }

                StartCoroutine(checkEat(_arO, 0));
            }
            else
            {
                CrNew = 0;
                _nCb = 1;

                Creat1 = 2 + actNewS;
                actNewS = 0;

                creNewSqr(false);
            }

        }
        else
        {
            setActKillMter();
            saveGame();
            checkQuest();
            PopupCtr.instance.checkOnPlay();
        }
    }

    #endregion






    #region CHECK // SET

    public void checkQuest()
    {
        // Counts quests whose threshold has been reached but whose id is not in the saved finished
        // list, and shows that count on the quest button badge. Each quest string is
        // "id,threshold". Score quests compare against the best score, boss quests against
        // _vlBosMt[0], and monster quests against _vlBosMt[1].
        string[] arrS = null;
        bool fis = false;

        if (PlayerPrefs.GetString(GameLoad._FINISH_QUEST) != string.Empty)
        {
            arrS = PlayerPrefs.GetString(GameLoad._FINISH_QUEST).Split(char.Parse(","));
            fis = true;
        }

        int cc = 0;
        for (int i = 0; i < GameLoad._questSco.Length; i++)
        {
            string[] arrT = GameLoad._questSco[i].Split(char.Parse(","));
            bool _fisO = false;

            if (fis)
            {
                for (int j = 0; j < arrS.Length; j++)
                {
                    if (arrT[0] == arrS[j])
                    {
                        _fisO = true;
                        j = 100;
                    }
                }
            }

            if (int.Parse(arrT[1]) <= PlayerPrefs.GetInt(GameLoad._BEST) && !_fisO)
            {
                cc++;
            }
        }

        for (int i = 0; i < GameLoad._questBos.Length; i++)
        {
            string[] arrT = GameLoad._questBos[i].Split(char.Parse(","));
            bool _fisO = false;

            if (fis)
            {
                for (int j = 0; j < arrS.Length; j++)
                {
                    if (arrT[0] == arrS[j])
                    {
                        _fisO = true;
                        j = 100;
                    }
                }
            }

            if (int.Parse(arrT[1]) <= GameLoad._vlBosMt[0] && !_fisO)
            {
                cc++;
            }
        }

        for (int i = 0; i < GameLoad._questMter.Length; i++)
        {
            string[] arrT = GameLoad._questMter[i].Split(char.Parse(","));
            bool _fisO = false;

            if (fis)
            {
                for (int j = 0; j < arrS.Length; j++)
                {
                    if (arrT[0] == arrS[j])
                    {
                        _fisO = true;
                        j = 100;
                    }
                }
            }

            if (int.Parse(arrT[1]) <= GameLoad._vlBosMt[1] && !_fisO)
            {
                cc++;
            }
        }

        if (cc > 0)
        {
            UI.transform.GetChild(4).transform.GetChild(3).transform.GetChild(0).gameObject.SetActive(true);
            finQuestTx.text = "" + cc;

            // With claimable quests the button animation plays; otherwise the animation is frozen
            // and the badge hidden.
            UI.transform.GetChild(4).transform.GetChild(3).GetComponent<Animator>().StopPlayback();
        }
        else
        {
            UI.transform.GetChild(4).transform.GetChild(3).GetComponent<Animator>().StartPlayback();
            UI.transform.GetChild(4).transform.GetChild(3).transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void saveGame()
    {
        // Config entries 0–5 hold slider values, 6 minId, 7 maxId and 8 actNewS. Entries 9–11 hold
        // the monster's stats, and only while a monster exists. The entries are joined with '_'.
        for (int i = 0; i < 6; i++)
        {
            GameLoad._CONFIGARR[i] = "" + valueSlide[i];
        }

        GameLoad._CONFIGARR[6] = "" + minId;
        GameLoad._CONFIGARR[7] = "" + maxId;
        GameLoad._CONFIGARR[8] = "" + actNewS;

        if (Monster > 0)
        {
            GameLoad._CONFIGARR[9] = "" + obMter.GetComponent<monsterCtr>()._ncl;
            GameLoad._CONFIGARR[10] = "" + obMter.GetComponent<monsterCtr>()._blood;
            GameLoad._CONFIGARR[11] = "" + obMter.GetComponent<monsterCtr>()._ptr;
        }

        PlayerPrefs.SetString(GameLoad._CONFIG, FScript.arrJoin<string>(GameLoad._CONFIGARR, "_"));

        byte ele = 0;
        for (int j = 0; j < 10; j++)
        {
            for (int k = 0; k < 10; k++)
            {

                // One "id,exist,boss,tiMe" string per cell, with empty cells as "0,0,0,0", written
                // in the j-major order creatArSqr reads back.
                string _snT = "0,0,0,0";
                if (arSqr[j, k].GetComponent<sqrCtr>().id > 0)
                {
                    string _exist = "0", _boss = "0";
                    if (arSqr[j, k].GetComponent<sqrCtr>().Exist)
                    {
                        _exist = "1";
                    }

                    if (arSqr[j, k].GetComponent<sqrCtr>().Boss)
                    {
                        _boss = "1";
                    }

                    _snT = arSqr[j, k].GetComponent<sqrCtr>().id + "," + _exist + "," + _boss + "," + arSqr[j, k].GetComponent<sqrCtr>().tiMe;
                }

                GameLoad._SQRARR[ele] = _snT;
                ele++;

            }

        }
        PlayerPrefs.SetString(GameLoad._SQR, FScript.arrJoin<string>(GameLoad._SQRARR, "_"));

        // The saved score is Score + more, so points still counting up are included.
        int yu = Score + more;
        if (yu > PlayerPrefs.GetInt(GameLoad._BEST))
        {
            PlayerPrefs.SetInt(GameLoad._BEST, yu);

            // Each milestone band (1000, 3000, 5000, 10000) logs its event once. _POINT remembers
            // the last band logged, so a higher best within the same band does not log again.
            if (PlayerPrefs.GetInt(GameLoad._BEST) >= 1000 && PlayerPrefs.GetInt(GameLoad._BEST) < 3000)
            {
                if (PlayerPrefs.GetInt(GameLoad._POINT) != 1)
                {
                    FirebaseAnalytics.LogEvent("scoreUp_1000", "percent", 1);
                    PlayerPrefs.SetInt(GameLoad._POINT, 1);
                }
            }
            else if (PlayerPrefs.GetInt(GameLoad._BEST) >= 3000 && PlayerPrefs.GetInt(GameLoad._BEST) < 5000)
            {
                if (PlayerPrefs.GetInt(GameLoad._POINT) != 2)
                {
                    FirebaseAnalytics.LogEvent("scoreUp_3000", "percent", 1);
                    PlayerPrefs.SetInt(GameLoad._POINT, 2);
                }
            }
            else if (PlayerPrefs.GetInt(GameLoad._BEST) >= 5000 && PlayerPrefs.GetInt(GameLoad._BEST) < 10000)
            {
                if (PlayerPrefs.GetInt(GameLoad._POINT) != 3)
                {
                    FirebaseAnalytics.LogEvent("scoreUp_5000", "percent", 1);
                    PlayerPrefs.SetInt(GameLoad._POINT, 3);
                }
            }
            else if (PlayerPrefs.GetInt(GameLoad._BEST) >= 10000 && PlayerPrefs.GetInt(GameLoad._POINT) != 4)
            {
                FirebaseAnalytics.LogEvent("scoreUp_ > 10000", "percent", 1);
                PlayerPrefs.SetInt(GameLoad._POINT, 4);
            }

            // A new best is also submitted to the leaderboard through NetworkCtr.
            NetworkCtr.AddScoreToLeaderboard("YOUR_LEADERBOARD_ID", yu);
        }

        PlayerPrefs.SetInt(GameLoad._SCORE, yu);
    }

    public void setTx(int sww)
    {
        // Refreshes the UI from PlayerPrefs by code: 1 lucky stars, 2 bombs, 4 coins, 5 best
        // score, score and slider values, and 6 or more everything. A booster count of 0 hides its
        // number and shows the empty button sprite.
        if (sww > 5 || sww == 1)
        {
            if (PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) > 0)
            {
                delMonTx.gameObject.SetActive(true);
                UI.transform.GetChild(4).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = arTronNho[1];
            }
            else
            {
                delMonTx.gameObject.SetActive(false);
                UI.transform.GetChild(4).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = arTronNho[0];
            }

            delMonTx.text = "" + PlayerPrefs.GetInt(GameLoad._LUCKY_STAR);
        }

        if (sww > 5 || sww == 2)
        {
            if (PlayerPrefs.GetInt(GameLoad._BOMB) > 0)
            {
                bomTx.gameObject.SetActive(true);
                UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().sprite = arTronNho[1];
            }
            else
            {
                bomTx.gameObject.SetActive(false);
                UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().sprite = arTronNho[0];
            }

            bomTx.text = "" + PlayerPrefs.GetInt(GameLoad._BOMB);
        }

        if (sww > 5 || sww == 4)
        {
            coiTx.text = "" + PlayerPrefs.GetInt(GameLoad._COIN);

        }

        // Codes 5 and above also reload Score from the save and reread the sliders from config.
        if (sww > 4)
        {
            Best = PlayerPrefs.GetInt(GameLoad._BEST);
            besTx.text = "" + Best;

            Score = PlayerPrefs.GetInt(GameLoad._SCORE);
            scoTx.text = "" + Score;

            setSlider(false);
        }

    }

    public void addSco(Vector2 tg, int sc)
    {
        // Shows the floating "+sc" and queues the points in more. A counting coroutine starts only
        // when none is running, which is when more is 0 or less.
        creText(tg, sc);

        if (more <= 0)
        {
            StartCoroutine(setScoTx(0.02f));
        }

        more += sc;

    }

    IEnumerator setScoTx(float tii)
    {
        // Counts pending points into Score every tii seconds. While 10 or more are pending, it
        // adds all but 9 at once and leaves 9; below 10 it adds one per tick. For more 25: +16,
        // then +1 nine times, 25 in all. The best score on screen follows Score.
        yield return new WaitForSeconds(tii);
        if (more > 0)
        {
            if (more < 10)
            {
                Score += 1;
            }
            else
            {
                Score += more - 9;
                more = more - (more - 10);
            }

            scoTx.text = "" + Score;
            if (Score > Best)
            {
                Best = Score;
                besTx.text = "" + Best;
            }

            more -= 1;
            StartCoroutine(setScoTx(tii));
        }

    }


    public void setActKillMter()
    {
        // The lucky-star button works only while there is a rock, a monster or a countdown to
        // remove; otherwise it is disabled and its overlay shown.
        if (Rock > 0 || Monster > 0 || Bom > 0)
        {
            UI.transform.GetChild(4).transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(false);
            UI.transform.GetChild(4).transform.GetChild(0).GetComponent<Button>().enabled = true;
        }
        else
        {
            UI.transform.GetChild(4).transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
            UI.transform.GetChild(4).transform.GetChild(0).GetComponent<Button>().enabled = false;
        }
    }

    public GameObject monsterCheck(GameObject origin)
    {
        // Picks a neighbouring cell of origin, checked right, left, down, up. Among existing
        // pieces with id 1–7, an id-7 piece is preferred, otherwise a random one. With none, it
        // returns a random free neighbour (not existing, id below 1), or null when neither exists.
        GameObject ra = null;

        GameObject[] arO = new GameObject[4];
        GameObject[] arOT = new GameObject[4];

        int _x1 = origin.GetComponent<sqrCtr>().X;
        int _y1 = origin.GetComponent<sqrCtr>().Y;

        byte one = 0, two = 0;

        if (_x1 + 1 < 10)
        {
            if (arSqr[_x1 + 1, _y1].GetComponent<sqrCtr>().Exist && arSqr[_x1 + 1, _y1].GetComponent<sqrCtr>().id > 0 && arSqr[_x1 + 1, _y1].GetComponent<sqrCtr>().id < 8)
            {
                arO[one] = arSqr[_x1 + 1, _y1];
                one++;
            }
            else if (!arSqr[_x1 + 1, _y1].GetComponent<sqrCtr>().Exist && arSqr[_x1 + 1, _y1].GetComponent<sqrCtr>().id < 1)
            {
                arOT[two] = arSqr[_x1 + 1, _y1];
                two++;
            }
        }

        if (_x1 - 1 >= 0)
        {
            if (arSqr[_x1 - 1, _y1].GetComponent<sqrCtr>().Exist && arSqr[_x1 - 1, _y1].GetComponent<sqrCtr>().id > 0 && arSqr[_x1 - 1, _y1].GetComponent<sqrCtr>().id < 8)
            {
                arO[one] = arSqr[_x1 - 1, _y1];
                one++;
            }
            else if (!arSqr[_x1 - 1, _y1].GetComponent<sqrCtr>().Exist && arSqr[_x1 - 1, _y1].GetComponent<sqrCtr>().id < 1)
            {
                arOT[two] = arSqr[_x1 - 1, _y1];
                two++;
            }
        }

        if (_y1 + 1 < 10)
        {
            if (arSqr[_x1, _y1 + 1].GetComponent<sqrCtr>().Exist && arSqr[_x1, _y1 + 1].GetComponent<sqrCtr>().id > 0 && arSqr[_x1, _y1 + 1].GetComponent<sqrCtr>().id < 8)
            {
                arO[one] = arSqr[_x1, _y1 + 1];
                one++;
            }
            else if (!arSqr[_x1, _y1 + 1].GetComponent<sqrCtr>().Exist && arSqr[_x1, _y1 + 1].GetComponent<sqrCtr>().id < 1)
            {
                arOT[two] = arSqr[_x1, _y1 + 1];
                two++;
            }
        }

        if (_y1 - 1 >= 0)
        {
            if (arSqr[_x1, _y1 - 1].GetComponent<sqrCtr>().Exist && arSqr[_x1, _y1 - 1].GetComponent<sqrCtr>().id > 0 && arSqr[_x1, _y1 - 1].GetComponent<sqrCtr>().id < 8)
            {
                arO[one] = arSqr[_x1, _y1 - 1];
                one++;
            }
            else if (!arSqr[_x1, _y1 - 1].GetComponent<sqrCtr>().Exist && arSqr[_x1, _y1 - 1].GetComponent<sqrCtr>().id < 1)
            {
                arOT[two] = arSqr[_x1, _y1 - 1];
                two++;
            }
        }


        if (one > 0)
        {
            ra = testEat(arO, 7);
            if (ra == null)
            {
                int idd = 0;
                if (one > 1)
                {
                    idd = UnityEngine.Random.Range(0, one);
                }

                ra = arO[idd];
            }
        }
        else if (two > 0)
        {
            int hh = 0;
            if (two > 1)
            {
                hh = UnityEngine.Random.Range(0, two);
            }
            ra = arOT[hh];
        }

        return ra;
    }

    GameObject testEat(GameObject[] aro, int dii)
    {
        // Returns the first non-null cell whose id equals dii, or null if there is none.
        GameObject ger = null;
        for (int i = 0; i < aro.Length; i++)
        {
            if (aro[i] != null)
            {
                if (aro[i].GetComponent<sqrCtr>().id == dii)
                {
                    ger = aro[i];
                    i = 100;
                }
            }

        }

        return ger;
    }

    public void callEffNhapO(Vector3 p, int ncl)
    {
        // Plays the merge burst from a three-slot pool at p, tinted with GameLoad._cl[ncl].
        if (arEffNhO[nNhO] == null)
        {
            arEffNhO[nNhO] = Instantiate(prNhapO, p, Quaternion.identity);
        }
        else
        {
            arEffNhO[nNhO].SetActive(true);
            arEffNhO[nNhO].transform.position = p;
        }

        arEffNhO[nNhO].transform.GetComponent<ParticleSystem>().startColor = GameLoad._cl[ncl];
        arEffNhO[nNhO].transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameLoad._cl[ncl];
        arEffNhO[nNhO].transform.GetChild(1).GetComponent<ParticleSystem>().startColor = GameLoad._cl[ncl];

        nNhO++;
        if (nNhO >= arEffNhO.Length)
        {
            nNhO = 0;
        }
    }

    #endregion





    #region SET EVENT BUTTON

    void setButton()
    {
        // Wires the UI buttons. The popup buttons need onPlay set and the static act clear, and
        // then set act. The lucky-star and bomb buttons clear onPlay before acting, so a second
        // tap cannot run them again.
        UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay && !act)
            {
                act = true;
                PopupCtr.instance.SetPanel("Setting", true);
            }
        });

        UI.transform.GetChild(4).transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay && !act)
            {
                act = true;
                PopupCtr.instance.callConfirm("watchVideo");
            }
        });

        UI.transform.GetChild(1).transform.GetChild(1).transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay && !act)
            {
                act = true;
                PopupCtr.instance.confirm_conten = titleUpdate;
                PopupCtr.instance.callConfirm("update");
            }
        });

        UI.transform.GetChild(4).transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay && !act)
            {
                act = true;
                PopupCtr.instance.SetPanel("Quest", true);
            }
        });

        UI.transform.GetChild(4).transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay)
            {
                onPlay = false;
                delMonsterBt();
            }
        });

        UI.transform.GetChild(4).transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onPlay)
            {
                onPlay = false;
                bomGameBt();
            }
        });

        for (int i = 0; i < 6; i++)
        {
            // Copying i into p gives each closure its own 1-based index, since a for-loop variable
            // is shared by all iterations.
            int p = i + 1;
            arSliderBoss[i].transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
            {
                getMoney(p);
            });
        }
    }

    void delMonsterBt()
    {
        // Spends one lucky star. Every cell with id 8–10 on the board (arObjDo mode 3, radius 6
        // around (4, 4)) gets a kn 1 shot, and Rock and Bom are lowered before the shots land.
        // With no stars left, the shop opens instead.
        if (PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) > 0)
        {
            FirebaseAnalytics.LogEvent("using_luckyStar", "percent", 1);
            UI.transform.GetChild(4).transform.GetChild(0).GetComponent<Button>().enabled = false;
            GameObject[] _arObj = arObjDo(arSqr[4, 4], 6, 3);
            // nUse counts the shots, so the last one to land moves the turn on through actiSqrNew.
            nUse = 0;
            FScript._play(AudioCtr.instance.luckkyStar);

            for (int i = 0; i < _arObj.Length; i++)
            {
                nUse++;

                if (_arObj[i].GetComponent<sqrCtr>().id == (int)SqrId.rock)
                {
                    Rock--;
                }

                if (_arObj[i].GetComponent<sqrCtr>().id == (int)SqrId.countdown)
                {
                    Bom = 0;
                }

                effShoot(UI.transform.GetChild(4).transform.GetChild(0).transform.position, _arObj[i], 1, 0);
            }

            PlayerPrefs.SetInt(GameLoad._LUCKY_STAR, PlayerPrefs.GetInt(GameLoad._LUCKY_STAR) - 1);
            setTx(1);

        }
        else
        {
            PopupCtr.instance.shopBt();
        }
    }

    void bomGameBt()
    {
        // Spends one bomb: the big blast shows, noBomb runs after 0.2 s, and the new count is
        // saved and redrawn at once.
        if (PlayerPrefs.GetInt(GameLoad._BOMB) > 0)
        {
            FirebaseAnalytics.LogEvent("using_bomb", "percent", 1);
            effBomTo.SetActive(true);
            Invoke("noBomb", 0.2f);

            PlayerPrefs.SetInt(GameLoad._BOMB, PlayerPrefs.GetInt(GameLoad._BOMB) - 1);
            setTx(2);

        }
        else
        {
            PopupCtr.instance.shopBt();
        }
    }

    void noBomb()
    {
        // Locks the bomb button until the next move lands or a new game starts.
        Invoke("calSoundBom", 0.05f);
        UI.transform.GetChild(4).transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
        UI.transform.GetChild(4).transform.GetChild(1).GetComponent<Button>().enabled = false;

        string[] arrS = nmeBomTo.Split(char.Parse("-"));
        
        byte x = 0;
        byte y = 0;

        // Clears every existing cell listed in nmeBomTo and keeps Rock and Bom in step. The
        // monster takes 100 damage instead.
        for (int i = 0; i < arrS.Length; i++)
        {
            string[] arrT = arrS[i].Split(char.Parse(","));
            x = byte.Parse(arrT[0]);
            y = byte.Parse(arrT[1]);

            if (arSqr[x, y].GetComponent<sqrCtr>().Exist)
            {
                if (arSqr[x, y].GetComponent<sqrCtr>().id < (int)SqrId.monster)
                {
                    if (arSqr[x, y].GetComponent<sqrCtr>().id == (int)SqrId.rock)
                    {
                        Rock--;
                    }

                    if (arSqr[x, y].GetComponent<sqrCtr>().id == (int)SqrId.countdown)
                    {
                        Bom = 0;
                        effNhNhBom.SetActive(false);
                    }

                    arSqr[x, y].GetComponent<sqrCtr>().id = 0;
                    arSqr[x, y].GetComponent<sqrCtr>().getId(-1, false, false);
                }
                else
                {
                    obMter.GetComponent<monsterCtr>().receiveDamage(100);
                }
            }
        }

        setActKillMter();

        // Any selection is dropped, and a selected piece that still exists gets chuyen = 1.
        if (ob1 != null)
        {
            if (ob1.GetComponent<sqrCtr>().Exist)
            {
                ob1.GetComponent<sqrCtr>().anim.SetInteger("chuyen", 1);
            }

            ob1 = null;
        }

        // If the board still has no legal move, drbom is raised to at least 3 and ldCreM to at
        // least 1, and three new pieces are dropped on random empty cells.
        if (checkOver())
        {
            if (drbom < 2)
            {
                drbom = 3;
            }

            if (ldCreM < 1)
            {
                ldCreM = 1;
            }

            GameObject[] _arObj = findSqr();
            for (int i = 0; i < 3; i++)
            {
                int k = crYD();
                _arObj[i].GetComponent<sqrCtr>().Exist = true;
                _arObj[i].GetComponent<sqrCtr>().getId(k, false, true);
            }

            // With no pending pieces a fresh batch of two is placed; otherwise the pending ones
            // are revealed. CrNew 2 in the other branch makes actiSqrNew only save.
            if (Creat1 < 1)
            {
                CrNew = 0;
                Creat1 = 2;
                creNewSqr(false);
            }
            else
            {
                CrNew = 0;
                Invoke("actiSqrNew", 0.3f);
            }
        }
        else
        {
            CrNew = 2;
            Invoke("actiSqrNew", 0.3f);
        }

    }

    public void bomKhiOver()
    {
        // Same blast as the bomb button, but no bomb is spent and nothing is logged.
        effBomTo.SetActive(true);
        Invoke("noBomb", 0.2f);
    }

    void calSoundBom()
    {
        FScript._play(AudioCtr.instance.bombTo);
    }

    IEnumerator giftTime()
    {
        // After 120 s, if a rewarded video is loaded, the video gift button is enabled. If not,
        // this coroutine ends without retrying.
        yield return new WaitForSeconds(120);

        if (FScript.load && FScript.checkConnect())
        {
            if (FScript.instance.rewardBasedVideo.IsLoaded())
            {
                actBtVD = true;
                btVD.GetComponent<Image>().color = Color.white;
                btVD.transform.GetChild(0).gameObject.SetActive(true);
                btVD.GetComponent<Animator>().StopPlayback();
                btVD.GetComponent<Button>().enabled = true;
            }
        }

    }

    public void setAtBtVD(bool sw)
    {
        // sw false only disables the button. sw true disables it and restarts the 120 s timer, but
        // only when the button was active and GameLoad.countDownAds is below 6.
        if (!sw)
        {
            btVD.GetComponent<Image>().color = new Color32(255, 255, 255, 51);
            btVD.transform.GetChild(0).gameObject.SetActive(false);
            btVD.GetComponent<Animator>().StartPlayback();
            btVD.GetComponent<Button>().enabled = false;
        }
        else
        {
            if (actBtVD && GameLoad.countDownAds < 6)
            {
                actBtVD = false;

                btVD.GetComponent<Image>().color = new Color32(255, 255, 255, 51);
                btVD.transform.GetChild(0).gameObject.SetActive(false);
                btVD.GetComponent<Animator>().StartPlayback();
                btVD.GetComponent<Button>().enabled = false;

                StartCoroutine(giftTime());
            }
        }
    }
    #endregion






    #region CheckUpdateAndGetNew

    IEnumerator callUpdateAndNew()
    {
        // Waits one second before checking for an update.
        yield return new WaitForSeconds(1f);
        StartCoroutine(check_update());
        
    }

    IEnumerator check_update()
    {
        WWW www1 = new WWW(linkSetting[0]);
        yield return www1;

        if (string.IsNullOrEmpty(www1.error))
        {
            string[] toAdd = www1.text.Split('\n');
            toAdd = toAdd.Where(val => !val.Contains(Application.identifier)).ToArray();

            string[] arrTString = toAdd[12].Split(char.Parse(","));
            if (float.Parse(arrTString[1]) != float.Parse(Application.version))
            {
                StartCoroutine(callUpdateShow(arrTString[1]));
            }
        }
        // The request is disposed after the check.
        www1.Dispose();
    }

    IEnumerator callUpdateShow(string str)
    {
        // Shows the update button after 0.1 s.
        yield return new WaitForSeconds(0.1f);
        updateShow(str);
    }
    void updateShow(string str)
    {
        // Stores the prompt that the update button passes to its confirm popup, then makes the
        // button visible, animated and clickable.
        titleUpdate = "New version (" + str + ") available. \n You want to update now?";

        obBtUpdate.GetComponent<Image>().color = Color.white;
        obBtUpdate.GetComponent<Animator>().StopPlayback();
        obBtUpdate.GetComponent<Button>().enabled = true;
    }




    #endregion



}
