/*
 * Stamps every .js, .css and .html file in the working directory by overwriting its first line
 * with a comment holding one shared timestamp, in that language's comment form. Each file is read
 * line by line into tmp.txt, which is then copied over the original and deleted. The three loops
 * share the timestamp and the line counter, and they reuse the same temp file name.
 */
using System;
using System.IO;
using System.Text;

namespace TimeStamper
{
    class Program
    {
        static void Main(string[] args)
        {
            // Computed once, so every file in a run gets the same stamp: 14 digits, namely a
            // four-digit year, then month, day, 24-hour hour, minute and second.
            string fileDate = DateTime.Now.ToString("yyyyMMddHHmmss");

            // "." is the process's working directory, so the file.Name targets in the copy steps
            // below resolve to the same folder.
            DirectoryInfo appDir = new DirectoryInfo(".");
            int lineCount = 0;

            // Process JS Files
            foreach (var file in appDir.GetFiles("*.js", SearchOption.TopDirectoryOnly))
            {
                Console.WriteLine(file.Name);
                // The counter must restart here, or only the first file processed would have its
                // first line replaced.
                lineCount = 0;
                // A byte order mark picks the encoding; without one, Latin-1 keeps every byte as it
                // was. Peek reads the mark, so the temp file is written back in the same encoding.
                StreamReader fileStream = new StreamReader(file.FullName, Encoding.Latin1, true);
                fileStream.Peek();
                StreamWriter tmpStream = new StreamWriter("tmp.txt", false, fileStream.CurrentEncoding);

                while (!fileStream.EndOfStream)
                {
                    string currentLine = fileStream.ReadLine();
                    lineCount++;
                    // The original first line is dropped, not kept below the stamp. An empty file
                    // yields no lines, so it is written back empty with no stamp.
                    if (lineCount == 1)
                    {
                        tmpStream.WriteLine("//" + fileDate);
                    }
                    else
                    {
                        tmpStream.WriteLine(currentLine);
                    }
                }

                // Both streams must be closed before the copy. This flushes tmp.txt and releases
                // the original so it can be overwritten.
                fileStream.Close();
                tmpStream.Close();
                File.Copy("tmp.txt", file.Name, true);
                File.Delete("tmp.txt");
            }


            // Process CSS Files
            foreach (var file in appDir.GetFiles("*.css", SearchOption.TopDirectoryOnly))
            {
                Console.WriteLine(file.Name);
                lineCount = 0;
                StreamReader fileStream = new StreamReader(file.FullName, Encoding.Latin1, true);
                fileStream.Peek();
                StreamWriter tmpStream = new StreamWriter("tmp.txt", false, fileStream.CurrentEncoding);

                while (!fileStream.EndOfStream)
                {
                    string currentLine = fileStream.ReadLine();
                    lineCount++;
                    if (lineCount == 1)
                    {
                        // CSS has no line-comment syntax, so the stamp uses a block comment.
                        tmpStream.WriteLine("/* " + fileDate + " */");
                    }
                    else
                    {
                        tmpStream.WriteLine(currentLine);
                    }
                }

                fileStream.Close();
                tmpStream.Close();
                File.Copy("tmp.txt", file.Name, true);
                File.Delete("tmp.txt");
            }

            // Process HTML Files
            foreach (var file in appDir.GetFiles("*.html", SearchOption.TopDirectoryOnly))
            {
                Console.WriteLine(file.Name);
                lineCount = 0;
                StreamReader fileStream = new StreamReader(file.FullName, Encoding.Latin1, true);
                fileStream.Peek();
                StreamWriter tmpStream = new StreamWriter("tmp.txt", false, fileStream.CurrentEncoding);

                while (!fileStream.EndOfStream)
                {
                    string currentLine = fileStream.ReadLine();
                    lineCount++;
                    if (lineCount == 1)
                    {
                        // HTML files get the stamp as a markup comment.
                        tmpStream.WriteLine("<!-- " + fileDate + " -->");
                    }
                    else
                    {
                        tmpStream.WriteLine(currentLine);
                    }
                }

                fileStream.Close();
                tmpStream.Close();
                File.Copy("tmp.txt", file.Name, true);
                File.Delete("tmp.txt");
            }
        }
    }
}
