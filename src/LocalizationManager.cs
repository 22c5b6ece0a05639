using System.IO;
using UnityEngine;

namespace REPOKorean;

internal static class LocalizationManager
{
    private const string Folder = "Localizations";
    private const string Backup = ".bak";
    private static bool  _installed;
    
    internal static void Install()
    {
        var pluginDir  = Path.GetDirectoryName(REPOKorean.Instance.Info.Location);
        var sourcePath = Path.Combine(pluginDir, Folder);

        // Without the source folder nothing is copied, and Restore also returns early.
        if (!Directory.Exists(sourcePath))
        {
            REPOKorean.Logger.LogWarning("Localization folder not found.");
            return;
        }

        var destDir = Path.Combine(Application.streamingAssetsPath, Folder);
        
        _installed = true;
        CopyDirectory(sourcePath, destDir);
        
        REPOKorean.Logger.LogInfo("Localization installed.");
    }

    internal static void Restore()
    {
        var pluginDir   = Path.GetDirectoryName(REPOKorean.Instance.Info.Location);
        var sourceDir   = Path.Combine(pluginDir, Folder);
        // Runs once per install, so a game file put back is not deleted by the next call.
        if (!Directory.Exists(sourceDir) || !_installed) return;
        _installed = false;
        
        var destDir = Path.Combine(Application.streamingAssetsPath, Folder);

        // Deletion follows the plugin's own file list, so only paths it could have copied are
        // removed, and a game file they replaced is put back from its backup.
        foreach (var file in Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories))
        {
            var relative   = Path.GetRelativePath(sourceDir, file);
            var installed  = Path.Combine(destDir, relative);
            
            if (File.Exists(installed)) File.Delete(installed);
            if (File.Exists(installed + Backup)) File.Move(installed + Backup, installed);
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
            // A game file at the same relative path is kept as a backup and replaced; a backup
            // left by a run that never restored already holds the game's file.
            if (File.Exists(target) && !File.Exists(target + Backup)) File.Move(target, target + Backup);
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
