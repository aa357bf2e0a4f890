// Stand-in for CodeStage's Advanced FPS Counter (CodeStage.AdvancedFPSCounter), a debug overlay: there is no
// screen to draw on, so the counter keeps only its operation mode.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	public enum OperationMode
	{
		Disabled,
		Background,
		Normal
	}

	public class AFPSCounter : MonoBehaviour
	{
		private static AFPSCounter instance;

		/// <summary>The counter in the scene, added (and kept across scene loads) on first use.</summary>
		public static AFPSCounter Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("Advanced FPS Counter");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<AFPSCounter>();
				}
				return instance;
			}
		}

		public OperationMode OperationMode = OperationMode.Normal;
	}
}
