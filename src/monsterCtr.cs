/*
 * Drives a Spine-animated monster tied to a grid square object (ImMonster), with a child health
 * bar whose fill is _ptr times _blood. cfMonster hides the monster or configures it in one of
 * three modes; mode 3 hands the monster role from the current square to the one GamePlay picks.
 * receiveDamage lowers _blood, tweens the bar and, on death, updates GamePlay, a saved counter,
 * score and coins. _runAnim2 plays an animation and reapplies the skin indexed by _ncl, which also
 * sets the death effect color.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class monsterCtr : MonoBehaviour {
    SkeletonAnimation skl;
    [SpineSkin]
    public string[] name_skin;
    Skin mySkin;
    [SerializeField]
    private GameObject effMtDeath;
    public GameObject ImMonster, slider;
    /// <summary>
    /// _ncl indexes name_skin and GameLoad._cl. The bar fill is _ptr * _blood; for example, _ptr
    /// 0.2 and _blood 3 give 0.6.
    /// </summary>
    public int _ncl, _blood;
    public float _ptr;
    /// <summary>
    /// Captured in Awake so receiveDamage can restore full colors after fade tweens drop their
    /// alpha.
    /// </summary>
    Color clBg, clSli;

    private void Awake() {
        skl = GetComponent<SkeletonAnimation>();
        // Expects child 0 to be the bar root, holding a background image at index 0, the fill at 1
        // and a third image at 2.
        slider = transform.GetChild(0).transform.GetChild(1).gameObject;
        clBg = transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().color;
        clSli = transform.GetChild(0).transform.GetChild(1).GetComponent<Image>().color;
    }
    public void cfMonster(GameObject target, int sw) {
        // Any sw of 0 or less just deactivates the monster.
        if (sw > 0) {
            switch (sw) {
                case 1:
                    ImMonster = target;
                    transform.position = target.transform.position;
                    transform.localScale = new Vector3(40, 40, 40);
                    slider.GetComponent<Image>().fillAmount = 1;
                    transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case 2:
                    ImMonster = target;
                    transform.position = target.transform.position;
                    // The fill is clamped to 1; for example, _ptr 0.25 with _blood 6 gives 1.5,
                    // which is shown as 1.
                    transform.localScale = new Vector3(100, 100, 100);
                    float scn2 = _ptr * _blood;
                    if (scn2 > 1)
                        scn2 = 1;
                    slider.GetComponent<Image>().fillAmount = scn2;
                    break;
                case 3:
                    // Resets the current square to id 0 and turns the square from monsterCheck
                    // into a monster square. A target id of 3 makes _ncl 2 and plays the one-shot
                    // animation. A target id of 0 keeps _ncl and plays the idle loop.
                    if (ImMonster != null) {
                        GameObject _targetMt = GamePlay.instance.monsterCheck(ImMonster);
                        if (_targetMt) {
                            ImMonster.GetComponent<sqrCtr>().id = 0;
                            ImMonster.GetComponent<sqrCtr>().getId(0, false, false);
                            int _check = _targetMt.GetComponent<sqrCtr>().id - 1;
                            if (_check >= 0) {
                                FScript._play(AudioCtr.instance.quaiAn);
                                _ncl = _check;
                                _runAnim2("monster2_cuoi");
                            } else {
                                _runAnim2("monster2_binhthuong");
                            }
                            _targetMt.GetComponent<sqrCtr>().Exist = true;
                            _targetMt.GetComponent<sqrCtr>().getId((int)SqrId.monster, false, true);
                        }
                    }
                    break;
            }
        } else {
            gameObject.SetActive(false);
        }
    }
    //monster 2
    public void receiveDamage(int dam) {
        // Hits are ignored once _blood reaches 0, so a hit during the death tween cannot repeat
        // the kill.
        if (_blood > 0) {
            _blood -= dam;
            // Re-shows the bar and restores its colors, because an earlier hit's fade may have
            // left the images transparent.
            transform.GetChild(0).gameObject.SetActive(true);
            slider.GetComponent<Image>().color = clSli;
            transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().color = clBg;
            transform.GetChild(0).transform.GetChild(2).GetComponent<Image>().color = Color.white;
            float scn = (_ptr * _blood);
            // A fill of 0 or less marks death. _blood is clamped to 0, and GamePlay.ldCreM becomes
            // a random int from 3 to 9, since the int overload excludes 10.
            if (scn <= 0) {
                scn = 0;
                _blood = 0;
                GamePlay.instance.Monster = 0;
                GamePlay.instance.ldCreM = Random.Range(3, 10);
                GamePlay.instance.setActKillMter();
                // The counter at index 1 stops at 1000 and is saved as a comma-joined string.
                if (GameLoad._vlBosMt[1] < 1000) {
                    GameLoad._vlBosMt[1] += 1;
                    PlayerPrefs.SetString(GameLoad.dtBosMter, FScript.arrJoin(GameLoad._vlBosMt, ","));
                }
            }
            GamePlay.instance.callEffNhapO(transform.position, _ncl);
            _runAnim2("monster2_tucdan");
            FScript._play(AudioCtr.instance.quaiChet);
            //dam
            slider.GetComponent<Image>().DOFillAmount(scn, 0.6f).OnComplete(delegate () {
                if (_blood <= 0) {
                    // Colors the death particles by _ncl, clears the square, and awards 100 score
                    // and coins before hiding the monster.
                    effMtDeath.SetActive(true);
                    effMtDeath.transform.position = transform.position;
                    effMtDeath.GetComponent<ParticleSystem>().startColor = GameLoad._cl[_ncl];
                    effMtDeath.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = GameLoad._cl[_ncl];
                    ImMonster.GetComponent<sqrCtr>().id = 0;
                    ImMonster.GetComponent<sqrCtr>().getId(0, false, false);
                    GamePlay.instance.addSco(transform.position, 100);
                    GamePlay.instance.showCoin(transform.position, 2, false);
                    gameObject.SetActive(false);
                } else {
                    // A survivor's bar fades out after 0.5 s, then the root is hidden; the next
                    // hit restores the alpha.
                    transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().DOFade(0, 0.4f).SetDelay(0.5f);
                    transform.GetChild(0).transform.GetChild(2).GetComponent<Image>().DOFade(0, 0.4f).SetDelay(0.5f);
                    slider.GetComponent<Image>().DOFade(0, 0.4f).SetDelay(0.5f).OnComplete(delegate () {
                        transform.GetChild(0).gameObject.SetActive(false);
                    });
                }
            });
        }
    }
    /// <summary>
    /// Resets timeScale to 1. The two one-shot animations return to idle through ac, and an unknown
    /// name plays nothing but still reapplies the skin, so a new _ncl shows at once.
    /// </summary>
    public void _runAnim2(string nameAnim) {
        skl.timeScale = 1;
        switch (nameAnim) {
            case "monster2_binhthuong":
                skl.state.SetAnimation(0, nameAnim, true);
                break;
            case "monster2_cuoi":
                skl.state.SetAnimation(0, nameAnim, false).Complete += ac;
                break;
            case "monster2_tucdan":
                skl.state.SetAnimation(0, nameAnim, false).Complete += ac;
                break;
        }
        GenerateSkin(name_skin[_ncl]);
    }
    private void ac(Spine.TrackEntry trackEntry) {
        _runAnim2("monster2_binhthuong");
        skl.AnimationState.Complete -= ac;
    }
    /// <summary>
    /// The generated skin is created once and reused. Copying by key overwrites matching
    /// attachments and keeps the rest. Resetting the slots and reapplying the state makes the
    /// change visible this frame.
    /// </summary>
    void GenerateSkin(string nameSkin) {
        if (mySkin == null)
            mySkin = new Skin("My Generated Skin");

        SkeletonData skeletonData = skl.skeletonDataAsset.GetSkeletonData(false);
        AddSkinEntries(skeletonData.FindSkin(nameSkin), mySkin);

        Skeleton skeleton = skl.skeleton;
        skeleton.SetSkin(mySkin);
        skeleton.SetSlotsToSetupPose();
        skl.state.Apply(skeleton);
    }
    static void AddSkinEntries(Skin source, Skin destination) {
        var sourceAttachments = source.Attachments;
        var destinationAttachments = destination.Attachments;
        foreach (var entry in sourceAttachments)
            destinationAttachments[entry.Key] = entry.Value;
    }
}
