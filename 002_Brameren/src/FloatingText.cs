/*
 * Shows a text mesh that drifts by movespeed per second and destroys itself once timeTillDisappear
 * runs out, invoking the callback given at creation when the object is destroyed.
 */
using System;

using UnityEngine;

public class FloatingText : MonoBehaviour
{
	[HideInInspector]
	public float timeTillDisappear;
	[HideInInspector]
	public Vector3 movespeed;

	public TextMesh textMesh;
	
	private Action callback;

	private void Awake()
	{
		textMesh = GetComponent<TextMesh>();
	}

	private void Update()
	{
		transform.position += movespeed * Time.deltaTime;
		timeTillDisappear -= Time.deltaTime;

		if (timeTillDisappear <= 0)
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		callback();
	}

	/// <summary>
	/// Clones the referenced prefab; movespeed is not set here, so it keeps the prefab's value
	/// unless the caller assigns it.
	/// </summary>
	public static FloatingText Instantiate(Action callback, string text, float timeTillDisappear = 2.0f)
	{
		FloatingText floatingText = Instantiate(ActionVisualReferencer.FloatingText);
		floatingText.timeTillDisappear = timeTillDisappear;
		floatingText.textMesh.text = text;
		floatingText.callback = callback;
		return floatingText;
	}
}
