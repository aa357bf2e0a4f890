/*
 * Draws a filled ellipse the size of the rect, centred on its local origin, as a triangle fan with
 * resolution segments. It reports every raycast point as a hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sunburst : MaskableGraphic
{
	public override bool Raycast(Vector2 sp, Camera eventCamera)
	{
		return true;
	}

	[SerializeField]
	private int resolution = 16;

	protected override void Awake()
	{
		base.Awake();

		cachedZeroVector2 = Vector2.zero;
		cachedZeroVector3 = Vector3.zero;
	}

	private Vector2 cachedZeroVector2;

	private Vector3 cachedZeroVector3;

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();

		vh.AddVert(cachedZeroVector3, this.color, cachedZeroVector2);

		// Adds resolution + 1 rim vertices so the last one repeats the first angle and closes the
		// fan. A resolution of 16 gives 17 rim vertices and 16 triangles.
		for(int it = 0; it < resolution + 1; ++it)
		{
			float factor = (float) it / resolution;

			float angle = factor * Mathf.PI * 2.0f;

			// Rim radii are half the width and half the height. The UV x is 1 on the rim and 0 at
			// the centre, and the UV y runs from 0 to 1 around the ellipse.
			vh.AddVert( 
				new Vector3(
					Mathf.Cos(angle) * base.rectTransform.sizeDelta.x,
					Mathf.Sin(angle) * base.rectTransform.sizeDelta.y
				) * 0.5f, 
				this.color, 
				new Vector2(1.0f, factor)
			);
		}

		for (int it = 0; it < resolution; ++ it)
		{
			// Vertex 0 is the centre, so triangle it joins rim vertices it + 1 and it + 2.
			vh.AddTriangle(0, it + 1, it + 2);
		}

	}
}
