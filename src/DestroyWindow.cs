/*
 * Reuses one destroy message, whose coordinates SetCoordinate fills, and sends it to the server on
 * Destroy.
 */
using UnityEngine;

public class DestroyWindow : MonoBehaviour
{
    BuildDestroyMessage messageObject = new BuildDestroyMessage();

    public void Destroy()
    {
        WorkingMessage.server.SendOnServer(messageObject);
    }

    public void SetCoordinate(int x, int y)
    {
        messageObject.x = x;
        messageObject.y = y;
    }
}
