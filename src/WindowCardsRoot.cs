/*
 * Base class holding shared timing and distance values for card windows; nothing here reads them.
 */
using UnityEngine;

public class WindowCardsRoot : ComponentObject
{
    protected float updateWindowTime = .1f;
    protected float distanceToRoot = 5f;
    protected float updateCardsTime = 0.33f;
    protected float ToStartUpdateCards = 1f;
}
