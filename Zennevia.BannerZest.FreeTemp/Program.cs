/*
 * After a three-second pause, deletes every file under Project.TempPath, then each top-level
 * subdirectory, leaving the root directory itself.
 */
using System;
using System.Threading;
using Zennevia.BannerZest.Projects;
using System.IO;

namespace Zennevia.BannerZest.FreeTemp
{
    class Program
    {
        static void Main(string[] args)
        {
            Thread.Sleep(3000);

            // Any failure listing the tree, such as a missing directory, ends the run silently.
            try
            {
                string[] files = Directory.GetFiles(Project.TempPath, "*.*", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    // A locked or undeletable file is skipped so the rest are still tried.
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                    }
                }

                string[] directories = Directory.GetDirectories(Project.TempPath);
                foreach (string directory in directories)
                {
                    try
                    {
                        Directory.Delete(directory, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch { }
        }
    }
}
