// Plays the game's part: its StreamingAssets folder and Teko font, and Unity's calls to the
// plug-in, which is built with its rkofont and Localizations beside it in this program's folder.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;
using Plugin = REPOKorean.REPOKorean;

var streamingAssets = Path.GetFullPath(args[0]);
Application.streamingAssetsPath = streamingAssets;
var teko = new TMP_FontAsset { name = "Teko-Regular SDF", faceInfo = new FaceInfo
    { m_PointSize = 90, m_Scale = 1, m_LineHeight = 112, m_AscentLine = 85, m_DescentLine = -25 } };

var plugin = new Plugin();
Send("Awake");
foreach (var font in teko.fallbackFontAssetTable)
{
    var face = font.faceInfo;
    Console.WriteLine($"{teko.name} falls back to {font.name}: point size {face.m_PointSize}, scale {face.m_Scale}, " +
                      $"line height {face.m_LineHeight}, ascent {face.m_AscentLine}, descent {face.m_DescentLine}");
}
List("after Awake");
Send("OnApplicationQuit");
Send("OnDestroy");
List("after quit");

void Send(string message) =>
    typeof(Plugin).GetMethod(message, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(plugin, null);

void List(string when)
{
    Console.WriteLine($"{streamingAssets} {when}:");
    foreach (var entry in Directory.GetFileSystemEntries(streamingAssets, "*", SearchOption.AllDirectories).Order())
        Console.WriteLine($"  {Path.GetRelativePath(streamingAssets, entry)}");
}
