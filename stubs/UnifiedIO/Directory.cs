// Stand-in for UnifiedIO.Directory: folders under Application.persistentDataPath.
using System.Collections.Generic;
using System.Linq;

namespace UnifiedIO
{
    public static class Directory
    {
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(UnifiedIOPath.Full(path));
        }

        public static void DeleteContents(string path)
        {
            var full = UnifiedIOPath.Full(path);
            if (!System.IO.Directory.Exists(full)) return;
            foreach (var file in System.IO.Directory.GetFiles(full)) System.IO.File.Delete(file);
            foreach (var dir in System.IO.Directory.GetDirectories(full)) System.IO.Directory.Delete(dir, true);
        }

        /// <summary>The names of the files in the folder, none when it does not exist.</summary>
        public static IEnumerable<string> EnumerateFiles(string path)
        {
            var full = UnifiedIOPath.Full(path);
            if (!System.IO.Directory.Exists(full)) return Enumerable.Empty<string>();
            return System.IO.Directory.GetFiles(full).Select(System.IO.Path.GetFileName).OrderBy(name => name).ToList();
        }
    }
}
