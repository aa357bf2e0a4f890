using System;
using UnityEngine;
using Xunit;

/// <summary>003's screen-area helper on the engine stand-in's camera projection.</summary>
public class EngineMathTests
{
	[Fact]
	public void ScreenRectOfAPanelThatFillsATurnedCamerasViewIsTheWholeScreen()
	{
		EngineLoop.Reset();
		// The camera stands 10 units out on x and looks back at the origin along -x.
		var camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(10f, 0f, 0f);
		camera.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		camera.fieldOfView = 60f;

		// A panel at the origin facing the camera, exactly as tall as the view 10 units away and as wide as the screen's aspect.
		var panel = (RectTransform)new GameObject("Panel", typeof(RectTransform)).transform;
		panel.rotation = Quaternion.Euler(0f, -90f, 0f);
		float height = 2f * 10f * (float)Math.Tan(Math.PI / 6);
		panel.sizeDelta = new Vector2(height * Screen.width / Screen.height, height);

		Rect screen = UIHelpers.GetScreenRect(panel, camera);

		Assert.Equal(0f, screen.xMin, 1);
		Assert.Equal(0f, screen.yMin, 1);
		Assert.Equal(Screen.width, screen.xMax, 1);
		Assert.Equal(Screen.height, screen.yMax, 1);
	}
}
