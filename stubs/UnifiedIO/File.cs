// Stand-in for UnifiedIO.File: files under Application.persistentDataPath.
namespace UnifiedIO
{
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(UnifiedIOPath.Full(path));
        }

        public static byte[] ReadBytes(string path)
        {
            return System.IO.File.ReadAllBytes(UnifiedIOPath.Full(path));
        }

        public static void WriteBytes(string path, byte[] data)
        {
            System.IO.File.WriteAllBytes(UnifiedIOPath.Full(path), data);
        }

        public static string ReadText(string path)
        {
            return System.IO.File.ReadAllText(UnifiedIOPath.Full(path));
        }

        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(UnifiedIOPath.Full(path), text);
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(UnifiedIOPath.Full(path));
        }
    }
}
