/*
 * Drives one clickable tile: its content id, its flags and a child Animator whose "chuyen" value
 * selects the visual state. Clicks count only while GamePlay.instance.onPlay is true, and they run
 * a two-step selection through GamePlay.instance.ob1. The first click selects a movable tile. The
 * second click either passes the target tile to checkSqr, moves the selection, or cancels it.
 * getId loads new content and actOb activates it; monster content goes to monsterCtr instead of
 * the Animator.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class sqrCtr : MonoBehaviour
{
	private SkeletonAnimation skl;

	[SpineSkin("", "", true)]
	public string[] name_skin;

	private Spine.Skin mySkin;

	public int id;

	public bool Exist;

	public bool Boss;

	public int idA;

	public int tiMe;

	public int order;

	public int X;

	public int Y;

	public Animator anim;

	private void Awake()
	{
		anim = transform.GetChild(0).GetComponent<Animator>();
		GetComponent<Button>().onClick.AddListener(delegate
		{
			if (GamePlay.instance.onPlay)
			{
				setClickBt();
			}
		});
	}

	/// <summary>
	/// A tile can be selected when it exists, its id is below SqrId.monster and it is not
	/// SqrId.rock; the second click clears onPlay, and the switch and cancel cases set it back to
	/// true.
	/// </summary>
	private void setClickBt()
	{
		if (GamePlay.instance.ob1 == null)
		{
			if (Exist && id < (int)SqrId.monster && id != (int)SqrId.rock)
			{
				FScript._play(AudioCtr.instance.pDown);
				GamePlay.instance.ob1 = gameObject;
				anim.SetInteger("chuyen", 4);
			}
			else if (id > 0)
			{
				FScript._play(AudioCtr.instance.stopClick);
			}
		}
		else
		{
			GamePlay.instance.onPlay = false;
			// Only an empty tile with an id below 8 is passed to checkSqr, and onPlay stays false
			// on this path.
			if (!Exist && id < 8)
			{
				GamePlay.instance.checkSqr(gameObject);
			}
			else if (Exist && id < (int)SqrId.monster && id != (int)SqrId.rock)
			{
				FScript._play(AudioCtr.instance.pDown);
				GamePlay.instance.ob1.GetComponent<sqrCtr>().anim.SetInteger("chuyen", 1);
				GamePlay.instance.ob1 = gameObject;
				anim.SetInteger("chuyen", 4);
				GamePlay.instance.onPlay = true;
			}
			else
			{
				FScript._play(AudioCtr.instance.stopClick);
				GamePlay.instance.ob1.GetComponent<sqrCtr>().anim.SetInteger("chuyen", 1);
				GamePlay.instance.ob1 = null;
				GamePlay.instance.onPlay = true;
			}
		}
	}

	/// <summary>
	/// An nId above 0 loads content: with on set, it assigns id and plays an arrival state; without
	/// it, only a monster is refreshed. Boss is forced false for ids 7 and up. An nId of 0 or less
	/// hides the content and resets every state field.
	/// </summary>
	public void getId(int nId, bool bos, bool on)
	{
		if (nId > 0)
		{
			if (nId != (int)SqrId.monster)
			{
				transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				transform.GetChild(0).gameObject.SetActive(false);
			}
			if (on)
			{
				id = nId;
				Boss = id >= 7 ? false : bos;
				if (Exist)
				{
					if (nId != (int)SqrId.monster)
					{
						anim.SetInteger("chuyen", 1);
					}
					else
					{
						GamePlay.instance.obMter.GetComponent<monsterCtr>().cfMonster(gameObject, 2);
					}
					idA = 5;
				}
				else if (nId != (int)SqrId.monster)
				{
					anim.SetInteger("chuyen", 2);
				}
				else
				{
					GamePlay.instance.obMter.GetComponent<monsterCtr>().cfMonster(gameObject, 1);
				}
				order = 0;
			}
			else if (nId == (int)SqrId.monster)
			{
				GamePlay.instance.obMter.GetComponent<monsterCtr>().cfMonster(gameObject, 3);
			}
			// The animation is chosen from the bos argument, not Boss; when on is false, id stays
			// unchanged while nId still sets the animation.
			if (nId < (int)SqrId.monster)
			{
				if (!bos)
				{
					transform.GetChild(0).GetComponent<sqrAnimCtr>().setAnim(false, nId);
				}
				else if (nId < 7)
				{
					transform.GetChild(0).GetComponent<sqrAnimCtr>().setAnim(true, nId);
				}
				// Ids 9 and up show a counter of tiMe minus one, so tiMe 3 shows 2; a tiMe of 1 or
				// less hides it.
				if (nId < 9)
				{
					transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
				}
				else
				{
					transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
					if (tiMe > 1)
					{
						transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = string.Empty + (tiMe - 1);
					}
					else
					{
						transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			transform.GetChild(0).gameObject.SetActive(false);
			Exist = false;
			Boss = false;
			id = 0;
			idA = 0;
			tiMe = 0;
		}
	}

	public void moveMon()
	{
		GamePlay.instance.obMter.GetComponent<monsterCtr>().cfMonster(gameObject, 3);
	}

	/// <summary>
	/// Marks the tile as existing with idA 5, as the Exist branch of getId does; the counter here
	/// shows tiMe minus one without the tiMe 1 check, so tiMe 1 shows 0.
	/// </summary>
	public void actOb()
	{
		if (id != (int)SqrId.monster)
		{
			anim.SetInteger("chuyen", 3);
		}
		else
		{
			GamePlay.instance.obMter.GetComponent<monsterCtr>().cfMonster(gameObject, 2);
		}
		Exist = true;
		idA = 5;
		if (id < 9)
		{
			transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
		}
		else
		{
			transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = string.Empty + (tiMe - 1);
		}
	}
}
