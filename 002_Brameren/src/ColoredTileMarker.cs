/*
 * Tints each listed sprite with the given player's color while keeping each sprite's own alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColoredTileMarker : MonoBehaviour
{
	public List<SpriteRenderer> spritesToColor;

	public void ColorToPlayer(PlayerObject playerObject)
	{
		Color color = playerObject.playerData.playerColor;

		foreach (SpriteRenderer coloredSprite in spritesToColor)
		{
			// Only RGB is copied, so any alpha already set on a sprite survives the recolor.
			Color newColor = coloredSprite.color;
			newColor.r = color.r;
			newColor.g = color.g;
			newColor.b = color.b;
			coloredSprite.color = newColor;
		}
	}
}
