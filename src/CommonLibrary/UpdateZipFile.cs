/*
 * Extracts the zip archive given at construction into a target directory, closing the archive
 * afterwards.
 */
namespace TUpdater.CommonLibrary
{
    using System.IO.Compression;

    internal class UpdateZipFile(string fileName)
    {
        private readonly string _source = fileName;

        public void Decompress(string destFile)
        {
            using (ZipArchive zipArchive = ZipFile.OpenRead(_source))
            {
                // destFile is used as a directory path. This overload throws if an extracted file
                // already exists there.
                zipArchive.ExtractToDirectory(destFile);
            }
        }
    }
}
