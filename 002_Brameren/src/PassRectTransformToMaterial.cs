/*
 * Each frame, builds a matrix from the graphic's size-normalized rect space into canvas-local
 * space, along with its inverse, and writes both into the graphic's rendering material. Init finds
 * the canvas, the graphic and both rect transforms: at Start in play mode, and on validation or
 * reset in the editor. Update does nothing until all four references exist. It also skips the
 * material writes when the matrix equals last frame's.
 */
using UnityEngine;
using UnityEngine.UI;

// Synchronizes the mesh in the rectTransform with the material
// responsible for the visual effect for it.
[ExecuteInEditMode]
public class PassRectTransformToMaterial : MonoBehaviour
{
	/// <summary>
	/// Last matrix sent to the material, compared each frame so unchanged frames skip the writes.
	/// </summary>
	Matrix4x4 rect_ObjectToWorld;
	Matrix4x4 rect_WorldToObject;

	Material MaterialForRendering
	{
		get
		{
			// Outside play mode the material is re-read on every access. In play mode the first
			// non-null result is reused.
			if (cachedMaterialForRendering == null || !Application.isPlaying)
			{
				cachedMaterialForRendering = graphic.materialForRendering;
			}

			return cachedMaterialForRendering;
		}
	}

	[SerializeField, ReadOnly]
	Canvas canvas;
	[SerializeField, ReadOnly]
	RectTransform canvasRectTrans;

	[SerializeField, ReadOnly]
	UnityEngine.UI.Graphic graphic;

	[SerializeField, ReadOnly]
	private RectTransform rectTrans;

	private Material cachedMaterialForRendering;

    private void Start()
    {
        Init();
    }

    private void OnEnable()
	{
		// A computed matrix keeps 1 in its bottom-right element, so it never equals these zeroed
		// values. The first Update after enabling therefore always writes the material.
		rect_ObjectToWorld = new Matrix4x4();
		rect_WorldToObject = new Matrix4x4();
	}

    private void OnValidate()
    {
        if (!Application.isPlaying)
        {
            Init();
        }
    }

    private void Reset()
    {
        if (!Application.isPlaying)
        {
            Init();
        }
    }
    private void Init()
    {
        if (canvas == null)
        {
            // The search includes inactive objects. The first entry is the nearest canvas,
            // starting with this object's own.
            Canvas[] components = GetComponentsInParent<Canvas>(true);
            if (components != null && components.Length > 0)
            {
                canvas = components [0];
            }
        }

        if (canvasRectTrans == null && canvas != null)
        {
            canvasRectTrans = canvas.GetComponent<RectTransform>();
        }

        if (graphic == null)
        {
            graphic = GetComponent<Graphic>();
        }

        if (rectTrans == null)
        {
            rectTrans = GetComponent<RectTransform>();
        }

        // Missing references are reported only in play mode. In the editor Update simply skips.
        if (Application.isPlaying)
        {
            if (graphic == null || canvas == null || rectTrans == null || canvasRectTrans == null)
            {
                Debug.LogError("PassRectTransformToMaterial::Prerequisites for sheen effect are not met"  , this);
            }
        }
    }

    private void Update()
    {
		if (graphic == null || canvas == null || rectTrans == null || canvasRectTrans == null)
		{
			return;
		}

		Matrix4x4 oldObjectToWorldMatrix = rect_ObjectToWorld;

		// Composes this rect's local-to-world with the canvas's world-to-local, which maps
		// rect-local points to canvas-local points.
		rect_ObjectToWorld = canvasRectTrans.worldToLocalMatrix * rectTrans.localToWorldMatrix; 

		// Scaling the X basis column by width and the Y column by height makes unit coordinates
		// span the rect. With width 200, local x 0.5 maps where local x 100 did before.
		rect_ObjectToWorld.m00 *= rectTrans.rect.width;
		rect_ObjectToWorld.m10 *= rectTrans.rect.width;
		rect_ObjectToWorld.m20 *= rectTrans.rect.width;

		rect_ObjectToWorld.m01 *= rectTrans.rect.height;
		rect_ObjectToWorld.m11 *= rectTrans.rect.height;
		rect_ObjectToWorld.m21 *= rectTrans.rect.height;

		// If position, size and canvas are unchanged, the matrix is equal, so the inverse and both
		// material writes are skipped.
		if (oldObjectToWorldMatrix == rect_ObjectToWorld)
		{
			return;
		}

		rect_WorldToObject = rect_ObjectToWorld.inverse; 

		MaterialForRendering.SetMatrix(ObverenHash.SHADER_RECTOBJECTTOWORLD, rect_ObjectToWorld);
		MaterialForRendering.SetMatrix(ObverenHash.SHADER_RECTWORLDTOOBJECT, rect_WorldToObject);
    }
}
