// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, the base of the UI components, with the
// engine messages as protected virtuals that UI classes override.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		/// <summary>Enabled and on an object active in the hierarchy.</summary>
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
