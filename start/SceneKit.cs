// The start's tools for laying out a scene as Unity would load it from its file: objects are made inactive, their
// components added and their serialized fields set, then the roots are activated, so Awake sees the fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Builds a scene's objects the way a scene file would hold them.</summary>
internal static class SceneKit
{
	const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>Project types that a placeholder field of an abstract type gets (the field's name names no subclass).</summary>
	internal static readonly Dictionary<Type, Type> ConcreteFor = new Dictionary<Type, Type>();

	/// <summary>Types whose placeholders are made inactive: views that their navigation shows when it pushes them.</summary>
	internal static readonly HashSet<Type> HiddenTypes = new HashSet<Type>();

	/// <summary>
	/// Types whose placeholders take no touches: they would react to presses on the art they sit on, which is missing
	/// (a CanvasGroup lets the touches through).
	/// </summary>
	internal static readonly HashSet<Type> UntouchableTypes = new HashSet<Type>();

	/// <summary>
	/// Fields that hold prefabs though their names don't say "prefab": "Type.field", or "Type.*" for every object
	/// field of the type.
	/// </summary>
	internal static readonly HashSet<string> PrefabFields = new HashSet<string>();

	/// <summary>Fields ("Type.field") that the scenes leave empty: the code sets them when it runs.</summary>
	internal static readonly HashSet<string> EmptyFields = new HashSet<string>();

	/// <summary>The content of assets whose blank form doesn't work: applied to each blank asset of the type.</summary>
	internal static readonly Dictionary<Type, Action<ScriptableObject>> AssetContent = new Dictionary<Type, Action<ScriptableObject>>();

	/// <summary>Asset types that a scene leaves unset when it has none (the code checks them for null).</summary>
	internal static readonly HashSet<Type> OptionalAssets = new HashSet<Type>();

	/// <summary>
	/// The buttons ("Type.field") that the scene wires to a handler, as the code never wires them itself: a method of
	/// the view, or ("field.Method") of the object in one of its fields. Such a handler gets no button of its own.
	/// </summary>
	internal static readonly Dictionary<string, string> ButtonHandlers = new Dictionary<string, string>();

	/// <summary>
	/// Press handlers ("Type.Method") whose button sits in the object of one of the view's fields (named here, or a
	/// path of fields "field.field"), which the view shows and hides, rather than on the view itself.
	/// </summary>
	internal static readonly Dictionary<string, string> HandlerPlaces = new Dictionary<string, string>();

	/// <summary>
	/// Press handlers ("Type.Method") taking an index, and how many buttons the scene wires to each: the first passes 0,
	/// the next 1, and so on (all named after the method, in their place in HandlerPlaces or on the view; where
	/// HandlerPlaces names several places, separated by commas, each button sits in the place of its index, the last
	/// place taking the rest).
	/// </summary>
	internal static readonly Dictionary<string, int> IndexedHandlers = new Dictionary<string, int>();

	/// <summary>Fields ("Type.field") whose objects sit in the object of another field of the view (named here), which the view shows and hides.</summary>
	internal static readonly Dictionary<string, string> FieldPlaces = new Dictionary<string, string>();

	/// <summary>Fields ("Type.field") whose objects the scene holds hidden until the view shows them.</summary>
	internal static readonly HashSet<string> HiddenFields = new HashSet<string>();

	/// <summary>Fields ("Type.field") whose objects sit in a container of their own ("fieldContainer"), which the code shows and hides.</summary>
	internal static readonly HashSet<string> ContainedFields = new HashSet<string>();

	/// <summary>Fields ("Type.field") whose placeholder objects also hold a component of another type (art that the code finds on them).</summary>
	internal static readonly Dictionary<string, Type> FieldParts = new Dictionary<string, Type>();

	/// <summary>Press handlers ("Type.Method") that the code keeps private and the scene wires all the same (their names say so).</summary>
	internal static readonly HashSet<string> PrivateHandlers = new HashSet<string>();

	/// <summary>A new object: a root of the scene being built (made inactive until Activate) or a child of <paramref name="parent"/>.</summary>
	public static GameObject Object(string name, Transform parent = null)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent == null)
			go.SetActive(false);
		else
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Adds a component and sets its fields (by the set action), before the object is active.</summary>
	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		set?.Invoke(component);
		return component;
	}

	/// <summary>
	/// A new object with one component, its fields set and the rest filled with placeholders (but those named in
	/// <paramref name="keepEmpty"/>, which the scene leaves empty).
	/// </summary>
	public static T Make<T>(string name, Transform parent = null, Action<T> set = null, params string[] keepEmpty) where T : Component
	{
		T component = Add(Object(name, parent), set);
		Fill(component, keepEmpty);
		return component;
	}

	/// <summary>Activates the roots in order: Awake and OnEnable run on their active objects.</summary>
	public static void Activate(params Component[] roots)
	{
		foreach (Component root in roots)
			root.gameObject.SetActive(true);
	}

	/// <summary>A serialized field of the object (public or [SerializeField], in its class or a base class).</summary>
	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, InstanceFields);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	/// <summary>Sets the serialized field <paramref name="name"/> of <paramref name="target"/>.</summary>
	public static void Set(object target, string name, object value)
	{
		Field(target.GetType(), name).SetValue(target, value);
	}

	/// <summary>
	/// Sizes the list or array field <paramref name="name"/> to <paramref name="count"/> entries, new ones for
	/// serializable values and empty ones for object references, which Fill then fills (the scene's slots).
	/// </summary>
	public static void Sized(object target, string name, int count)
	{
		FieldInfo f = Field(target.GetType(), name);
		Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		IList entries = f.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(f.FieldType);
		for (int i = 0; i < count; i++)
		{
			object entry = typeof(UnityEngine.Object).IsAssignableFrom(element) ? null : Activator.CreateInstance(element, true);
			if (f.FieldType.IsArray)
				entries[i] = entry;
			else
				entries.Add(entry);
		}
		f.SetValue(target, entries);
	}

	/// <summary>A button under <paramref name="parent"/> whose click calls <paramref name="onClick"/>, as the scene wires it.</summary>
	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button button = Add<Button>(Object(name, parent));
		if (onClick.Target is UnityEngine.Object)
			button.onClick.AddPersistentListener(onClick);
		else
			button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>The root that holds the prefabs of the scene being built.</summary>
	static Transform prefabRoot;

	/// <summary>The objects of the scene being built that its other objects refer to wherever they need one of that type.</summary>
	static readonly List<Component> shared = new List<Component>();

	/// <summary>Makes <paramref name="component"/> the one that fields of its type in the scene being built refer to.</summary>
	public static T Shared<T>(T component) where T : Component
	{
		shared.Add(component);
		return component;
	}

	/// <summary>Registers the builder of a scene: it runs each time the scene loads.</summary>
	public static void Register(string sceneName, Action build)
	{
		EngineLoop.RegisterScene(sceneName, () =>
		{
			prefabRoot = null;
			shared.Clear();
			build();
			prefabRoot = null;
			shared.Clear();
		});
	}

	/// <summary>
	/// A prefab of the scene being built: an object under the scene's inactive "Prefabs" root, so it wakes only in
	/// its clones.
	/// </summary>
	public static T Prefab<T>(string name, Action<T> set = null) where T : Component
	{
		T component = Add(Object(name, PrefabRoot()), set);
		Fill(component);
		return component;
	}

	/// <summary>A prefab of the scene being built that is a plain object (its parts are added under it).</summary>
	public static GameObject PrefabObject(string name)
	{
		return Object(name, PrefabRoot());
	}

	static Transform PrefabRoot()
	{
		if (prefabRoot == null)
			prefabRoot = Object("Prefabs").transform;
		return prefabRoot;
	}

	/// <summary>
	/// Fills the unset serialized fields of a component that art or other scene objects would fill: an object
	/// reference gets a blank placeholder object named after the field (holding a component of the field's type,
	/// itself filled in turn), an asset reference a blank asset, a list or array an empty one (the empty entries of
	/// one that is there are filled), a nested serializable value a new one. References to
	/// singletons stay empty (the scene's builder places each once); a field whose type is an ancestor on the way
	/// gets that ancestor, one whose type a shared object of the scene has gets that object.
	/// </summary>
	public static void Fill(Component component, params string[] keepEmpty)
	{
		Fill(component, component.transform, new List<Component> { component }, 0, keepEmpty);
		WireHandlers(component);
	}

	/// <summary>
	/// The buttons the scene wires to the component's press handlers: its buttons named in ButtonHandlers, and one
	/// button for each other public (or PrivateHandlers) parameterless OnPress... and OnClick... method (those in
	/// IndexedHandlers get theirs with their indices), named after the method, on the component's object or in the
	/// place HandlerPlaces names.
	/// </summary>
	static void WireHandlers(Component component)
	{
		if (IsEngineType(component.GetType()))
			return;
		var carried = new HashSet<string>();
		for (Type t = component.GetType(); !IsEngineType(t); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(InstanceFields))
			{
				if (!ButtonHandlers.TryGetValue(t.Name + "." + f.Name, out string handler))
					continue;
				string[] parts = handler.Split('.');
				if (parts.Length == 1)
					carried.Add(handler);
				var button = (Button)f.GetValue(component);
				if (button != null && button.onClick.GetPersistentEventCount() == 0)
					button.onClick.AddPersistentListener(Handler(parts.Length == 1 ? component : Field(t, parts[0]).GetValue(component), parts[parts.Length - 1]));
			}
		}
		var methods = new List<MethodInfo>(component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public));
		for (Type t = component.GetType(); !IsEngineType(t); t = t.BaseType)
			methods.AddRange(t.GetMethods(InstanceFields).Where(m => !m.IsPublic && PrivateHandlers.Contains(t.Name + "." + m.Name)));
		foreach (MethodInfo m in methods)
		{
			IndexedHandlers.TryGetValue(m.DeclaringType.Name + "." + m.Name, out int count);
			bool indexed = count > 0 && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(int);
			if (m.ReturnType != typeof(void) || (m.GetParameters().Length != 0 && !indexed) || IsEngineType(m.DeclaringType) || carried.Contains(m.Name)
				|| !(m.Name.StartsWith("OnPress", StringComparison.Ordinal) || m.Name.StartsWith("OnClick", StringComparison.Ordinal)))
				continue;
			HandlerPlaces.TryGetValue(m.DeclaringType.Name + "." + m.Name, out string placeFields);
			Transform[] places = Array.ConvertAll((placeFields ?? "").Split(','), fields => Place(component, fields));
			if (places[0].Find(m.Name) != null)
				continue;
			if (!indexed)
				Button(m.Name, places[0], (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), component, m));
			for (int i = 0; indexed && i < count; i++)
				Add<Button>(Object(m.Name, places[Math.Min(i, places.Length - 1)])).onClick.AddIntPersistentListener((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), component, m), i);
		}
	}

	/// <summary>The object at the end of a path of fields ("field.field") from the component, or the component's own (an empty path).</summary>
	static Transform Place(Component component, string fields)
	{
		if (fields.Length == 0)
			return component.transform;
		object holder = component;
		foreach (string field in fields.Split('.'))
			holder = Field(holder.GetType(), field).GetValue(holder);
		return holder is GameObject go ? go.transform : ((Component)holder).transform;
	}

	/// <summary>The parameterless method <paramref name="name"/> of <paramref name="target"/> (public or not, in its class or a base class).</summary>
	static UnityAction Handler(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, InstanceFields, null, Type.EmptyTypes, null);
			if (m != null)
				return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m);
		}
		throw new MissingMethodException(target.GetType().Name, name);
	}

	const int MaxDepth = 10;

	static void Fill(object holder, Transform parent, List<Component> path, int depth, string[] keepEmpty = null)
	{
		var later = new List<FieldInfo>();
		for (Type t = holder.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
		{
			if (IsEngineType(t))
				break;
			foreach (FieldInfo f in t.GetFields(InstanceFields))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
					continue;
				if ((keepEmpty != null && Array.IndexOf(keepEmpty, f.Name) >= 0) || EmptyFields.Contains(t.Name + "." + f.Name))
					continue;
				if (FieldPlaces.ContainsKey(t.Name + "." + f.Name))
					later.Add(f);
				else
					FillField(holder, f, parent, path, depth);
			}
		}
		// The fields whose objects sit in another field's object, each once that object is there.
		while (later.Count > 0)
		{
			FieldInfo f = later.Find(l => Container(holder, l) != null) ?? later[0];
			later.Remove(f);
			FillField(holder, f, Container(holder, f) ?? parent, path, depth);
		}
	}

	/// <summary>The object that FieldPlaces names for the field's object to sit in, once it is there.</summary>
	static Transform Container(object holder, FieldInfo f)
	{
		object container = Field(holder.GetType(), FieldPlaces[f.DeclaringType.Name + "." + f.Name]).GetValue(holder);
		return container is GameObject go && go != null ? go.transform : container is Component c && c != null ? c.transform : null;
	}

	static void FillField(object holder, FieldInfo f, Transform parent, List<Component> path, int depth)
	{
		string key = f.DeclaringType.Name + "." + f.Name;
		bool prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
			|| PrefabFields.Contains(key) || PrefabFields.Contains(f.DeclaringType.Name + ".*");
		object value = f.GetValue(holder);
		if (ContainedFields.Contains(key) && (value as UnityEngine.Object) == null)
			parent = Object(f.Name + "Container", parent).transform;
		object filled = FillValue(f.FieldType, value, f.Name, parent, path, depth, prefab);
		if (!ReferenceEquals(filled, value) || f.FieldType.IsValueType)
			f.SetValue(holder, filled);
		if (!ReferenceEquals(filled, value) && HiddenFields.Contains(key))
			(filled as GameObject ?? ((Component)filled).gameObject).SetActive(false);
		if (!ReferenceEquals(filled, value) && FieldParts.TryGetValue(key, out Type part))
			(filled as GameObject ?? ((Component)filled).gameObject).AddComponent(part);
	}

	/// <summary>
	/// The value a field (or an element of a list or array field, named after the field and its index) gets: see
	/// Fill. Elements already there are filled too, so a builder can size a list with empty entries.
	/// </summary>
	static object FillValue(Type type, object value, string name, Transform parent, List<Component> path, int depth, bool prefab)
	{
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			if ((UnityEngine.Object)value != null)
				return value;
			return Placeholder(type, name, prefab ? PrefabRoot() : parent, path, depth, prefab) ?? value;
		}
		if (type.IsArray)
		{
			if (type.GetArrayRank() != 1)
				return value;
			var array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
			for (int i = 0; i < array.Length; i++)
				array.SetValue(FillValue(type.GetElementType(), array.GetValue(i), name + i, parent, path, depth, prefab), i);
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			var list = (IList)value ?? (IList)Activator.CreateInstance(type);
			for (int i = 0; i < list.Count; i++)
				list[i] = FillValue(type.GetGenericArguments()[0], list[i], name + i, parent, path, depth, prefab);
			return list;
		}
		if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type) && depth < MaxDepth)
		{
			Fill(value, parent, path, depth + 1);
		}
		else if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
			&& !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth)
		{
			value = value ?? Activator.CreateInstance(type);
			if (!IsEngineType(type))
				Fill(value, parent, path, depth + 1);
		}
		return value;
	}

	static bool IsEngineType(Type t)
	{
		return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) || t.Namespace.StartsWith("System", StringComparison.Ordinal));
	}

	static UnityEngine.Object Placeholder(Type type, string name, Transform parent, List<Component> path, int depth, bool prefab)
	{
		if (type == typeof(GameObject))
			return Object(name, parent);
		if (typeof(Transform).IsAssignableFrom(type))
			return Object(name, parent).transform;
		if (typeof(ScriptableObject).IsAssignableFrom(type))
		{
			if (type.IsAbstract || OptionalAssets.Contains(type))
				return null;
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			asset.name = name;
			Fill(asset, parent, path, depth + 1);
			if (AssetContent.TryGetValue(type, out Action<ScriptableObject> content))
				content(asset);
			return asset;
		}
		if (type == typeof(Material))
			return new Material((Shader)null) { name = name };
		if (!typeof(Component).IsAssignableFrom(type))
			return null;
		foreach (Component ancestor in path)
		{
			if (type.IsInstanceOfType(ancestor))
				return ancestor;
		}
		Component sharedOne = shared.Find(c => type.IsInstanceOfType(c));
		if (sharedOne != null)
			return sharedOne;
		Type concrete = Concrete(type, name);
		if (concrete == null || IsSingleton(concrete) || (!IsEngineType(concrete) && depth >= MaxDepth))
			return null;
		GameObject go = Object(name, parent);
		Component component = go.AddComponent(concrete);
		if (!IsEngineType(concrete))
		{
			Fill(component, go.transform, new List<Component>(path) { component }, depth + 1);
			WireHandlers(component);
		}
		if (!prefab && HiddenTypes.Any(h => h.IsAssignableFrom(concrete)))
			go.SetActive(false);
		if (UntouchableTypes.Any(u => u.IsAssignableFrom(concrete)))
			go.AddComponent<CanvasGroup>().blocksRaycasts = false;
		return component;
	}

	/// <summary>The type itself, or for an abstract type the subclass the field's name names, its only subclass, or the one set in ConcreteFor.</summary>
	static Type Concrete(Type type, string fieldName)
	{
		if (!type.IsAbstract && !type.IsInterface)
			return type;
		if (ConcreteFor.TryGetValue(type, out Type chosen))
			return chosen;
		Type[] subclasses = type.Assembly.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToArray();
		Type named = subclasses.FirstOrDefault(t => string.Equals(t.Name, fieldName, StringComparison.OrdinalIgnoreCase));
		return named ?? (subclasses.Length == 1 ? subclasses[0] : null);
	}

	static bool IsSingleton(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(SingleSceneSingleton<>) || t.GetGenericTypeDefinition() == typeof(Singleton<>)))
				return true;
		}
		return false;
	}
}
