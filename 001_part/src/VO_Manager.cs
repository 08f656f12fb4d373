/*
 * Loads voice-over line tables for the selected character and for the Baxter enemy, from asset
 * bundles through BundleDownloader or from Resources. It stores them in the public vo_ dictionary
 * fields by reflection. Start calls Init, which picks the language prefix and character name,
 * builds the prefab path, hands the prefab's VOBundle to InitVO, then does the same for Baxter
 * through LoadBaxter. Each InitVO call fills only the fields whose names appear in that bundle.
 * OnDestroy releases the bundle name recorded in loadedBundle.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class VO_Manager:MonoBehaviour
{
	/// <summary>
	/// These fields are assigned only by InitVO, matched by exact field name against the bundle's
	/// keys; a renamed field or a missing key leaves the field null.
	/// </summary>
	public Dictionary<string, List<string>> vo_enemy_attack;

	public Dictionary<string, List<string>> vo_turtle_time;

	public Dictionary<string, List<string>> vo_collecting_pizza;

	public Dictionary<string, List<string>> vo_killed_a_boss;

	public Dictionary<string, List<string>> vo_achievement_earned;

	public Dictionary<string, List<string>> vo_ninja_moves;

	public Dictionary<string, List<string>> vo_baxter_fight_start;

	public Dictionary<string, List<string>> vo_baxter_battle_successful_hit;

	public Dictionary<string, List<string>> vo_baxter_battle_completed;

	public Dictionary<string, List<string>> vo_kraang_ship_fight_start;

	public Dictionary<string, List<string>> vo_kraang_battle_completed;

	public Dictionary<string, List<string>> vo_enter_shell_raiser;

	public Dictionary<string, List<string>> vo_crash_shell_raiser;

	public Dictionary<string, List<string>> vo_launch_off_jump;

	public Dictionary<string, List<string>> vo_general_exclamations;

	public Dictionary<string, List<string>> vo_hit_enemy_with_cannon;

	public Dictionary<string, List<string>> vo_to_streets;

	public Dictionary<string, List<string>> vo_to_rooftop;

	public Dictionary<string, List<string>> vo_end_results_play_again;

	public Dictionary<string, List<string>> vo_kraang_chasing_player;

	public Dictionary<string, List<string>> vo_fall_into_gap;

	public Dictionary<string, List<string>> vo_near_death;

	public Dictionary<string, List<string>> vo_picked_up_by_kraang;

	public Dictionary<string, List<string>> vo_challenge_complete;

	public Dictionary<string, List<string>> vo_tt_slowmo_foot;

	public Dictionary<string, List<string>> vo_tt_slowmo_kraang;

	public Dictionary<string, List<string>> vo_tt_slowmo_bug;

	public Dictionary<string, List<string>> vo_enter_tt;

	public Dictionary<string, List<string>> vo_tt_slowmo_generic;

	public Dictionary<string, List<string>> vo_tt_slowmo_complete;

	public Dictionary<string, List<string>> vo_tt_slowmo_fail;

	public Dictionary<string, List<string>> vo_tt_driving_complete;

	public Dictionary<string, List<string>> vo_game_start_pod_reaction;

	public Dictionary<string, List<string>> vo_come_back_boost;

	public Dictionary<string, List<string>> vo_kraang_enemies;

	public Dictionary<string, List<string>> vo_norman_enemies;

	public Dictionary<string, List<string>> vo_robot_enemies;

	public Dictionary<string, List<string>> vo_baxter_near;

	public Dictionary<string, List<string>> vo_baxter_damaged;

	public Dictionary<string, List<string>> vo_baxter_dead;

	public Dictionary<string, List<string>> vo_baxter_wins;

	public Dictionary<string, List<string>> vo_baxter_mine_intro;

	public Dictionary<string, List<string>> vo_baxter_laser_intro;

	public Dictionary<string, List<string>> vo_baxter_smash_intro;

	public Dictionary<string, List<string>> vo_baxter_mouser;

	public int chosenPlayerIndex;

	public string language;

	/// <summary>
	/// Both load callbacks assign this, so it holds the name from whichever callback ran last, and
	/// that is the name OnDestroy releases.
	/// </summary>
	private string loadedBundle;

	public virtual void Start(){this.Init();}

	public virtual void OnDestroy(){BundleDownloader.ReleaseAssets(loadedBundle);}

	public virtual void Init()
	{
		language = GetLocalizedPrefix();
		// Without a CharacterSelect object the index defaults to 0; otherwise Character 3 gives
		// index 2 and the name "don".
		var characterSelect = ObjectRecycler.GOFind("CharacterSelect");
		if (characterSelect) {
			chosenPlayerIndex = CharacterSelectScript.Character - 1;
		} else {
			chosenPlayerIndex = 0;
		}
		// An index outside 0 to 6 leaves characterName null, and concatenating null adds nothing,
		// so the path would become "vo/vo__en".
		string characterName = null;
		if (chosenPlayerIndex == 0) characterName = "leo";
		if (chosenPlayerIndex == 1) characterName = "raph";
		if (chosenPlayerIndex == 2) characterName = "don";
		if (chosenPlayerIndex == 3) characterName = "mike";
		if (chosenPlayerIndex == 4) characterName = "dogpound";
		if (chosenPlayerIndex == 5) characterName = "april";
		if (chosenPlayerIndex == 6) characterName = "casey";

		GameObject vo = null;
		if (BundleDownloader.UseBundles) {
			// The name is concatenated and the language fills {0}; for "raph" and "fr" this gives
			// "vo/vo_raph_fr.assetbundle".
			string bundleName = String.Format("vo/vo_" + characterName + "_{0}.assetbundle", new object[]{language});
			// The callback takes the first asset name in the bundle, so each VO bundle is expected
			// to hold the prefab as that first asset.
			BundleDownloader.LoadBundle(bundleName, delegate(string bundle, AssetBundle ab) {
				vo = (GameObject)ab.LoadAsset(ab.GetAllAssetNames()[0]);
				InitVO((VOBundle) vo.GetComponent(typeof(VOBundle)));
				loadedBundle = bundle;
				BundleDownloader.UnloadBundle(bundle, false);
			});
		} else {
			string path = String.Format("vo/vo_" + characterName + "_{0}", new object[]{language});
			vo = Resources.Load(path) as GameObject;
			// A missing prefab logs an error and skips InitVO, so the fields keep their previous
			// values.
			if (!vo) Debug.LogError(RuntimeServices.op_Addition("couldn't find VO prefab in resources: ", path));
			if (vo) InitVO((VOBundle) vo.GetComponent(typeof(VOBundle)));
		}
		// load enemy voice over
		LoadBaxter();
	}

	/// <summary>
	/// Every public field whose name is a key in the dictionary filtered by "vo_" gets that key's
	/// inner dictionary. Because this runs once for the character and once for Baxter, a name
	/// present in both bundles holds the later call's data.
	/// </summary>
	public virtual void InitVO(VOBundle vo)
	{
		Dictionary<string, Dictionary<string, List<string>>> filteredContent = vo.GetDictionary("vo_");
		Type type = typeof(VO_Manager);
		foreach (var field in type.GetFields())
		if (filteredContent.ContainsKey(field.Name)) {
			field.SetValue(this, filteredContent[field.Name]);
		}
	}
	
	public virtual void InitBundle(String bundleFile, AssetBundle bundle)
	{
		// This reads the bundle's mainAsset instead of the first named asset the load callbacks
		// use.
		GameObject go = bundle.mainAsset as GameObject;
		InitVO((VOBundle) go.GetComponent(typeof(VOBundle)));
	}
	
	public virtual void LoadBaxter()
	{
		if (BundleDownloader.UseBundles) {
			// This follows the same pattern as the character load with a fixed enemy name; for
			// "de" the path is "vo/enemy_baxter_de.assetbundle".
			string path = String.Format("vo/enemy_baxter_{0}.assetbundle", new object[]{language});
			BundleDownloader.LoadBundle(path, delegate(string bundle, AssetBundle ab) {
				GameObject vo = (GameObject)ab.LoadAsset(ab.GetAllAssetNames()[0]);
				InitVO((VOBundle) vo.GetComponent(typeof(VOBundle)));
				loadedBundle = bundle;
				BundleDownloader.UnloadBundle(bundle, false);
			});
		} else {
			string path = String.Format("vo/enemy_baxter_{0}", new object[]{language});
			var vo = Resources.Load(path) as GameObject;
			if (!vo) Debug.LogError(RuntimeServices.op_Addition("couldn't find VO prefab in resources: ", path));
			if (vo) InitVO((VOBundle) vo.GetComponent(typeof(VOBundle)));
		}
	}
	
	public virtual void LoadKrang()
	{
	}

	
	public virtual string GetLocalizedPrefix()
	{
		// For example, IT passes the EN, FR, ES and LatAm tests and returns "it", giving character
		// paths such as "vo/vo_leo_it".
		LanguageCode language = LORNETIALocalization.ReturnLang();
		// Only these eight codes are mapped. The code LatAm maps to "latam", and any other code
		// falls back to "en".
		return language != LanguageCode.EN ? language != LanguageCode.FR
			? language != LanguageCode.ES ? language != LanguageCode.LatAm ? language != LanguageCode.IT ? language != LanguageCode.DE
			? language != LanguageCode.NL ? language != LanguageCode.PT
			? "en" : "pt" : "nl" : "de" : "it" : "latam" : "es" : "fr" : "en";
	}
	
	public virtual void Main(){}
}
