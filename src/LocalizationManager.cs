using System.IO;
using UnityEngine;

namespace REPOKorean;

internal static class LocalizationManager
{
    private const string Folder = "Localizations";
    
    internal static void Install()
    {
        var pluginDir  = Path.GetDirectoryName(REPOKorean.Instance.Info.Location);
        var sourcePath = Path.Combine(pluginDir, Folder);

        // Without the source folder nothing is copied, and Restore also returns early.
        if (!Directory.Exists(sourcePath))
        {
            REPOKorean.Logger.LogWarning($"Localization folder not found.");
            return;
        }

        var destDir = Path.Combine(Application.streamingAssetsPath, Folder);
        
        CopyDirectory(sourcePath, destDir);
        
        REPOKorean.Logger.LogInfo("Localization installed.");
    }

    internal static void Restore()
    {
        var pluginDir   = Path.GetDirectoryName(REPOKorean.Instance.Info.Location);
        var sourceDir   = Path.Combine(pluginDir, Folder);
        if (!Directory.Exists(sourceDir)) return;
        
        var destDir = Path.Combine(Application.streamingAssetsPath, Folder);

        // Deletion follows the plugin's own file list, so only paths it could have copied are
        // removed, and a second run finds nothing to delete.
        foreach (var file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
        {
            var relative   = Path.GetRelativePath(sourceDir, file);
            var installed  = Path.Combine(destDir, relative);
            
            if (File.Exists(installed)) File.Delete(installed);
            DeleteEmptyParents(Path.GetDirectoryName(installed), destDir);
        }
        
        REPOKorean.Logger.LogInfo("Localization restored.");
    }

    private static void CopyDirectory(string source, string destination)
    {
        Directory.CreateDirectory(destination);

        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var relative = Path.GetRelativePath(source, file);
            var target   = Path.Combine(destination, relative);
            
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // A game file at the same relative path is replaced.
            File.Copy(file, target, overwrite: true);
        }
    }
    
    /// <summary>
    /// Removes empty folders from dir upward, stopping at the first non-empty one. Because the test
    /// is a string prefix, stopAt itself also goes once empty.
    /// </summary>
    private static void DeleteEmptyParents(string dir, string stopAt)
    {
        while (dir.StartsWith(stopAt))
        {
            if (Directory.Exists(dir) && Directory.GetFiles(dir).Length == 0 && Directory.GetDirectories(dir).Length == 0)
            {
                Directory.Delete(dir);
                dir = Path.GetDirectoryName(dir);
            }
            else
            {
                return;
            }
        }
    }
}
