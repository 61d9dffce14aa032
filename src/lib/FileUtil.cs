/*
 * Static file-system helpers. removeDirectory, removeFile, moveFile and renameFile swallow
 * exceptions, so a failed delete or move gives the caller no signal.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lib
{
    class FileUtil
    {
        /// <summary>
        /// search is a GetFiles pattern such as *.csv, matched in dir only and not in its
        /// subdirectories; a missing dir throws.
        /// </summary>
        public static List<FileInfo> listFile(string dir, string search)
        {
            List<FileInfo> files = new List<FileInfo>();
            DirectoryInfo d = new DirectoryInfo(dir);
            FileInfo[] Files = d.GetFiles(search);

            foreach (FileInfo file in Files)
            {
                files.Add(file);
            }
            return files;
        }
        /// <summary>
        /// Deletes the files directly in dir, skipping any that fail, and with remove_dir also
        /// deletes each subdirectory recursively; dir itself stays. A missing dir is ignored, but a
        /// failing subdirectory delete propagates.
        /// </summary>
        public static void removeDirectory(String dir, bool remove_dir)
        {
            try
            {
                DirectoryInfo d = new DirectoryInfo(dir);
                foreach (FileInfo file in d.GetFiles())
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception) { }
                }

                if (remove_dir)
                {
                    foreach (DirectoryInfo subDirectory in d.GetDirectories())
                    {
                        subDirectory.Delete(true);
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {

            }
        }
        public static void removeFile(string file)
        {
            try
            {
                FileInfo f = new FileInfo(file);
                f.Delete();
            }
            catch (Exception) { }

        }
        public static void moveFile(string from, string to)
        {
            try
            {
                System.IO.File.Move(from, to);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses the same File.Move as moveFile, so an existing target or a missing source fails
        /// silently.
        /// </summary>
        public static void renameFile(string oldName, string newName)
        {
            try
            {
                File.Move(oldName, newName);
            }
            catch (Exception) { }
        }

        public static void mkdir(string dir)
        {
            Directory.CreateDirectory(dir);
        }
        /// <summary>
        /// Creates or overwrites outputFile. It returns true whenever it returns, because a failure
        /// surfaces as an exception instead.
        /// </summary>
        public static bool Write(string outputFile, string data)
        {
            bool result = false;
            using (StreamWriter outputFileWriter = new System.IO.StreamWriter(outputFile))
            {
                outputFileWriter.Write(data);
                result = true;
            }
            return result;
        }

    }
}
