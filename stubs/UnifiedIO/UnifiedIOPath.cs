// Stand-in for the UnifiedIO file library: its paths are relative to Application.persistentDataPath.
using System.IO;

namespace UnifiedIO
{
    static class UnifiedIOPath
    {
        public static string Full(string path)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, path.TrimStart('/', '\\'));
        }
    }
}
