/*
 * Stand-in for BepInEx, the mod loader that hosts the plug-in: the plug-in base class with its
 * logger, and the two attributes that name the plug-in and the game process it loads into.
 */
using System;
using UnityEngine;

namespace BepInEx {
	public abstract class BaseUnityPlugin : MonoBehaviour {
		protected PluginLog Logger { get; } = new PluginLog();
	}

	public class PluginLog {
		public void LogError(object data) {
			Console.Error.WriteLine("[Error] " + data);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class BepInPlugin : Attribute {
		public readonly string GUID, Name, Version;

		public BepInPlugin(string GUID, string Name, string Version) {
			this.GUID = GUID;
			this.Name = Name;
			this.Version = Version;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInProcess : Attribute {
		public readonly string ProcessName;

		public BepInProcess(string ProcessName) {
			this.ProcessName = ProcessName;
		}
	}
}
