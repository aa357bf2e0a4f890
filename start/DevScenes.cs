// The start's scene builders for the debug console's developer scenes: BOPreviewer (the board-object previewer,
// PreviewerOpen) and DailyQuestsTestScene (the daily quests' test list, DailyQuestsTestOpen / DailyQuestsTestClose).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static partial class Program
{
	/// <summary>The cells of the quest test list: one per daily quest slot (the SETTINGS sheet's Battle Pass Int Slots Count).</summary>
	const int QuestCells = 3;

	static void RegisterDevScenes()
	{
		// The quest list's replace button replaces the chosen quest; a cell's button chooses it.
		ButtonHandlers["QuestList.replaceQuestButton"] = "OnPressReplaceQuest";
		IndexedHandlers["QuestList.OnPressCellView"] = QuestCells;
		Register("BOPreviewer", BuildPreviewer);
		Register("DailyQuestsTestScene", BuildQuestsTest);
	}

	/// <summary>
	/// BOPreviewer: the board-object loader (with the place where the object stands), the action visualizers its
	/// pieces take, the lighting settings, the event system and the previewer's UI: its buttons show and hide its panels, which start hidden (as does the view shown
	/// while all are hidden) and list buttons made from the button prefab (with its label): the maps' lighting, the
	/// classes, hazards, helpers and obstacles whose bundles exist, the loaded object's animations.
	/// </summary>
	static void BuildPreviewer()
	{
		var eventSystem = Make<EventSystem>("EventSystem");
		var actionVisuals = ActionVisuals();
		var loader = Shared(Make<BOPreviewerBoardObjectLoader>("BOPreviewerBoardObjectLoader"));
		var lighting = Shared(Make<BOPreviewerLightingSettings>("BOPreviewerLightingSettings"));
		Shared(Prefab<Button>("buttonPrefab", b => Add<Text>(Object("Text", b.transform))));
		var ui = Make<BOPreviewerUI>("BOPreviewerUI", null, u =>
		{
			u.lightSettingsView = Make<BOPreviewerMaps>("lightSettingsView", u.transform).gameObject;
			u.animationsView = Make<BOPreviewerAnimations>("animationsView", u.transform).gameObject;
			u.classesView = Make<BOPreviewerClasses>("classesView", u.transform).gameObject;
			u.hazardsView = Make<BOPreviewerHazards>("hazardsView", u.transform).gameObject;
			u.helpersView = Make<BOPreviewerHelpers>("helpersView", u.transform).gameObject;
			u.obstaclesView = Make<BOPreviewerObstacles>("obstaclesView", u.transform).gameObject;
		});
		foreach (GameObject hidden in new[] { ui.allHiddenView, ui.lightSettingsView, ui.cameraSettingsView, ui.animationsView, ui.classesView,
			ui.hazardsView, ui.helpersView, ui.obstaclesView, ui.suddenDeathsView })
			hidden.SetActive(false);
		Activate(eventSystem, actionVisuals, loader, lighting, Gui(ui));
	}

	/// <summary>
	/// DailyQuestsTestScene: the quest list on its canvas, a cell per quest slot (its container, the quest's text, which
	/// the console shows, its progress bar and its chosen mark), and the progress its add button gives.
	/// </summary>
	static void BuildQuestsTest()
	{
		var list = Make<QuestList>("QuestList", null, q =>
		{
			q.progressToAdd = 1f;
			for (int i = 0; i < QuestCells; i++)
			{
				GameObject cell = Object("Quest" + i, q.transform);
				q.cellViews.Add(new QuestList.QuestCell
				{
					container = cell,
					text = Echo(Add<Text>(Object("Text", cell.transform))),
					progress = Add<Image>(Object("Progress", cell.transform)),
					selectedContainer = Object("Selected", cell.transform),
				});
			}
		});
		Activate(Gui(list));
	}
}
