using System;
using UnityEngine;
using UnityEngine.UI;

public class questCtr : MonoBehaviour
{
	[SerializeField]
	private GameObject prImIcon;

	private GameObject boxTab;

	[SerializeField]
	private GameObject[] arTabDo;

	public bool _onClk;

	private string[] dtQuest;

	[SerializeField]
	private Sprite[] bgIcon = new Sprite[3];

	[SerializeField]
	private Color[] clText = new Color[2];

	private void Start()
	{
		boxTab = base.transform.GetChild(3).transform.GetChild(0).gameObject;
		Firebase.Analytics.FirebaseAnalytics.LogEvent("open_popupQuest", "percent", 1);
		_onClk = false;
		creTabClick();
	}

	private void creTabClick()
	{
		string[] array = null;
		bool flag = false;
		if (PlayerPrefs.GetString(GameLoad._FINISH_QUEST) != string.Empty)
		{
			array = PlayerPrefs.GetString(GameLoad._FINISH_QUEST).Split(char.Parse(","));
			flag = true;
		}
		int num = GameLoad._questSco.Length + GameLoad._questBos.Length + GameLoad._questMter.Length;
		arTabDo = new GameObject[num];
		GameObject[] array2 = new GameObject[num];
		GameObject[] array3 = new GameObject[num];
		GameObject[] array4 = new GameObject[num];
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		for (int i = 0; i < GameLoad._questSco.Length; i++)
		{
			bool flag2 = false;
			string[] array5 = GameLoad._questSco[i].Split(char.Parse(","));
			if (flag)
			{
				for (int j = 0; j < array.Length; j++)
				{
					if (array5[0] == array[j])
					{
						flag2 = true;
						j = 100;
					}
				}
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(prImIcon);
			if (int.Parse(array5[1]) <= PlayerPrefs.GetInt(GameLoad._BEST))
			{
				if (!flag2)
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[1];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Reward " + array5[2] + " coin";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Complete " + array5[1] + " score";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					gameObject.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(gameObject.name);
						}
					});
					gameObject.GetComponent<Button>().enabled = true;
					array2[num3] = gameObject;
					num3++;
				}
				else
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[2];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Complete " + array5[1] + " score";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					array4[num5] = gameObject;
					num5++;
				}
				gameObject.transform.GetChild(2).gameObject.SetActive(false);
				gameObject.name = "1-" + num2 + "-" + array5[0] + "-" + array5[2];
			}
			else
			{
				gameObject.transform.GetComponent<Image>().sprite = bgIcon[0];
				gameObject.transform.GetChild(0).GetComponent<Text>().text = "Finish " + array5[1] + " score";
				gameObject.transform.GetChild(1).GetComponent<Text>().text = "Reward " + array5[2] + " coin";
				gameObject.transform.GetChild(2).GetComponent<Text>().text = PlayerPrefs.GetInt(GameLoad._BEST) + " / " + array5[1] + " score";
				gameObject.name = "0-" + num2 + "-" + array5[0] + "-" + array5[2];
				array3[num4] = gameObject;
				num4++;
			}
			arTabDo[num2] = gameObject;
			num2++;
		}
		for (int k = 0; k < GameLoad._questBos.Length; k++)
		{
			bool flag3 = false;
			string[] array6 = GameLoad._questBos[k].Split(char.Parse(","));
			if (flag)
			{
				for (int l = 0; l < array.Length; l++)
				{
					if (array6[0] == array[l])
					{
						flag3 = true;
						l = 100;
					}
				}
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(prImIcon);
			if (int.Parse(array6[1]) <= GameLoad._vlBosMt[0])
			{
				if (!flag3)
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[1];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Reward " + array6[2] + " coin";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Complete sell " + array6[1] + " magic bottle";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					gameObject.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(gameObject.name);
						}
					});
					gameObject.GetComponent<Button>().enabled = true;
					array2[num3] = gameObject;
					num3++;
				}
				else
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[2];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Complete sell " + array6[1] + " magic bottle";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					array4[num5] = gameObject;
					num5++;
				}
				gameObject.transform.GetChild(2).gameObject.SetActive(false);
				gameObject.name = "1-" + num2 + "-" + array6[0] + "-" + array6[2];
			}
			else
			{
				gameObject.transform.GetComponent<Image>().sprite = bgIcon[0];
				gameObject.transform.GetChild(0).GetComponent<Text>().text = "Finish sell " + array6[1] + " magic bottle";
				gameObject.transform.GetChild(1).GetComponent<Text>().text = "Reward " + array6[2] + " coin";
				gameObject.transform.GetChild(2).GetComponent<Text>().text = GameLoad._vlBosMt[0] + " / " + array6[1] + " magic bottle";
				gameObject.name = "0-" + num2 + "-" + array6[0] + "-" + array6[2];
				array3[num4] = gameObject;
				num4++;
			}
			arTabDo[num2] = gameObject;
			num2++;
		}
		for (int m = 0; m < GameLoad._questMter.Length; m++)
		{
			bool flag4 = false;
			string[] array7 = GameLoad._questMter[m].Split(char.Parse(","));
			if (flag)
			{
				for (int n = 0; n < array.Length; n++)
				{
					if (array7[0] == array[n])
					{
						flag4 = true;
						n = 100;
					}
				}
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(prImIcon);
			if (int.Parse(array7[1]) <= GameLoad._vlBosMt[1])
			{
				if (!flag4)
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[1];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Reward " + array7[2] + " coin";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Complete kill " + array7[1] + " monster";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[0];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[0];
					gameObject.GetComponent<Button>().onClick.AddListener(delegate
					{
						if (!_onClk)
						{
							_onClk = true;
							xetClick(gameObject.name);
						}
					});
					gameObject.GetComponent<Button>().enabled = true;
					array2[num3] = gameObject;
					num3++;
				}
				else
				{
					gameObject.GetComponent<Image>().sprite = bgIcon[2];
					gameObject.transform.GetChild(0).GetComponent<Text>().text = "Complete kill " + array7[1] + " monster";
					gameObject.transform.GetChild(1).GetComponent<Text>().text = "Done!";
					gameObject.transform.GetChild(0).GetComponent<Text>().color = clText[1];
					gameObject.transform.GetChild(1).GetComponent<Text>().color = clText[1];
					array4[num5] = gameObject;
					num5++;
				}
				gameObject.transform.GetChild(2).gameObject.SetActive(false);
				gameObject.name = "1-" + num2 + "-" + array7[0] + "-" + array7[2];
			}
			else
			{
				gameObject.transform.GetComponent<Image>().sprite = bgIcon[0];
				gameObject.transform.GetChild(0).GetComponent<Text>().text = "Finish kill " + array7[1] + " monster";
				gameObject.transform.GetChild(1).GetComponent<Text>().text = "Reward " + array7[2] + " coin";
				gameObject.transform.GetChild(2).GetComponent<Text>().text = GameLoad._vlBosMt[1] + " / " + array7[1] + " monster";
				gameObject.name = "0-" + num2 + "-" + array7[0] + "-" + array7[2];
				array3[num4] = gameObject;
				num4++;
			}
			arTabDo[num2] = gameObject;
			num2++;
		}
		if (num3 > 0)
		{
			for (int num6 = 0; num6 < num3; num6++)
			{
				array2[num6].transform.SetParent(boxTab.transform);
				array2[num6].transform.localScale = Vector3.one;
			}
		}
		if (num4 > 0)
		{
			for (int num7 = 0; num7 < num4; num7++)
			{
				array3[num7].transform.SetParent(boxTab.transform);
				array3[num7].transform.localScale = Vector3.one;
			}
		}
		if (num5 > 0)
		{
			for (int num8 = num5 - 1; num8 >= 0; num8--)
			{
				array4[num8].transform.SetParent(boxTab.transform);
				array4[num8].transform.localScale = Vector3.one;
			}
		}
		if (num < 4)
		{
			num = 4;
		}
		boxTab.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 155 * num);
		boxTab.transform.localPosition = new Vector3(0f, -(155 * num / 2), 0f);
	}

	private void xetClick(string nameBt)
	{
		string[] array = nameBt.Split(char.Parse("-"));
		if (int.Parse(array[0]) == 1)
		{
			arTabDo[int.Parse(array[1])].GetComponent<Button>().enabled = false;
			arTabDo[int.Parse(array[1])].GetComponent<Image>().sprite = bgIcon[2];
			arTabDo[int.Parse(array[1])].transform.GetChild(1).GetComponent<Text>().text = "Done!";
			arTabDo[int.Parse(array[1])].transform.GetChild(0).GetComponent<Text>().color = clText[1];
			arTabDo[int.Parse(array[1])].transform.GetChild(1).GetComponent<Text>().color = clText[1];
			if (PlayerPrefs.GetString(GameLoad._FINISH_QUEST) != string.Empty)
			{
				PlayerPrefs.SetString(GameLoad._FINISH_QUEST, PlayerPrefs.GetString(GameLoad._FINISH_QUEST) + "," + array[2]);
			}
			else
			{
				PlayerPrefs.SetString(GameLoad._FINISH_QUEST, PlayerPrefs.GetString(GameLoad._FINISH_QUEST) + array[2]);
			}
			FScript._play(AudioCtr.instance.xongNhiemVu);
			PlayerPrefs.SetInt(GameLoad._COIN, PlayerPrefs.GetInt(GameLoad._COIN) + int.Parse(array[3]));
			PopupCtr.instance.callNotifyPn("You receive " + array[3] + " coin!");
			GamePlay.instance.setTx(4);
			GamePlay.instance.checkQuest();
		}
		_onClk = false;
	}
}
