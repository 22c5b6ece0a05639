/*
 * Tests the plug-in by building it as the loader would, then invoking its private Awake,
 * OnApplicationQuit and OnDestroy by reflection, as Unity sends them. Each test checks Teko's
 * fallback table and the files left in a temporary StreamingAssets folder. Start with no folder
 * uses the rkofont and Localizations shipped beside the built plug-in. Folder makes a plug-in
 * folder of placeholder files, so copies are told apart from the game's own files by path and
 * text.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;
using Xunit;
using Plugin = REPOKorean.REPOKorean;

namespace REPOKorean.Tests;

// The plug-in and the stand-in keep static state, so each test starts with one live Teko font, no
// loaded Korean font and a new StreamingAssets folder.
public class PluginTests
{
    private static TMP_FontAsset _teko;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own game folder.
    /// </summary>
    private readonly string _game = Directory.CreateTempSubdirectory().FullName;

    public PluginTests()
    {
        // The stub's Object.Live keeps every font ever made, so the last test's Teko would still
        // be found. Renaming it leaves only the new font with Teko's name, the name the Arial test
        // shows is what counts.
        if (_teko != null) _teko.name = "Retired";
        _teko = new TMP_FontAsset { name = "Teko-Regular", faceInfo = new FaceInfo
            { m_PointSize = 90, m_Scale = 1.5f, m_LineHeight = 110, m_AscentLine = 80, m_DescentLine = -20 } };
        // The loaded Korean font is static, so it is cleared here and each Awake loads it again.
        FontManager.Font = null;
        Application.streamingAssetsPath = _game;
    }

    // Plays the loader and Unity: makes the plug-in, beside its shipped files or in a folder given.
    private static Plugin Start(string folder = null)
    {
        var plugin = new Plugin();
        // The plug-in reads rkofont and Localizations from beside its Location, so this points it
        // at the given folder.
        if (folder != null) plugin.Info.Location = Path.Combine(folder, "REPOKorean.dll");
        Send(plugin, "Awake");
        return plugin;
    }

    private static void Send(Plugin plugin, string message) =>
        typeof(Plugin).GetMethod(message, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(plugin, null);

    private static string Folder(params string[] files)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var file in files) Write(folder, file, "plugin");
        return folder;
    }

    private static void Write(string folder, string file, string text)
    {
        var path = Path.Combine(folder, file);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// Sorted relative paths let the asserts compare whole lists in a fixed order.
    /// </summary>
    private string[] GameFiles() => Directory.GetFiles(_game, "*", SearchOption.AllDirectories)
        .Select(file => Path.GetRelativePath(_game, file)).Order().ToArray();

    [Fact]
    public void KoreanFontBecomesTekosFirstFallbackWithTekosMetrics()
    {
        var other = new TMP_FontAsset { name = "Other" };
        _teko.fallbackFontAssetTable.Add(other);
        Start();
        // The Korean font goes in at index 0, ahead of the fallback already there.
        Assert.Equal(["RKOFont", "Other"], _teko.fallbackFontAssetTable.Select(font => font.name));
        // FaceInfo is a struct, so this compares all five metrics by value.
        Assert.Equal(_teko.faceInfo, _teko.fallbackFontAssetTable[0].faceInfo);
    }

    [Fact]
    public void ShippedLocalizationsGoWithTheirFolderOnQuitAndPutBackTheGamesFile()
    {
        Send(Start(), "OnApplicationQuit");
        Assert.Empty(Directory.GetFileSystemEntries(_game));
        Write(_game, "Localizations/Korean.txt", "game");
        // Two plug-ins start over the game's file, and only the second is stopped. The game's own
        // text must still come back, so the second start must not keep the first's copy as the
        // game's file.
        Start();
        var plugin = Start();
        Assert.Contains("플레이", File.ReadAllText(Path.Combine(_game, "Localizations/Korean.txt")));
        Send(plugin, "OnApplicationQuit");
        Send(plugin, "OnDestroy");
        Assert.Equal(["Localizations/Korean.txt"], GameFiles());
        Assert.Equal("game", File.ReadAllText(Path.Combine(_game, "Localizations/Korean.txt")));
    }

    [Fact]
    public void DestroyAndQuitRemoveOnlyTheCopiedFiles()
    {
        Write(_game, "Localizations/menu/game.txt", "game");
        var plugin = Start(Folder("Localizations/ui/a.txt", "Localizations/menu/b.txt"));
        Assert.Equal(["Localizations/menu/b.txt", "Localizations/menu/game.txt", "Localizations/ui/a.txt"], GameFiles());
        // Each message is sent after the other, so sending either one a second time must leave the
        // game's file alone and not fail.
        foreach (var message in new[] { "OnDestroy", "OnApplicationQuit" })
        {
            Send(plugin, message);
            Assert.Equal(["Localizations/menu/game.txt"], GameFiles());
            Assert.False(Directory.Exists(Path.Combine(_game, "Localizations/ui")));
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutTheFontOrLocalizationsNothingChanges(bool bundleWithoutFont)
    {
        Write(_game, "Localizations/Korean.txt", "game");
        // Folder() has no rkofont. Folder("rkofont") has a bundle whose only line is "plugin", so
        // in the stub the font asset loads as null.
        var plugin = Start(bundleWithoutFont ? Folder("rkofont") : Folder());
        Send(plugin, "OnApplicationQuit");
        Assert.Empty(_teko.fallbackFontAssetTable);
        Assert.Equal("game", File.ReadAllText(Path.Combine(_game, "Localizations/Korean.txt")));
    }

    [Fact]
    public void WithoutTekoTheKoreanFontKeepsItsOwnMetrics()
    {
        _teko.name = "Arial";
        Start();
        Assert.Empty(_teko.fallbackFontAssetTable);
        // With no Teko to copy from, the faceInfo stays at its default of all zeros.
        Assert.Equal(default, FontManager.Font.faceInfo);
    }
}
