/*
 * BepInEx plugin entry. Awake sets the static Instance, loads the font, installs the localization
 * files and applies the Harmony patches. Quitting or destroying the plugin puts the game's files
 * back.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace REPOKorean;

[BepInPlugin("talsaro.repo.REPOKorean", "REPOKorean", "1.1.4")]
public class REPOKorean : BaseUnityPlugin
{
    private Harmony _harmony;
    
    internal static REPOKorean      Instance { get; private set; }
    internal static ManualLogSource Logger   => Instance._logger;
    private         ManualLogSource _logger  => base.Logger;
    
    private void Awake()
    {
        // Set first, because the static Logger reads through Instance.
        Instance = this;
        
        transform.parent = null;
        hideFlags        = HideFlags.HideAndDontSave;
        
        FontManager.Initialize(this);
        LocalizationManager.Install();
        
        _harmony = new Harmony(Info.Metadata.GUID);
        _harmony.PatchAll();
        
        Logger.LogInfo($"{Info.Metadata.Name} v{Info.Metadata.Version} loaded.");
    }

    private void OnApplicationQuit()
    {
        LocalizationManager.Restore();
    }

    private void OnDestroy()
    {
        // Restore runs once per install, so calling it after OnApplicationQuit is harmless.
        LocalizationManager.Restore();
        _harmony?.UnpatchSelf();
    }
}
