/*
 * Caches integer IDs for animator parameters, layers and shader properties, computed once when the
 * class is first used, so callers avoid repeated string lookups.
 */
using UnityEngine;

public static class ObverenHash
{
	public static readonly int ANIMATION_CHEST_OPEN = Animator.StringToHash ("open");
	/// <summary>
	/// Hashes the same parameter name as the chest entry, so both values are equal.
	/// </summary>
	public static readonly int ANIMATION_DETONATOR_OPEN = Animator.StringToHash ("open");

	/// <summary>
	/// NameToLayer gives -1 for a layer name that is not defined in the project's layer settings.
	/// </summary>
	public static readonly int LAYER_BOARDOBJECT = LayerMask.NameToLayer ("BoardObject");
	public static readonly int LAYER_TILES = LayerMask.NameToLayer ("Tiles");
	public static readonly int LAYER_MOUSE = LayerMask.NameToLayer ("MouseWorldPosition");
	public static readonly int LAYER_ACTIONBUTTON = LayerMask.NameToLayer ("ActionButton");
	public static readonly int SHADER_COLOR = Shader.PropertyToID ("_Color");
	public static readonly int SHADER_TINTCOLOR = Shader.PropertyToID ("_TintColor");
	public static readonly int SHADER_REALTIME = Shader.PropertyToID ("_RealTime");
	public static readonly int SHADER_RECTOBJECTTOWORLD = Shader.PropertyToID ("rect_ObjectToWorld");
	public static readonly int SHADER_RECTWORLDTOOBJECT = Shader.PropertyToID ("rect_WorldToObject");
	public static readonly int SHADER_SHEENANIMATION = Shader.PropertyToID ("_SheenAnim");


}
