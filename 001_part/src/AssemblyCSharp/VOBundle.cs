using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// The voice lines of one character or boss, held on the prefab of its voice bundle. Each entry
	/// is one table (e.g. "vo_enemy_attack") listing clip names with their paths, in step.
	/// </summary>
	[Serializable]
	public class VOBundle : MonoBehaviour
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public List<string> clipNames = new List<string>();
			public List<string> clipPaths = new List<string>();
		}

		public List<Entry> entries = new List<Entry>();

		/// <summary>
		/// The tables whose key starts with prefix, each as {"clipNames": [...], "clipPaths": [...]}.
		/// A key given twice keeps its last entry.
		/// </summary>
		public virtual Dictionary<string, Dictionary<string, List<string>>> GetDictionary(string prefix)
		{
			Dictionary<string, Dictionary<string, List<string>>> tables = new Dictionary<string, Dictionary<string, List<string>>>();
			foreach (Entry entry in entries)
			{
				if (entry.key == null || !entry.key.StartsWith(prefix, StringComparison.Ordinal))
					continue;
				Dictionary<string, List<string>> table = new Dictionary<string, List<string>>();
				table["clipNames"] = new List<string>(entry.clipNames);
				table["clipPaths"] = new List<string>(entry.clipPaths);
				tables[entry.key] = table;
			}
			return tables;
		}
	}
}
