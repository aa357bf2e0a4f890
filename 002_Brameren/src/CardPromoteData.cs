/*
 * Plain data for one promotion entry: localization keys, a sprite or texture choice, optional
 * from/to values and divider flag.
 */
using UnityEngine;

public class CardPromoteData
{
    public string categoryName;
    public string itemName;
    public string description;

    public bool isRawImage;
    public Texture2D rawImage;
    public Sprite sprite;

    public bool showFromToValue;
    public string leftValue;
    public string rightValue;

    public bool showDivider;
}
