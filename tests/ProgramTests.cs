/*
 * Runs the built tool as its own process inside a temporary folder, then checks the results. The
 * first line of each top-level .js, .css and .html file must become one shared 14-digit timestamp,
 * wrapped in that file type's comment syntax. A .txt file, a script in a subfolder and any
 * leftover tmp.txt must stay untouched or absent.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TimeStamper.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StampsLineOneOfTopLevelWebFilesOnly()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The subfolder script checks that only top-level files are stamped.
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "app.js"), "old\nvar a = 1;\n");
            File.WriteAllText(Path.Combine(dir, "site.css"), "old\nbody {}\n");
            File.WriteAllText(Path.Combine(dir, "index.html"), "old\n<p>hi</p>\n");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "old\ntext\n");
            File.WriteAllText(Path.Combine(dir, "sub", "deep.js"), "old\nvar b;\n");

            // Run the built tool the way a user does: from the web folder, in its own process.
            string before = DateTime.Now.ToString("yyyyMMddHHmmss");
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TimeStamper.dll"));
            // The tool works on its current folder, so without this it would act on the test
            // runner's folder.
            start.WorkingDirectory = dir;
            using (Process run = Process.Start(start))
            {
                // Files are read only after the process exits, so the test never sees half-written
                // output.
                run.WaitForExit();
                Assert.Equal(0, run.ExitCode);
            }
            string after = DateTime.Now.ToString("yyyyMMddHHmmss");

            // Substring(2) drops the leading "//" from the script's first line, leaving just the
            // digits.
            string stamp = File.ReadAllLines(Path.Combine(dir, "app.js"))[0].Substring(2);
            Assert.Matches("^[0-9]{14}$", stamp);
            // Fixed-width digit stamps sort ordinally in time order, so the stamp must fall
            // between the two clock readings, with equality allowed at one-second resolution.
            Assert.True(string.CompareOrdinal(before, stamp) <= 0 && string.CompareOrdinal(stamp, after) <= 0);
            Assert.Equal("//" + stamp + "\nvar a = 1;\n", File.ReadAllText(Path.Combine(dir, "app.js")));
            Assert.Equal("/* " + stamp + " */\nbody {}\n", File.ReadAllText(Path.Combine(dir, "site.css")));
            Assert.Equal("<!-- " + stamp + " -->\n<p>hi</p>\n", File.ReadAllText(Path.Combine(dir, "index.html")));
            Assert.Equal("old\ntext\n", File.ReadAllText(Path.Combine(dir, "notes.txt")));
            Assert.Equal("old\nvar b;\n", File.ReadAllText(Path.Combine(dir, "sub", "deep.js")));
            Assert.False(File.Exists(Path.Combine(dir, "tmp.txt")));
            // Cleanup is reached only when every assertion passes.
            Directory.Delete(dir, true);
        }
    }
}
