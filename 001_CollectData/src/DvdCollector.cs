using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/*
Do NOT forget: The locations of the two directories given near the top of the program must be adjusted.
The purpose of this program is to collect data from files which the DVD Profiler program generates
*/

namespace CollectData
{
	class DvdCollector
	{
		private static int cnt;
		private static string searchdir;
		private static string collectdir;

		[STAThread]
		static void Main(string[] args)
		{
			//Give absolute path information
			searchdir  = System.Environment.GetEnvironmentVariable("USERPROFILE") + "\\Prog\\_DVDDownloadedData";  //Path for the files downloaded by DVD Profiler program
			collectdir = System.Environment.GetEnvironmentVariable("USERPROFILE") + "\\Prog\\_DVDDownloadedData\\_Collection";  //Path to place files created by this program

			//Search directory to collect file names
			DirectoryInfo dirinfo = new DirectoryInfo(searchdir);

			//Set up the output direcory
			if (Directory.Exists(collectdir)) Directory.Delete(collectdir, true); 
			// The output folder is emptied at each run, so appending never mixes in a previous
			// run's records.
			Directory.CreateDirectory(collectdir);
			
			//Set count to 0 and initiate search
			cnt = 0;
			foreach(FileInfo fileinfo in dirinfo.GetFiles()) ProcessFile(fileinfo.Name);
					 
			//Display the total count
			Console.Out.WriteLine("");
			// cnt sums the matches over every input file.
			Console.Out.WriteLine("Total number of DVDs: {0}", cnt);
		}
		
		public static void ProcessFile(string FileName)
		{
			//Create a FileStream to read in the input file from DVD Profiling.  Also get file size automatically
			string name = FileName.Substring(0, FileName.IndexOf("_"));
			// The text before the first underscore names the output file, so several input files
			// with the same prefix append to one text file; a name with no underscore makes
			// Substring throw.
			FileStream fs = new FileStream(searchdir + "\\" + FileName, FileMode.Open, FileAccess.Read);
			byte[] byData = new byte[fs.Length];
			fs.Read(byData, 0, byData.Length);
			fs.Close();

			//Create output file stream
			StreamWriter sw = new StreamWriter(collectdir + "\\" + name + ".txt", true, System.Text.Encoding.Unicode);

			//Copy the input file into a character array
			char[] mystring = new char[byData.Length];
			// Each byte becomes the char with the same code, so bytes above 127 map to Latin-1
			// characters; multi-byte text such as UTF-8 is not decoded.
			for(int i = 0; i < mystring.Length; i++) mystring[i] = Convert.ToChar(byData[i]);
			string myfile = new string(mystring, 0, byData.Length);

			//Build the regular expression to look for the titles in the input file
			Regex r = new Regex("A class=filmlist[\\s]*.*[\\s]*.*IMG[\\s]*src=\"(?<File>[\\w\\-/\\.]+).*[\\s]*.*[\\s]*.*gif\"[\\s]*.*<BR>(?<Title>.*\\s*.*\\s*.*)</A>.*</TABLE>(?<Desc>.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*\\s*.*)");
			MatchCollection m = r.Matches(myfile);

			//Display all titles
			Console.Out.WriteLine(name);
			for (int i = 0; i < m.Count; i++)
			{
				//Title
				string title = Regex.Replace(m[i].Groups["Title"].ToString(), @"\s+", " ");
				Console.Out.WriteLine("  Titl: "+title);

				//Source file
				string file = m[i].Groups["File"].ToString();
				Console.Out.WriteLine("  File: "+file);

				//Description
				string desc = m[i].Groups["Desc"].ToString();
				// The description runs only to the first "</P>" found in the captured lines;
				// without one the whole capture is kept.
				int j = desc.IndexOf("</P>");
				if (j < 0) j = desc.Length;
				desc = desc.Substring(0, j);
				desc = Regex.Replace(desc, @"\s+", " ");
				Console.Out.WriteLine("  Desc: "+desc);

				//Write to file
				Console.Out.WriteLine("");
				// The "\n" separators are written as a bare line feed, while WriteLine ends the
				// record with the platform newline, so each disc is title, file, description and a
				// blank line.
				sw.WriteLine("{0}\n{1}\n{2}\n", title, file, desc);
				
				//Increment count
				cnt = cnt + 1;
			}
			sw.Close();
		}

	}
}
