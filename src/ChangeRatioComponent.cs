/*
 * Resizes and places the minimap, chat and the third panel for the screen aspect ratio, at `Awake`
 * and whenever settings raise `updateRatio`. For example, 1920×1080 gives 1.78, which falls in the
 * last band and scales all three to 0.95.
 */
using UnityEngine;

public class ChangeRatioComponent : MonoBehaviour
{

    public Transform miniMapTransform;

    public Transform convTransform;

    public Transform chatTransform;

    private UIWidget widgetMap;

    private void Awake()
    {
        widgetMap = miniMapTransform.GetComponent<UIWidget>();
        SettingsModule.ComponentWindow.updateRatio += UpdateRatio;
        float ratio = (float)Screen.width / (float) Screen.height;
        UpdateRatio(ratio);
    }

    private void UpdateRatio(float newRatio)
    {
        Vector3 scale = Vector3.zero;
        // Bands are half-open. Anything below 1.2 or at 1.69 and above gets the default 0.95.
        if(newRatio >= 1.2f && newRatio < 1.3f)
        {
            scale =  Vector3.one * 0.63f;
        }
        else if(newRatio >= 1.3f && newRatio < 1.49f)
        {
            scale = Vector3.one * 0.71f;      
        }
        else if(newRatio >= 1.49f && newRatio < 1.59)
        {
            scale = Vector3.one * 0.8f;
        }
        else if(newRatio >= 1.59f && newRatio < 1.69f)
        {
            scale =  Vector3.one * 0.87f;
        }
        else
        {
            scale = Vector3.one * 0.95f;
        }
        convTransform.localScale = miniMapTransform.localScale = chatTransform.localScale = scale; 
        // With a 200-wide map at ratio 1.7, the chat sits 200 / 1.8 ≈ 111 to the right and the
        // other panel 100 to the left; both offsets grow in proportion to the ratio.
        chatTransform.localPosition = miniMapTransform.localPosition + Vector3.right * (widgetMap.width / 1.8f * (newRatio / 1.7f));
        convTransform.localPosition = miniMapTransform.localPosition - Vector3.right * (widgetMap.width / 2 * (newRatio / 1.7f));
    }

}
