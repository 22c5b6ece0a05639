// Stand-in for the Unity engine and TextMesh Pro, which cannot be had here: objects, asset bundles
// and fonts without rendering or frames. A bundle file is plain text, one asset path a line.
using System.Collections;

namespace UnityEngine
{
    public enum HideFlags { None, HideAndDontSave }

    public class Object
    {
        internal static readonly List<Object> Live = [];

        public Object() => Live.Add(this);

        public string    name      { get; set; }
        public HideFlags hideFlags { get; set; }
    }

    public class Transform
    {
        public Transform parent { get; set; }
    }

    public class MonoBehaviour : Object
    {
        public Transform transform { get; } = new();

        // There are no frames, so the routine runs to its end at once.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }

    public class AssetBundle : Object
    {
        private string[] _paths;

        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) ? new AssetBundle { _paths = File.ReadAllLines(path) } : null;

        public T LoadAsset<T>(string path) where T : Object, new() =>
            _paths.Contains(path) ? new T { name = Path.GetFileNameWithoutExtension(path) } : null;
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();
    }

    public static class Application
    {
        public static string streamingAssetsPath { get; set; } = "StreamingAssets";
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
        public float m_PointSize, m_Scale, m_LineHeight, m_AscentLine, m_DescentLine;
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
        public UnityEngine.TextCore.FaceInfo faceInfo               { get; set; }
        public List<TMP_FontAsset>           fallbackFontAssetTable { get; } = [];

        // Rebuilds lookup data for rendering, which the stand-in does not have.
        public void ReadFontAssetDefinition() { }
    }
}
