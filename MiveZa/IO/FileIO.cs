using System.IO;
using System.Text;

namespace MiveZa.IO
{
    public static class FileIO
    {
        public static void WriteText(string path, string text)
        {
            // Encoding.UTF8 writes a byte order mark at the start of the file.
            WriteText(path, text, Encoding.UTF8);
        }

        public static void WriteText(string path, string text, Encoding encoding)
        {
            // An existing file is overwritten.
            File.WriteAllText(path, text, encoding);
        }

        public static string ReadText(string path)
        {
            return ReadText(path, Encoding.UTF8);
        }

        public static string ReadText(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }
    }
}
