using System;
using System.Collections.Generic;
using System.IO;

namespace CodeAnalysis
{
    // Finds the files in a path that match the added patterns
    public class FileMgr
    {
        List<string> files = new List<string>();
        List<string> patterns = new List<string>();

        public void addPattern(string pattern)
        {
            patterns.Add(pattern);
        }

        // A path that does not exist throws, with or without patterns
        public void findFiles(string path, bool subdirs)
        {
            if (!Directory.Exists(path))
                throw new DirectoryNotFoundException("Could not find the path '" + path + "'.");
            SearchOption option = subdirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string pattern in patterns)
            {
                foreach (string file in Directory.GetFiles(path, pattern, option))
                {
                    // a file matched by several patterns is kept once
                    if (!files.Contains(file))
                        files.Add(file);
                }
            }
        }

        public void displayFiles()
        {
            foreach (string file in files)
                Console.Write("\n  {0}", file);
        }

        public List<string> getFiles()
        {
            return files;
        }
    }
}
