using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindowAvatar : MonoBehaviour
{
    private AvatarMessage message = new AvatarMessage();

    public void ChangeAvatar()
    {
        // The avatar number is the pressed button's name, so button names must be integers.
        int numAvatar = int.Parse(UIButton.current.name);
        message.avatar = numAvatar;
        Menu.component.SendOnServer(message);
    }
}
