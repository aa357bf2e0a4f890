/*
 * A List<T> that raises onAdd and onRemove after Add, Remove and RemoveAt, and onPreClear before
 * Clear. These methods hide rather than override List<T> members, so calls through a List<T> or
 * IList<T> reference, or through AddRange or Insert, raise no events.
 */
using System.Collections.Generic;

public class EventList<T> : List<T> {
	public delegate void ListEvent();
	public delegate void ListItemEvent(T item);

	public event ListItemEvent onAdd;
	void TriggerOnAdd(T item) {
		if (onAdd != null) {
			onAdd(item);
		}
	}
	public event ListItemEvent onRemove;
	void TriggerOnRemove(T item) {
		if (onRemove != null) {
			onRemove(item);
		}
	}
	public event ListEvent onPreClear;
	void TriggerOnClear() {
		if (onPreClear != null) {
			onPreClear();
		}
	}

	public new void Add(T item) {
		base.Add(item);
		TriggerOnAdd(item);
	}
	public new void Remove(T item) {
		// The result of base.Remove is ignored, so onRemove fires even when the item was not in
		// the list.
		base.Remove(item);
		TriggerOnRemove(item);
	}
	public new void RemoveAt(int index) {
		T item = this[index];
		base.RemoveAt(index);
		TriggerOnRemove(item);
	}
	public new void Clear() {
		// onPreClear is raised before base.Clear, so handlers still see the items.
		TriggerOnClear();
		base.Clear();
	}
}
