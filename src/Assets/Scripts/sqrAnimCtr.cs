/*
 * Plays Spine animations on the SkeletonAnimation found on the same object. setAnim maps an id to
 * an animation name, one-shot in one mode and looping in the other, and passes it to _runAnim,
 * which starts it on track 0. GenerateSkin and AddSkinEntries merge the attachments of a named
 * skin into one combined skin that is created on first use.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class sqrAnimCtr : MonoBehaviour
{
	private SkeletonAnimation skl;

	[SpineSkin("", "", true)]
	public string[] name_skin;

	private Skin mySkin;

	private void Awake()
	{
		skl = GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// With typ false, ids 1 to 9 pick a one-shot animation; with typ true, ids 1 to 6 pick a
	/// looping one; any other id leaves the name empty and nothing plays.
	/// </summary>
	public void setAnim(bool typ, int id)
	{
		string nameAnim = string.Empty;
		if (!typ)
		{
			switch (id)
			{
			case 1:
				nameAnim = "o1";
				break;
			case 2:
				nameAnim = "o2";
				break;
			case 3:
				nameAnim = "o3";
				break;
			case 4:
				nameAnim = "o4";
				break;
			case 5:
				nameAnim = "o5";
				break;
			case 6:
				nameAnim = "o6";
				break;
			case 7:
				nameAnim = "ostar";
				break;
			case 8:
				nameAnim = "odaulau";
				break;
			case 9:
				nameAnim = "obom";
				break;
			}
			if (nameAnim != string.Empty)
			{
				_runAnim(nameAnim, false, false);
			}
			return;
		}
		switch (id)
		{
		case 1:
			nameAnim = "monster1_color1";
			break;
		case 2:
			nameAnim = "monster1_color2";
			break;
		case 3:
			nameAnim = "monster1_color3";
			break;
		case 4:
			nameAnim = "monster1_color4";
			break;
		case 5:
			nameAnim = "monster1_color5";
			break;
		case 6:
			nameAnim = "monster1_color6";
			break;
		}
		if (nameAnim != string.Empty)
		{
			_runAnim(nameAnim, true, false);
		}
	}

	/// <summary>
	/// Resets timeScale to 1 and replaces whatever is running on track 0; when sw is set, ac is
	/// attached to the new entry's Complete event.
	/// </summary>
	public void _runAnim(string name, bool loop, bool sw)
	{
		skl.timeScale = 1f;
		if (sw)
		{
			skl.state.SetAnimation(0, name, loop).Complete += ac;
		}
		else
		{
			skl.state.SetAnimation(0, name, loop);
		}
	}

	private void ac(TrackEntry trackEntry)
	{
		skl.AnimationState.Complete -= ac;
	}

	/// <summary>
	/// The combined skin is created once and kept, so attachments from each call accumulate;
	/// resetting slots to setup pose and reapplying the state makes them visible at once.
	/// </summary>
	private void GenerateSkin(string nameSkin)
	{
		if (mySkin == null)
		{
			mySkin = new Skin("My Generated Skin");
		}
		SkeletonData skeletonData = skl.skeletonDataAsset.GetSkeletonData(false);
		AddSkinEntries(skeletonData.FindSkin(nameSkin), mySkin);
		Skeleton skeleton = skl.skeleton;
		skeleton.SetSkin(mySkin);
		skeleton.SetSlotsToSetupPose();
		skl.state.Apply(skeleton);
	}

	/// <summary>
	/// Copies every attachment; entries in destination with the same key are overwritten by source.
	/// </summary>
	private static void AddSkinEntries(Skin source, Skin destination)
	{
		Dictionary<Skin.AttachmentKeyTuple, Attachment> attachments = source.Attachments;
		Dictionary<Skin.AttachmentKeyTuple, Attachment> attachments2 = destination.Attachments;
		foreach (KeyValuePair<Skin.AttachmentKeyTuple, Attachment> item in attachments)
		{
			attachments2[item.Key] = item.Value;
		}
	}
}
