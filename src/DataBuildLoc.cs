/*
 * Plain holder for a byte grid position and an int duration.
 */
using UnityEngine;

public class DataBuildLoc
{
    public byte x;
    public byte y;
    public int duration;
}
