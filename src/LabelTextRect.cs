/*
 * Each frame, shifts a label up by whole lines once its height exceeds maxLines lines; otherwise
 * it keeps the label at its start position.
 */
using UnityEngine;

public class LabelTextRect : MonoBehaviour
{
    public UILabel labelText;
    public int sizeLine;
    public int maxLines;

    private int countLines;
    private Vector3 startPosition;

    private Transform transformLabel;

    void Start()
    {
        transformLabel = labelText.transform;
        startPosition = transformLabel.localPosition;
    }

    void Update()
    {
        countLines = labelText.height / sizeLine;
        if (countLines > maxLines)
        {
            // Example: sizeLine 20 and height 120 give 6 lines. With maxLines 4, the label moves
            // up 20 × 3 = 60. Integer division drops partial lines.
            transformLabel.localPosition = startPosition + Vector3.up * sizeLine * (countLines - maxLines + 1);
        }
        else
        {
            transformLabel.localPosition = startPosition;
        }
    }
}
