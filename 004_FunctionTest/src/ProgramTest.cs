/*
 * Runs two sample executables as child processes under mono and checks what they produce. One test
 * only looks for the sum line in standard output. The other builds a temporary profile folder
 * holding one downloaded HTML page, runs the collector against it, and compares the collection
 * text file it writes.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FunctionTest
{
    /// <summary>
    /// Runs the sample programs, which the build copies beside this test's assembly, under mono.
    /// </summary>
    [TestClass]
    public class ProgramTest
    {
        /// <summary>
        /// Returns the child's standard output, and fails the test with that output as the message
        /// when the exit code is not zero.
        /// </summary>
        private static string Run(string exe, string userProfile)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(Path.GetDirectoryName(typeof(ProgramTest).Assembly.Location), exe));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes mono match file paths regardless of case and of backslash
            // separators.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The collector test expects its input and output under this folder, below
            // Prog/_DVDDownloadedData.
            start.EnvironmentVariables["USERPROFILE"] = userProfile;
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting, so a child that fills the
                // pipe cannot block while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.AreEqual(0, process.ExitCode, output);
                return output;
            }
        }

        [TestMethod]
        public void MainNameSpacePrintsSum()
        {
            // The timing that follows varies from run to run, so only the text up to it is
            // checked.
            StringAssert.Contains(Run("MainNameSpace.exe", ""), "sum: 49995000 time: ");
        }

        [TestMethod]
        public void CollectDataWritesRecords()
        {
            string profile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string downloads = Path.Combine(profile, "Prog", "_DVDDownloadedData");
            Directory.CreateDirectory(downloads);
            // Fourteen copies of a comment line, each ending in a newline.
            string filler = new StringBuilder().Insert(0, "<!-- filler -->\n", 14).ToString();
            // The description of a disc takes up to twelve lines after its table, so filler lines
            // keep the second disc out of the first one's description.
            File.WriteAllText(Path.Combine(downloads, "Drama_1.html"),
                "<TABLE><TR><TD><A class=filmlist href=\"a.html\">\n<IMG src=\"images/first-1.jpg\" border=0>\n" +
                "<IMG src=\"images/frame.gif\"><BR>First  Film</A></TD></TR></TABLE><P>A first story.</P> trailer\n" + filler +
                "<TABLE><TR><TD><A class=filmlist href=\"b.html\">\n<IMG src=\"images/second.jpg\" border=0>\n" +
                "<IMG src=\"images/frame.gif\"><BR>Second Film</A></TD></TR></TABLE><P>Second\nstory\n");
            try
            {
                // Two discs are expected, one for each filmlist table in the page.
                StringAssert.EndsWith(Run("CollectData.exe", profile), "Total number of DVDs: 2\n");
                // The collection file is read as UTF-16.
                string collection = File.ReadAllText(Path.Combine(downloads, "_Collection", "Drama.txt"), Encoding.Unicode);
                // Title spaces are collapsed, as in "First  Film" becoming "First Film". Each
                // entry keeps the first image source and the paragraph text. The line breaks
                // inside the second story become spaces, so "Second\nstory\n" becomes "Second
                // story ".
                Assert.AreEqual("First Film\nimages/first-1.jpg\n<P>A first story.\n\n" +
                    "Second Film\nimages/second.jpg\n<P>Second story \n\n", collection);
            }
            finally
            {
                // Recursive, so the temporary profile is removed even when an assertion above has
                // failed.
                Directory.Delete(profile, true);
            }
        }
    }
}
