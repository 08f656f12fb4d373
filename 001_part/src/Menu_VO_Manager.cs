/*
 * Awake finds the VOBundle on this object, gets the map of tables it returns for "vo_", then uses
 * reflection to assign each table to the public field with the same name. A field is matched only
 * by its exact name, so any field whose name has no key in that map keeps its default of null.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// The menu's voice lines, one table per character and moment (selected, new skin, item bought,
/// boost; each {"clipNames": …, "clipPaths": …}), filled by field name from the VOBundle on the
/// same object when it wakes. A table the bundle lacks stays null.
/// </summary>
[Serializable]
public class Menu_VO_Manager : MonoBehaviour
{
	public Dictionary<string, List<string>> vo_leo_character_selected;

	public Dictionary<string, List<string>> vo_raph_character_selected;

	public Dictionary<string, List<string>> vo_don_character_selected;

	public Dictionary<string, List<string>> vo_mike_character_selected;

	public Dictionary<string, List<string>> vo_dogpound_character_selected;

	public Dictionary<string, List<string>> vo_april_character_selected;

	public Dictionary<string, List<string>> vo_casey_character_selected;

	public Dictionary<string, List<string>> vo_leo_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_raph_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_don_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_mike_bought_a_new_skin;

	/// <summary>
	/// Field names are the lookup keys, so this one stays "dog" as spelled, unlike
	/// vo_dogpound_character_selected; renaming either field stops it from being filled.
	/// </summary>
	public Dictionary<string, List<string>> vo_dog_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_april_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_casey_bought_a_new_skin;

	public Dictionary<string, List<string>> vo_leo_bought_an_item;

	public Dictionary<string, List<string>> vo_raph_bought_an_item;

	public Dictionary<string, List<string>> vo_don_bought_an_item;

	public Dictionary<string, List<string>> vo_mike_bought_an_item;

	public Dictionary<string, List<string>> vo_dog_bought_an_item;

	public Dictionary<string, List<string>> vo_april_bought_an_item;

	public Dictionary<string, List<string>> vo_leo_boost_obtained;

	public Dictionary<string, List<string>> vo_raph_boost_obtained;

	public Dictionary<string, List<string>> vo_don_boost_obtained;

	public Dictionary<string, List<string>> vo_mike_boost_obtained;

	public Dictionary<string, List<string>> vo_dog_boost_obtained;

	public Dictionary<string, List<string>> vo_april_boost_obtained;

	public Dictionary<string, List<string>> vo_casey_boost_obtained;

	public virtual void Awake()
	{
		// GetComponent searches only this game object, not its parents or children.
		VOBundle bundle = (VOBundle)GetComponent(typeof(VOBundle));
		if (bundle == null)
		{
			Debug.LogError("Menu_VO_Manager: no VOBundle on " + name);
			// Returning here leaves every table null, so readers of these fields must allow for
			// null.
			return;
		}
		Dictionary<string, Dictionary<string, List<string>>> tables = bundle.GetDictionary("vo_");
		// For example, a key "vo_leo_boost_obtained" fills the field vo_leo_boost_obtained. Keys
		// without a matching field are ignored, and the field receives a reference to the bundle's
		// list map rather than a copy.
		foreach (var field in typeof(Menu_VO_Manager).GetFields())
		{
			if (tables.ContainsKey(field.Name))
				field.SetValue(this, tables[field.Name]);
		}
	}
}
