using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Renders one player's view into a RawImage through a render texture sized to the screen width,
/// and keeps a registry of live cameras keyed by player index.
/// </summary>
public class CameraPivotter : MonoBehaviour {
	//--------
	//Fields
	//--------
	private Camera _camera;

	/// <summary>
	/// This is static, so the registry is shared by every instance; each player index maps to at
	/// most one camera.
	/// </summary>
	private static Dictionary<int,CameraPivotter> aliveCameras = new Dictionary<int,CameraPivotter>();

	private UnityEngine.UI.RawImage rawImage;

	private RenderTexture customRenderTexture;

	[SerializeField]
	private Color[] playerColors;

	// Cached Data
	private int cachedScreenWidth;
	private int cachedPlayerIndex;

	// Unity Events
	private void Awake () {
		this._camera = GetComponent<Camera>();
		// The camera stays off until StartRenderingToRawImage binds a target, so it never draws to
		// the screen.
		this._camera.enabled = false;
		this.transform.position += new Vector3(0.050f,0.0f,0.0f);
	}

	private void OnDestroy() {
		// This removes the entry only when it still points at this camera, so a newer camera
		// registered at the same index is kept.
		CameraPivotter registered;
		if(CameraPivotter.aliveCameras.TryGetValue(this.cachedPlayerIndex, out registered) && registered == this) {
			CameraPivotter.aliveCameras.Remove(this.cachedPlayerIndex);
		}
	}

	//-----------
	//Methods
	//-----------
	public void SetRenderTexture(int playerIndex) {
		// A later call for the same index replaces the earlier camera in the registry.
		if(aliveCameras.ContainsKey(playerIndex)) {
			aliveCameras.Remove(playerIndex);
		}
		aliveCameras.Add(playerIndex,this);
		this.cachedPlayerIndex = playerIndex;

		this._camera.clearFlags = CameraClearFlags.SolidColor;
		// playerIndex must be within playerColors, or this throws.
		this._camera.backgroundColor = this.playerColors[playerIndex];
	}

	// Update
	private void Update() {
		// A null texture means rendering has not started or Cleanup has already run.
		if(this.customRenderTexture != null) {
			bool screenWidthChanged = this.UpdateScreenWidth();
			if(screenWidthChanged) {
				// Rebinds both the RawImage and the camera to the new texture before releasing the
				// old one.
				RenderTexture oldRenderTexture = this.customRenderTexture;
				this.customRenderTexture = this.GenerateNewRenderTexture();
				this.rawImage.texture = this.customRenderTexture;
				this._camera.targetTexture = this.customRenderTexture;
				oldRenderTexture.Release();
			}
		}

		if(this._camera.enabled) {
			// Camera slowly moves to the left while rendering
			transform.position += new Vector3(-0.005f * Time.unscaledDeltaTime,0.0f,0.0f);
		}
	}

	public void StartRenderingToRawImage(UnityEngine.UI.RawImage rawImage) {
		this.rawImage = rawImage;

		// Get Custom Rect Data
		this.UpdateScreenWidth();
		this.customRenderTexture = this.GenerateNewRenderTexture();
		this.rawImage.texture = customRenderTexture;

		// Bind RenderTexture
		this._camera.targetTexture = customRenderTexture;

		// Turn on camera
		this._camera.enabled = true;
	}

	public void StopRendering() {
		// Turn off camera
		this._camera.enabled = false;
	}

	public void Cleanup() {
		if(this.customRenderTexture != null) {
			this.customRenderTexture.Release();
			this.customRenderTexture = null;
		}

		// Destroy Self
		GameObject.Destroy(this.gameObject);
	}

	// Screen Width
	private bool UpdateScreenWidth() {
		int screenWidth = Screen.width;

		if(this.cachedScreenWidth != screenWidth) {
			this.cachedScreenWidth = screenWidth;
			return true;
		}
		return false;
	}

	private RenderTexture GenerateNewRenderTexture() {
		// Custom RenderTexture Generation, because the viewport is auto calculated instead of static
		// Renderers behind it might take its height, therefore creating a blurry effect

		float height = 68.0f / 225.59f; // Heights measured in .psd
		int width = this.cachedScreenWidth; // Take the whole width
		// Keeps the 68:225.59 aspect; for example a width of 1080 gives a height of 326.
		int heightAsInt = Mathf.RoundToInt(height * width); // New Height

		RenderTexture renderTexture = new RenderTexture(width,heightAsInt,16,RenderTextureFormat.ARGB32);

		return renderTexture;
	}

	// Indexed Cameras

	public static CameraPivotter GetByPlayerIndex(int playerIndex) {
		if(CameraPivotter.aliveCameras.ContainsKey(playerIndex)) {
			return CameraPivotter.aliveCameras[playerIndex];
		}
		return null;
	}
}
