// Stand-in for the BepInEx loader, which cannot be had here: a plug-in's Info and Logger as the
// loader fills them, and HarmonyX's UnpatchSelf, handed on to Lib.Harmony.
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// Writes each entry straight to the console, where the real BepInEx source hands it to the log
    /// listeners registered with the loader.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string guid, string name, string version) : Attribute
    {
        public string  GUID    { get; } = guid;
        public string  Name    { get; } = name;
        public Version Version { get; } = new(version);
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; init; }
        public string      Location { get; set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public    PluginInfo      Info   { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            var metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Info   = new PluginInfo { Metadata = metadata, Location = GetType().Assembly.Location };
            Logger = new ManualLogSource(metadata.Name);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string sourceName)
    {
        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{sourceName}] {data}");

        public void LogDebug(object data)   => Log("Debug", data);
        public void LogInfo(object data)    => Log("Info", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogError(object data)   => Log("Error", data);
    }
}

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
