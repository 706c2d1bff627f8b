/*
 * Extracts each entry of a zip archive into a target directory, overwriting existing files. Before
 * extracting an entry it checks that the entry's path resolves inside that directory. The
 * constructor stores the archive path, and Decompress reads it with DotNetZip and checks each
 * entry with IsInsideDirectory.
 */
namespace TUpdater
{
    using System;
    using System.IO;
    using Ionic.Zip;
    internal class UpdateZipFile
    {
        /// <summary>
        /// The source
        /// </summary>
        private string source;

        public UpdateZipFile(string fileName)
        {
            this.source = fileName;
        }

        /// <summary>
        /// Decompress the file.
        /// </summary>
        /// <param name="destFile">
        /// The destFile.
        /// </param>
        public void Decompress(string destFile)
        {
            string baseDir = string.IsNullOrEmpty(destFile)
                ? Directory.GetCurrentDirectory()
                : Path.GetFullPath(destFile);
            // The trailing separator keeps sibling folders out of the prefix test: with base
            // "C:\app\", the path "C:\app2\x" fails, but "C:\app" alone would match it.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            using (var zip = ZipFile.Read(this.source))
            {
                // iterate through our entries and extract them to the directory.
                foreach (ZipEntry e in zip)
                {
                    // The first entry that resolves outside the directory throws, and entries
                    // already extracted stay on disk.
                    if (!IsInsideDirectory(baseDir, e.FileName))
                    {
                        throw new InvalidDataException("Archive entry '" + e.FileName + "' lies outside the target directory.");
                    }

                    // set our file to be overwritten.
                    e.Extract(destFile, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }

        private static bool IsInsideDirectory(string baseDir, string entryName)
        {
            string relative = entryName.Replace('/', Path.DirectorySeparatorChar);
            // GetFullPath collapses ".." segments, so an entry named "../x" resolves above baseDir
            // and fails the check.
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, relative));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
