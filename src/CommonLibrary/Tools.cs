/*
 * File-system helpers for the updater. They give the total size of a directory tree and a readable
 * size string with French unit names. They also copy a file with retries and throw a
 * TUpdaterException when every attempt fails. The apply task uses that copy for backups, installs
 * and rollback.
 */
using System;
using System.IO;
using System.Threading;

namespace TUpdater.CommonLibrary
{
    public static class Tools
    {
        /// <summary>
        /// Recurses into every subdirectory; a missing directory makes Directory.GetFiles throw, so
        /// callers must pass an existing path.
        /// </summary>
        public static long GetDirectorySize(string p)
        {
            // 1) Get array of all file names.
            string[] allFileNames = Directory.GetFiles(p, "*.*", SearchOption.AllDirectories);

            // 2) Calculate combined length of these files.
            long total = 0;
            // 3) Use foreach-loop over file names.
            foreach (string name in allFileNames)
            {
                // 4) Use FileInfo to get length of each file.
                FileInfo info = new(name);
                total += info.Length;
            }
            // 5) Return total size
            return total;
        }

        public static string NormalizeFileSize(long taille_octet)
        {
            string retour = string.Empty;
            try
            {
                double t = Convert.ToDouble(taille_octet);
                if (t < 1024)
                {
                    // Negative sizes are shown as zero rather than as a negative count.
                    if (taille_octet >= 0)
                    {
                        retour = Convert.ToString(taille_octet) + " octet(s)";
                    }
                    else
                    {
                        retour = "0 octet";
                    }
                }
                // Each threshold overwrites the previous result, so the largest matching unit
                // wins. For example, 1536 gives 1.5 Ko and 3145728 gives 3 Mo, with the decimal
                // separator taken from the current culture.
                if ((t / 1024) >= 1)
                {
                    retour = (Math.Round(t / 1024, 2)).ToString() + " Ko";
                }
                if ((t / 1024) >= 1024)
                {
                    retour = (Math.Round(t / (1024 * 1024), 2)).ToString() + " Mo";
                }
                if ((t / 1024) >= (1024 * 1024))
                {
                    retour = (Math.Round(t / (1024 * 1024 * 1024), 2)).ToString() + " Go";
                }
            }
            catch
            {
            }

            return retour;
        }

        public static void RetryableFileCopy(string source, string dest)
        {
            bool result = FileCopy(source, dest);
            // One first try plus up to ten retries 200 ms apart, so a failing copy is tried at
            // most eleven times over about two seconds before the exception.
            if (!result) // retry if it fails
            {
                for (int i = 10; i > 0 && !result; i--) // 10 attempts
                {
                    Thread.Sleep(200); // 200ms sleep between retries
                    result = FileCopy(source, dest);
                }

                if (!result)
                    throw new TUpdaterException(Resources.Langue.ERR_MAJ_IMPOSSIBLE, string.Empty);
            }
        }

        // Copie un fichier dans un autre
        private static bool FileCopy(string source, string dest)
        {
            try
            {
                // Any exception, including a missing source, becomes false, so the caller only
                // learns that the copy failed.
                File.Copy(source, dest, overwrite: true);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
