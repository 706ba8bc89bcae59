/*
 * Deletes a directory's contents from a separate hidden process. Start relaunches this assembly
 * with the directory as its quoted argument. Main waits three seconds, deletes every file under
 * that directory, then removes each top-level subdirectory, skipping any failure.
 */
using System;
using System.IO;
using System.Threading;

namespace FreeTemp
{
    public static class Free
    {
        public static void Start(string tempPath)
        {
            var psi = new System.Diagnostics.ProcessStartInfo();
            psi.FileName = typeof(Free).Assembly.Location;
            // A trailing backslash would escape the closing quote when the arguments are parsed,
            // so it is doubled. For example, C:\Tmp\ is passed as C:\Tmp\\ inside the quotes.
            if (tempPath != null && tempPath.EndsWith("\\"))
                tempPath += "\\";
            psi.Arguments = "\"" + tempPath + "\"";
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            System.Diagnostics.Process.Start(psi);
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            Thread.Sleep(3000);

            // A missing argument or directory ends the run silently here.
            try
            {
                var files = Directory.GetFiles(args[0], "*.*", SearchOption.AllDirectories);
                foreach (var f in files)
                {
                    try
                    {
                        File.Delete(f);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Removing each subdirectory recursively also clears any files that failed to
                // delete above.
                var dirs = Directory.GetDirectories(args[0]);
                foreach (var d in dirs)
                {
                    try
                    {
                        Directory.Delete(d, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
