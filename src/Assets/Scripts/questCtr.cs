/*
 * Builds a quest list panel from three comma-separated quest tables held in GameLoad and lets the
 * player claim coin rewards. Start finds the row container, then creTabClick makes one row per
 * quest, sorts the rows into claimable, unfinished and claimed groups, and parents them in that
 * order. Each claimable row's button calls xetClick with the row's name, which encodes state, row
 * index, quest id and reward. xetClick marks the row claimed, appends the id to the finished list
 * in PlayerPrefs and adds the coins. The shared _onClk flag blocks a second claim until xetClick
 * returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class questCtr : MonoBehaviour
{
	/// <summary>
	/// Row prefab: its root carries the Image and Button, children 0 and 1 hold the two text lines,
	/// and child 2 holds the progress text.
	/// </summary>
	[SerializeField]
	private GameObject prImIcon;

	/// <summary>
	/// Row container, found in Start as the first child of this object's fourth child; creTabClick
	/// also resizes it to fit the rows.
	/// </summary>
	private GameObject boxTab;

	/// <summary>
	/// All rows in build order, indexed by the number embedded in each row name; creTabClick
	/// replaces the array, so any Inspector value is discarded.
	/// </summary>
	[SerializeField]
	private GameObject[] arTabDo;

	/// <summary>
	/// True while a claim is being handled; listeners ignore clicks until xetClick sets it back to
	/// false.
	/// </summary>
	public bool _onClk;

	private string[] dtQuest;

	/// <summary>
	/// Row backgrounds by state: 0 unfinished, 1 claimable, 2 claimed.
	/// </summary>
	[SerializeField]
	private Sprite[] bgIcon = new Sprite[3];

	/// <summary>
	/// Text colours: 0 for claimable rows, 1 for claimed rows.
	/// </summary>
	[SerializeField]
	private Color[] clText = new Color[2];

	/// <summary>
	/// boxTab must be found before creTabClick runs, because the rows are parented to it.
	/// </summary>
	private void Start()
	{
		boxTab = transform.GetChild(3).transform.GetChild(0).gameObject;
		Firebase.Analytics.FirebaseAnalytics.LogEvent("open_popupQuest", "percent", 1);
		_onClk = false;
		creTabClick();
	}

	/// <summary>
	/// Each quest string splits into id, target and reward coins; for example "7,300,50" is quest
	/// 7, needing 300 and paying 50. A quest is reached when its target is at most the tracked
	/// value. If it is reached and its id is not in the finished list, the row is claimable. If it
	/// is reached and listed, the row is claimed. Otherwise the row is unfinished and shows a
	/// progress line.
	/// </summary>
	private void creTabClick()
	{
		string[] finished = null;
		bool anyFinished = false;
		// With an empty finished list, anyFinished stays false and the per-quest id scans are
		// skipped.
		if (PlayerPrefs.GetString(GameLoad._FINISH_QUEST) != string.Empty)
		{
			finished = PlayerPrefs.GetString(GameLoad._FINISH_QUEST).Split(char.Parse(","));
			anyFinished = true;
		}
		// Each group array is sized to the total so any one group can hold every row.
		int count = GameLoad._questSco.Length + GameLoad._questBos.Length + GameLoad._questMter.Length;
		arTabDo = new GameObject[count];
		GameObject[] arClaim = new GameObject[count];
		GameObject[] arTodo = new GameObject[count];
		GameObject[] arDone = new GameObject[count];
		int nTab = 0;
		int nClaim = 0;
		int nTodo = 0;
		int nDone = 0;
		for (int i = 0; i < GameLoad._questSco.Length; i++)
		{
			// done becomes true when this quest's id appears in the stored finished list.
			bool done = false;
			string[] arQuest = GameLoad._questSco[i].Split(char.Parse(","));
			if (anyFinished)
			{
				for (int j = 0; j < finished.Length; j++)
				{
					if (arQuest[0] == finished[j])
					{
						done = true;
						j = 100;
					}
				}
			}
			GameObject icon = Instantiate(prImIcon);
			// Score quests compare their target with the best score stored in PlayerPrefs; target
			// 300 with a best of 450 counts as reached.
			if (int.Parse(arQuest[1]) <= PlayerPrefs.GetInt(GameLoad._BEST))
			{
				if (!done)
				{
					icon.GetComponent<Image>().sprite = bgIcon[1];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Complete " + arQuest[1] + " score";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					// Only claimable rows get a listener, and the lambda captures icon, so it
					// reads the name assigned further down at click time.
					icon.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(icon.name);
						}
					});
					icon.GetComponent<Button>().enabled = true;
					arClaim[nClaim] = icon;
					nClaim++;
				}
				else
				{
					icon.GetComponent<Image>().sprite = bgIcon[2];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Complete " + arQuest[1] + " score";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					arDone[nDone] = icon;
					nDone++;
				}
				// Reached rows hide the progress text.
				icon.transform.GetChild(2).gameObject.SetActive(false);
				// Name format is state-index-id-reward, with state 1 for reached rows; for
				// example, the third row built, for quest 7 paying 50, is named "1-2-7-50".
				icon.name = "1-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
			}
			else
			{
				icon.transform.GetComponent<Image>().sprite = bgIcon[0];
				icon.transform.GetChild(0).GetComponent<Text>().text = "Finish " + arQuest[1] + " score";
				icon.transform.GetChild(1).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
				// Progress reads current over target, e.g. "120 / 300 score".
				icon.transform.GetChild(2).GetComponent<Text>().text = PlayerPrefs.GetInt(GameLoad._BEST) + " / " + arQuest[1] + " score";
				// Names with state 0 never reach xetClick, because unfinished rows get no
				// listener.
				icon.name = "0-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
				arTodo[nTodo] = icon;
				nTodo++;
			}
			// nTab keeps counting across all three tables, so each row index is unique and matches
			// its arTabDo position.
			arTabDo[nTab] = icon;
			nTab++;
		}
		// Second table: same three states, measured against GameLoad._vlBosMt[0].
		for (int k = 0; k < GameLoad._questBos.Length; k++)
		{
			bool done = false;
			string[] arQuest = GameLoad._questBos[k].Split(char.Parse(","));
			if (anyFinished)
			{
				for (int l = 0; l < finished.Length; l++)
				{
					if (arQuest[0] == finished[l])
					{
						done = true;
						l = 100;
					}
				}
			}
			GameObject icon = Instantiate(prImIcon);
			if (int.Parse(arQuest[1]) <= GameLoad._vlBosMt[0])
			{
				if (!done)
				{
					icon.GetComponent<Image>().sprite = bgIcon[1];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Complete sell " + arQuest[1] + " magic bottle";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					icon.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(icon.name);
						}
					});
					icon.GetComponent<Button>().enabled = true;
					arClaim[nClaim] = icon;
					nClaim++;
				}
				else
				{
					icon.GetComponent<Image>().sprite = bgIcon[2];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Complete sell " + arQuest[1] + " magic bottle";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					arDone[nDone] = icon;
					nDone++;
				}
				icon.transform.GetChild(2).gameObject.SetActive(false);
				icon.name = "1-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
			}
			else
			{
				icon.transform.GetComponent<Image>().sprite = bgIcon[0];
				icon.transform.GetChild(0).GetComponent<Text>().text = "Finish sell " + arQuest[1] + " magic bottle";
				icon.transform.GetChild(1).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
				icon.transform.GetChild(2).GetComponent<Text>().text = GameLoad._vlBosMt[0] + " / " + arQuest[1] + " magic bottle";
				icon.name = "0-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
				arTodo[nTodo] = icon;
				nTodo++;
			}
			arTabDo[nTab] = icon;
			nTab++;
		}
		// Third table: same logic, measured against GameLoad._vlBosMt[1].
		for (int m = 0; m < GameLoad._questMter.Length; m++)
		{
			bool done = false;
			string[] arQuest = GameLoad._questMter[m].Split(char.Parse(","));
			if (anyFinished)
			{
				for (int n = 0; n < finished.Length; n++)
				{
					if (arQuest[0] == finished[n])
					{
						done = true;
						n = 100;
					}
				}
			}
			GameObject icon = Instantiate(prImIcon);
			if (int.Parse(arQuest[1]) <= GameLoad._vlBosMt[1])
			{
				if (!done)
				{
					icon.GetComponent<Image>().sprite = bgIcon[1];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Complete kill " + arQuest[1] + " monster";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					icon.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(icon.name);
						}
					});
					icon.GetComponent<Button>().enabled = true;
					arClaim[nClaim] = icon;
					nClaim++;
				}
				else
				{
					icon.GetComponent<Image>().sprite = bgIcon[2];
					icon.transform.GetChild(0).GetComponent<Text>().text = "Complete kill " + arQuest[1] + " monster";
					icon.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					icon.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					icon.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					arDone[nDone] = icon;
					nDone++;
				}
				icon.transform.GetChild(2).gameObject.SetActive(false);
				icon.name = "1-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
			}
			else
			{
				icon.transform.GetComponent<Image>().sprite = bgIcon[0];
				icon.transform.GetChild(0).GetComponent<Text>().text = "Finish kill " + arQuest[1] + " monster";
				icon.transform.GetChild(1).GetComponent<Text>().text = "Reward " + arQuest[2] + " coin";
				icon.transform.GetChild(2).GetComponent<Text>().text = GameLoad._vlBosMt[1] + " / " + arQuest[1] + " monster";
				icon.name = "0-" + nTab + "-" + arQuest[0] + "-" + arQuest[2];
				arTodo[nTodo] = icon;
				nTodo++;
			}
			arTabDo[nTab] = icon;
			nTab++;
		}
		// Parenting order sets the on-screen order: claimable rows first, then unfinished rows,
		// then claimed rows in reverse build order.
		if (nClaim > 0)
		{
			for (int i = 0; i < nClaim; i++)
			{
				arClaim[i].transform.SetParent(boxTab.transform);
				// SetParent keeps world scale by default, so local scale is reset to one
				// afterwards.
				arClaim[i].transform.localScale = Vector3.one;
			}
		}
		if (nTodo > 0)
		{
			for (int i = 0; i < nTodo; i++)
			{
				arTodo[i].transform.SetParent(boxTab.transform);
				arTodo[i].transform.localScale = Vector3.one;
			}
		}
		if (nDone > 0)
		{
			for (int i = nDone - 1; i >= 0; i--)
			{
				arDone[i].transform.SetParent(boxTab.transform);
				arDone[i].transform.localScale = Vector3.one;
			}
		}
		// At least four row heights are reserved, so short lists still fill the panel.
		if (count < 4)
		{
			count = 4;
		}
		// Each row gets 155 units: 10 quests give a height of 1550 and move the container down by
		// 775, half its height; with 5 quests, 155*5/2 uses integer division and gives 387.
		boxTab.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 155 * count);
		boxTab.transform.localPosition = new Vector3(0f, -(155 * count / 2), 0f);
	}

	/// <summary>
	/// Handles a claim from a row name built by creTabClick; "1-2-7-50" updates arTabDo[2], records
	/// id 7 and adds 50 coins.
	/// </summary>
	private void xetClick(string nameBt)
	{
		string[] arrName = nameBt.Split(char.Parse("-"));
		if (int.Parse(arrName[0]) == 1)
		{
			// Disabling the button stops the same row from being claimed twice; the row then takes
			// the claimed sprite and colours.
			arTabDo[int.Parse(arrName[1])].GetComponent<Button>().enabled = false;
			arTabDo[int.Parse(arrName[1])].GetComponent<Image>().sprite = bgIcon[2];
			arTabDo[int.Parse(arrName[1])].transform.GetChild(1).GetComponent<Text>().text = "Done!";
			arTabDo[int.Parse(arrName[1])].transform.GetChild(0).GetComponent<Text>().color = clText[1];
			arTabDo[int.Parse(arrName[1])].transform.GetChild(1).GetComponent<Text>().color = clText[1];
			// A comma is added only when the list already holds an id, so the first entry has no
			// leading comma and matches the Split in creTabClick.
			if (PlayerPrefs.GetString(GameLoad._FINISH_QUEST) != string.Empty)
			{
				PlayerPrefs.SetString(GameLoad._FINISH_QUEST, PlayerPrefs.GetString(GameLoad._FINISH_QUEST) + "," + arrName[2]);
			}
			else
			{
				PlayerPrefs.SetString(GameLoad._FINISH_QUEST, PlayerPrefs.GetString(GameLoad._FINISH_QUEST) + arrName[2]);
			}
			FScript._play(AudioCtr.instance.xongNhiemVu);
			// The reward is added directly to the stored coin total.
			PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + int.Parse(arrName[3]));
			PopupCtr.instance.callNotifyPn("You receive " + arrName[3] + " coin!");
			GamePlay.instance.setTx(4);
			GamePlay.instance.checkQuest();
		}
		// Reset on every path, including names whose state is not 1, so later clicks are accepted
		// again.
		_onClk = false;
	}
}
