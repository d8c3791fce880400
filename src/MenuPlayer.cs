using ddNet.BaseLogic.Profile;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player entry of the new-game screen: the own profile, a guest, a computer player (with its
/// level) or a friend, shown with name and picture. NewGameManager seats these entries.
/// </summary>
public class MenuPlayer : MonoBehaviour
{
	public Text NameText;
	public RawImage Image;

	public bool Local { get; private set; }
	public bool AI { get; private set; }
	public int AILevel { get; private set; }
	public string Name { get; private set; }
	public FriendInfo FriendInfo { get; private set; }
	public string ImageUrl { get; private set; }

	public void Init(bool local, bool ai, int aiLevel, string name, FriendInfo friendInfo, string logoPath)
	{
		Local = local;
		AI = ai;
		AILevel = aiLevel;
		Name = name;
		FriendInfo = friendInfo;
		ImageUrl = logoPath;
		NameText.text = name;
		zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(logoPath).Done(tuple =>
		{
			if (Image != null)
			{
				Image.texture = tuple.Item2;
			}
		});
	}

	/// <summary>
	/// Gives a copy of this entry the same player.
	/// </summary>
	public void ValueCopy(MenuPlayer copy)
	{
		copy.Local = Local;
		copy.AI = AI;
		copy.AILevel = AILevel;
		copy.Name = Name;
		copy.FriendInfo = FriendInfo;
		copy.ImageUrl = ImageUrl;
		copy.NameText.text = Name;
		copy.Image.texture = Image.texture;
	}
}
