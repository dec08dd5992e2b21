/*
 * Package Operations:
 * -------------------
 *  The Executive class contains the Main method and a helper for displaying results.
 *  It serves as the entrance of the Dependency+Analysis Programm.
 *  
 *  In the Main method, this class parses the command line, finds the matching files,
 *  analyzes them and displays the results.
 *  
 *
 *  Public Interface:
 *  -----------------
 *      The Main method of the Executive class is the interface between console 
 *  call and all functions of the program. It accepts a path followed by 
 *  patterns and options (/S, /R, /X).
 *
 *  Build Process:
 *  --------------
 *  Required Files:
 *     Analyzer.cs, Display.cs, FileMgr.cs, ParseCommandLine.cs
 *     IAnalyzer.cs, IDisplay.cs, IFileMgr.cs, IParseCommandLine.cs
 *    
 *  Maintenance History:
 *  --------------------
 *  ver 4.0 : 10 Feb 16
 *  - first release
 */



using System;
using System.Collections.Generic;

namespace CodeAnalysis
{
    class Executive
    {
        /// <summary>
        /// Writes the type list, the relations and the XML output in that order, each step governed
        /// by its own flag.
        /// </summary>
        static private void displayOutputs(List<Elem> output, List<TypeRelations> relations, Boolean xmlOutput, Boolean typeAnalysis)
        {
            Display display = new Display();
                    
            if(output!=null)
                display.displayTypes(output, typeAnalysis);
            
            // Relations are shown only with /R, which is also the only case in which they were
            // computed.
            if (typeAnalysis)
            {
                if (relations != null)
                    display.displayRelations(relations);
            }
            if (xmlOutput)
                display.writeToXml(relations, output);
        }

        static void Main(string[] args)
        {
            String path;
            Boolean subdirs;
            Boolean typeAnalysis, xmlOutput;

            // Without arguments there is no path, so the tool stops before any parsing.
            if (args.Length == 0)
            {
                Console.Write("\nPlease Enter the Path and patterns\n");
                return;
            }

            Console.Write("\n  Demonstrating Code Analyzer");
            Console.Write("\n ======================\n");

            Console.Write(args[0]);
            // The first argument is always taken as the search path, and the parser receives the
            // full argument array.
            path = args[0];
            subdirs = false;
            typeAnalysis = false;
            xmlOutput = false;

            ParseCommandLine commandParser = new ParseCommandLine();
            Analyzer analyzer = new Analyzer();

            commandParser.parseCommand(args);

            List<string> patterns = commandParser.getPatterns();
            List<string> options = commandParser.getOptions();

            FileMgr fileMgr = new FileMgr();

            foreach (string pattern in patterns)
            {
                fileMgr.addPattern(pattern);
            }

            // Options are matched exactly and case-sensitively, so "/s" is ignored; repeating a
            // flag has no extra effect.
            foreach (string option in options)
            {
                if (option == "/S") // recurse in subdirs
                    subdirs = true;
                if (option == "/R") // type analysis
                    typeAnalysis = true;
                if (option == "/X") // Xml output
                    xmlOutput = true;
            }

            // Any exception from searching, analysis or output is reported as its message alone,
            // and the program then ends normally.
            try
            {
                fileMgr.findFiles(path, subdirs);
                fileMgr.displayFiles();
                // The analyzer is told whether /R was given before it runs, and findRelationships
                // is called only after doAnalysis.
                List<Elem> output = analyzer.doAnalysis(fileMgr.getFiles().ToArray(), typeAnalysis);

                List<TypeRelations> relations = null;
                if (typeAnalysis)
                    relations = analyzer.findRelationships();

                // Relations are null unless /R was given, so the display step must tolerate a null
                // list; the XML writer receives them even then.
                displayOutputs(output, relations, xmlOutput, typeAnalysis);
            }
            catch (Exception ex)
            {
                Console.Write("\n\n  {0}\n", ex.Message);
            }
        }
    }
}
