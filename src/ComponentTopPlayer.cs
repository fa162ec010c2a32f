/*
 * Shows one leaderboard row: nick, rating, avatar sprite, and a one-based rank whose marker colour
 * sets apart the top three.
 */
using UnityEngine;


public class ComponentTopPlayer : MonoBehaviour
{

    public UILabel labelRating;
    public UILabel labelName;
    public UILabel labelPosition;
    public UISprite spriteAvatar;
    public UISprite spritePos;
    public Color32 colorFirst = Color.yellow;
    public Color32 colorSecond = Color.red;
    public Color32 colorThird = new Color32(219,123,0,255);
    public Color32 colorOther = new Color32(165, 165, 165, 255);

	/// <summary>
	/// position is zero-based. 0 shows "1" with colorFirst, 1 gets colorSecond, 2 gets colorThird,
	/// and anything else, including negatives, gets colorOther. An avatar of 5 becomes the sprite
	/// "Avatar_small_5".
	/// </summary>
	public void SetData(DataTopPlayer data, int position)
    {
        labelName.text = data.nick;
        labelRating.text = data.rating.ToString();
        spriteAvatar.spriteName = "Avatar_small_" + data.avatar.ToString();
        labelPosition.text = (position + 1).ToString();
        if (position == 0)
        {
            spritePos.color = colorFirst;
        }
        else if (position == 2)
        {
            spritePos.color = colorThird;
        }
        else if (position == 1)
        {
            spritePos.color = colorSecond;
        }
        else
        {
            spritePos.color = colorOther;
        }
    }

}
