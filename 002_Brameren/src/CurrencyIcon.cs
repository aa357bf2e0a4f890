/*
 * Serializable record pairing one icon size tier with its drop-shadow and outline sprites.
 */
using System;

using UnityEngine;

using UnityEngine.UI;

[Serializable]
public class CurrencyIcon
{
    public Size size;
    
    public Sprite dropshadowSprite;
    public Sprite outlineSprite;

    public enum Size
    {
        x30,
        x40,
        x50,
        x60,
        x70,
        x80
    }

}
