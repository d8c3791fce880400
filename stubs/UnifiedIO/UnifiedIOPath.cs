// Stand-in for the UnifiedIO file library: its paths are relative to Application.persistentDataPath, or already under it.
using System.IO;

namespace UnifiedIO
{
    static class UnifiedIOPath
    {
        public static string Full(string path)
        {
            var root = UnityEngine.Application.persistentDataPath;
            return path.StartsWith(root) ? path : Path.Combine(root, path.TrimStart('/', '\\'));
        }
    }
}
