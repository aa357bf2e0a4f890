// Stand-in for Unity's UI canvas group (UnityEngine.CanvasGroup): alpha, interactable and blocksRaycasts for a
// whole subtree. An enabled group with interactable or blocksRaycasts off stops presses on everything below it.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;

		/// <summary>The opacity of the subtree, kept between 0 and 1.</summary>
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

		/// <summary>False when an enabled CanvasGroup on <paramref name="t"/> or up its parents is not interactable.</summary>
		internal static bool AllowsInteraction(Transform t)
		{
			return AllGroups(t, g => g.interactable);
		}

		/// <summary>False when an enabled CanvasGroup on <paramref name="t"/> or up its parents does not block raycasts
		/// (so pointers pass through the subtree).</summary>
		internal static bool AllowsRaycasts(Transform t)
		{
			return AllGroups(t, g => g.blocksRaycasts);
		}

		private static bool AllGroups(Transform t, System.Func<CanvasGroup, bool> allows)
		{
			for (; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !allows(group))
						return false;
				}
			}
			return true;
		}
	}
}
