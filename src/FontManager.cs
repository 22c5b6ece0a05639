/*
 * Loads a TextMeshPro font asset from the "rkofont" asset bundle beside the plugin's DLL and keeps
 * it in the shared static Font field. When loading succeeds, Initialize starts a coroutine that
 * adds the font as the top fallback of the first loaded font asset whose name starts with "Teko".
 * The coroutine then copies that font's point size, scale and line metrics onto the loaded font.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;

namespace REPOKorean;

internal static class FontManager
{
    internal static TMP_FontAsset Font;
    private static AssetBundle    _bundle;
    
    internal static void Initialize(REPOKorean plugin)
    {
        LoadBundle(plugin);
        
        if (Font != null) plugin.StartCoroutine(SetupFallback());
    }

    private static void LoadBundle(REPOKorean plugin)
    {
        var directory  = Path.GetDirectoryName(plugin.Info.Location);
        var bundlePath = Path.Combine(directory, "rkofont");
        
        _bundle = AssetBundle.LoadFromFile(bundlePath);
        
        if (_bundle == null)
        {
            REPOKorean.Logger.LogError("Failed to load AssetBundle.");
            return;
        }
        
        Font = _bundle.LoadAsset<TMP_FontAsset>("Assets/RKOFont.asset");
        
        if (Font == null)
        {
            REPOKorean.Logger.LogError("Failed to load TMP_FontAsset.");
            return;
        }
        
        REPOKorean.Logger.LogInfo($"Loaded font: {Font.name}");
    }
    
    private static IEnumerator SetupFallback()
    {
        // Waits one frame, so the search finds font assets loaded by then.
        yield return null;
        
        var fonts    = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
        var face     = Font.faceInfo;
        // If no "Teko" font is found, this keeps the font's own metrics, so the copy below changes
        // nothing.
        var tekoFace = face;

        foreach (var font in fonts)
        {
            if (!font.name.StartsWith("Teko")) continue;
            
            if (!font.fallbackFontAssetTable.Contains(Font))
            {
                // Index 0 puts this font ahead of any existing fallbacks.
                font.fallbackFontAssetTable.Insert(0, Font);
                REPOKorean.Logger.LogDebug($"Added fallback to {font.name}");
            }
            
            tekoFace = font.faceInfo;
            // Only the first match gets the fallback and supplies the metrics.
            break;
        }

        face.m_PointSize   = tekoFace.m_PointSize;
        face.m_Scale       = tekoFace.m_Scale;
        face.m_LineHeight  = tekoFace.m_LineHeight;
        face.m_AscentLine  = tekoFace.m_AscentLine;
        face.m_DescentLine = tekoFace.m_DescentLine;
        
        // FaceInfo is a struct, so edits to the copy take effect only once assigned back.
        Font.faceInfo = face;
        Font.ReadFontAssetDefinition();
        
        REPOKorean.Logger.LogDebug("FaceInfo synchronized.");
    }
}
