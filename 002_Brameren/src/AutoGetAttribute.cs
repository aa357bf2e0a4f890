/*
 * Marks a serialized field whose Component reference can be filled from the owning GameObject, its
 * children or its parents, chosen by the AutoGetType given to the attribute.
 * ExecuteAutoGetComponent takes the target object and the reflected field, picks the matching
 * search and writes the result through reflection. A non-negative arrayIndex fills one slot of an
 * array or list field instead of the whole field. Failed searches log a warning and leave the
 * field unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage (AttributeTargets.Field)]
public class AutoGetAttribute : UnityEngine.PropertyAttribute
{

	readonly AutoGetType type;

	public AutoGetAttribute (AutoGetType type)
	{
		this.type = type;
	}

	/// <summary>
	/// The label is the enum member's name, for example "GetInChildren".
	/// </summary>
	public string GetButtonText ()
	{

		return type.ToString ();
	}

	public void ExecuteAutoGetComponent (UnityEngine.Object target, FieldInfo field, int arrayIndex = -1)
	{
		Type type = field.FieldType;

		// Validate
		Component component = target as Component;
		// Targets that are not Components, such as ScriptableObjects, are ignored without a
		// warning.
		if (component == null) {
			return;
		}

		// Do
		switch (this.type) {
		// Only these three cases act; a value outside them leaves the field as it is.
		case AutoGetType.Get:
			Get (component, field, type, arrayIndex);
			break;
		case AutoGetType.GetInChildren:
			GetInChildren (component, field, type, arrayIndex);
			break;
		case AutoGetType.GetInParent:
			GetInParent (component, field, type, arrayIndex);
			break;
		}
	}

	void Get (Component target, FieldInfo field, Type fieldType, int arrayIndex = -1)
	{
		if (arrayIndex == -1) { // no array
			Component foundComponent = target.GetComponent (fieldType);
			if (foundComponent != null) {
				SetValue (target, field, foundComponent);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: Get was unable to find a component named \"" + fieldType + "\"");
			}
		} else { // in an array
			// For collections the search type is the element type: an array's element type, or the
			// type of the Item indexer for a type whose name starts with "List", so List<Collider>
			// gives Collider.
			if (fieldType.IsArray)
				fieldType = fieldType.GetElementType ();
			else if (fieldType.Name.StartsWith ("List"))
				fieldType = fieldType.GetProperty ("Item").PropertyType;

			Component[] components = target.GetComponents (fieldType);
			// arrayIndex picks the match at that position, so slot 2 receives the third component
			// found; with fewer matches only a warning is logged.
			if (arrayIndex < components.Length) {
				SetValueArray (target, field, components, arrayIndex);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: Get was unable to find a component named \"" + fieldType + "\" at index \"" + arrayIndex + "\"");
			}
		}
	}

	void GetInChildren (Component target, FieldInfo field, Type fieldType, int arrayIndex = -1)
	{
		if (arrayIndex == -1) { // no array
			// The true argument makes the search include inactive children.
			Component foundComponent = target.GetComponentInChildren (fieldType, true);
			if (foundComponent != null) {
				SetValue (target, field, foundComponent);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: GetInChildren was unable to find a component named \"" + fieldType + "\"");
			}
		} else { // in an array
			if (fieldType.IsArray)
				fieldType = fieldType.GetElementType ();
			else if (fieldType.Name.StartsWith ("List"))
				fieldType = fieldType.GetProperty ("Item").PropertyType;

			Component[] components = target.GetComponentsInChildren (fieldType, true);
			if (arrayIndex < components.Length) {
				SetValueArray (target, field, components, arrayIndex);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: Get was unable to find a component named \"" + fieldType + "\" at index \"" + arrayIndex + "\"");
			}
		}
	}

	void GetInParent (Component target, FieldInfo field, Type fieldType, int arrayIndex = -1)
	{
		if (arrayIndex == -1) { // no array
			Component foundComponent = target.GetComponentInParent (fieldType);
			if (foundComponent != null) {
				SetValue (target, field, foundComponent);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: GetInParent was unable to find a component named \"" + fieldType + "\"");
			}
		} else { // in an array
			if (fieldType.IsArray)
				fieldType = fieldType.GetElementType ();
			else if (fieldType.Name.StartsWith ("List"))
				fieldType = fieldType.GetProperty ("Item").PropertyType;

			Component[] components = target.GetComponentsInParent (fieldType);
			if (arrayIndex < components.Length) {
				SetValueArray (target, field, components, arrayIndex);
			} else {
				Debug.LogWarning ("ExecuteAutoGetComponent: Get was unable to find a component named \"" + fieldType + "\" at index \"" + arrayIndex + "\"");
			}
		}
	}

	static void SetValue (Component target, FieldInfo field, Component foundComponent)
	{
		// Assigns the whole field, so the field's type must accept the found component.
		field.SetValue (target, foundComponent);
	}

	static void SetValueArray (Component target, FieldInfo field, Component[] foundComponents, int arrayIndex)
	{
		Component component = foundComponents [arrayIndex];
		// Writes into the collection the field already holds, so it must exist and have at least
		// arrayIndex + 1 elements; otherwise the indexer throws.
		IList obj = (IList)field.GetValue (target);
		obj [arrayIndex] = component;
	}
}
