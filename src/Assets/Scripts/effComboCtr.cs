/*
 * Plays a one-shot Spine combo animation picked by number, such as combo3, at normal speed, and
 * hides its object once the animation completes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class effComboCtr : MonoBehaviour
{
    private SkeletonAnimation skl;

    void Awake()
    {
        skl = GetComponent<SkeletonAnimation>();
    }

    public void _runAnim(int combo)
    {
        skl.timeScale = 1;
        skl.state.SetAnimation(0, "combo" + combo, false).Complete += ac;
    }

    private void ac(TrackEntry trackEntry)
    {
        gameObject.SetActive(false);
    }
}
