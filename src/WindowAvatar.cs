/*
 * Sends the server an avatar change, taking the avatar number from the clicked NGUI button's name,
 * which must parse as an integer.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindowAvatar : MonoBehaviour
{
    private AvatarMessage message = new AvatarMessage();

    public void ChangeAvatar()
    {
        message.avatar = int.Parse(UIButton.current.name);
        Menu.component.SendOnServer(message);
    }
}
