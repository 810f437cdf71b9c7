// Stand-in for the MadLevelManager asset (the level manager), written from gameplay's and Parking's
// calls: a level configuration in memory, the current level, and the completed flags in PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MadLevelManager {

	public class MadLevelConfiguration {
		public List<Group> groups = new List<Group>();
		public List<Level> levels = new List<Level>();

		public class Group { public int id; public string name; }

		public class Level {
			public string name;
			public MadLevel.Type type;
			public int groupId;
			public int order;
			public string arguments;
			/// <summary>Scenes played in turn after the level's own; none means no extension.</summary>
			public string[] extension = { };
		}

		public Level FindLevelByName(string name) { return levels.Find(l => l.name == name); }
		public Group FindGroupByName(string name) { return groups.Find(g => g.name == name); }
	}

	public static class MadLevel {
		public enum Type { Level, Other }

		public static MadLevelConfiguration activeConfiguration;
		static MadLevelConfiguration.Level current;
		static int part;

		public static string currentLevelName { get { return current.name; } }
		public static string currentGroupName { get { return activeConfiguration.groups.Find(g => g.id == current.groupId).name; } }
		public static string arguments { get { return current.arguments; } }

		public static void LoadLevelByName(string name) {
			current = activeConfiguration.FindLevelByName(name);
			part = 0;
			Application.LoadLevel(name);
		}

		static MadLevelConfiguration.Level Next(Type type) {
			return activeConfiguration.levels.Where(l => l.groupId == current.groupId && l.type == type && l.order > current.order)
				.OrderBy(l => l.order).FirstOrDefault();
		}

		public static bool HasNextInGroup(Type type) { return Next(type) != null; }
		public static void LoadNextInGroup(Type type) { LoadLevelByName(Next(type).name); }

		public static bool hasExtension { get { return current.extension.Length > 0; } }
		public static bool CanContinue() { return part < current.extension.Length; }
		public static void Continue() { Application.LoadLevel(current.extension[part++]); }
	}

	public static class MadLevelProfile {
		public static void SetCompleted(string levelName, bool completed) { PlayerPrefs.SetInt("completed " + levelName, completed ? 1 : 0); }
		public static bool IsCompleted(string levelName) { return PlayerPrefs.GetInt("completed " + levelName) == 1; }
	}
}
