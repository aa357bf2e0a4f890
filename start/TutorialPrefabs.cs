// The start's tutorial prefabs, which the code loads from Resources ("Tutorial/<name>"; the prefab files are not in the
// tree): blank placeholders, one per kind of step the TUTORIAL STEPS sheet names, and the guide's container. And the
// step manager that shows them, which the menu and the tutorial match scenes hold.
using UnityEngine;
using static SceneKit;

public static partial class Program
{
	/// <summary>The folder of the tutorial prefabs (the step manager joins a step's prefab name to it).</summary>
	const string TutorialFolder = "Tutorial/";

	/// <summary>The inactive root in no scene that holds the Resources prefabs, so they wake only in their clones.</summary>
	static Transform resourcesRoot;

	/// <summary>
	/// The tutorial prefabs: the guide's container (a tap on it, its "raycastable", goes on when the step lets it), a
	/// text the player taps away ("TextStep", its "EndStep" button) or reads while acting ("TextHint"), the masks over
	/// the button a step waits for ("ButtonMask", and "StrongboxButtonMask", which goes on by itself when no strongbox is
	/// ready), the name entry ("NameInput": its field wired as the menu's name popup's, OnPressConfirmNickName) and
	/// a pointer that goes with its step ("Arrow").
	/// </summary>
	static void RegisterTutorialPrefabs()
	{
		ResourcePrefab<PeddlerContainer>("PeddlerContainer", p => Set(p, "raycastable", Button("raycastable", p.transform, p.EndStep).gameObject));
		ResourcePrefab<TutorialTextStep>("TextStep", t => Button("EndStep", t.transform, t.EndStep));
		ResourcePrefab<TutorialTextStep>("TextHint");
		ResourcePrefab<TutorialButtonStep>("ButtonMask");
		ResourcePrefab<TutorialStrongboxButtonStep>("StrongboxButtonMask");
		ResourcePrefab<TutorialNameInputStep>("NameInput", NameInput);
		ResourcePrefab<DestroyOnTutorialStepCompleted>("Arrow");
	}

	/// <summary>Registers the builder of the Resources prefab TutorialFolder + <paramref name="name"/>: one component, its fields set and the rest filled.</summary>
	static void ResourcePrefab<T>(string name, System.Action<T> set = null) where T : Component
	{
		UnityEngine.EngineLoop.RegisterPrefab(TutorialFolder + name, () =>
		{
			if (resourcesRoot == null)
			{
				resourcesRoot = Object("Resources").transform;
				UnityEngine.Object.DontDestroyOnLoad(resourcesRoot.gameObject);
			}
			T prefab = Add(Object(name, resourcesRoot), set);
			Fill(prefab);
			return prefab.gameObject;
		});
	}

	/// <summary>The tutorial's step manager, on its own canvas, where the steps' prefabs and the guide show.</summary>
	static TutorialTextStepManager TutorialSteps()
	{
		return Make<TutorialTextStepManager>("TutorialTextStepManager", null, m =>
		{
			Add<Canvas>(m.gameObject);
			Set(m, "prefabFolder", TutorialFolder);
			Set(m, "peddlerContainerLocation", TutorialFolder + "PeddlerContainer");
			Set(m, "containerParent", m.transform);
		});
	}
}
