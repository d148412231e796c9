using ICSharpCode.SharpZipLib.GZip;
using System.IO;

namespace Radar_to_ASC
{
    /// <summary>
    /// Decompresses a gzip file into the same folder under its name less ".gz". The caller reads
    /// and then deletes the decompressed file.
    /// </summary>
    class DecompressGZ
    {
        string m_strGzPath;

        public DecompressGZ(string gzPath)
        {
            m_strGzPath = gzPath;
        }

        /// <summary>
        /// The callers pass 2; the number is not used.
        /// </summary>
        public string DpressToUF(int intMode)
        {
            string strOutPath = Path.ChangeExtension(m_strGzPath, null);
            // Passing true closes both streams, so the file is complete before it is read.
            GZip.Decompress(File.OpenRead(m_strGzPath), File.Create(strOutPath), true);
            return strOutPath;
        }
    }
}
