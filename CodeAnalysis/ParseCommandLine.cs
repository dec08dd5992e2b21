/*
 * Splits command-line arguments into options, which begin with a slash, and patterns, which are
 * everything else. Both lists stay on the instance, and the getters return them after parseCommand
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeAnalysis
{
    public class ParseCommandLine
    {
        // List<strings> for options and patterns
        List<string> patterns = new List<string>();
        List<string> options = new List<string>();

        // function to parse the arguements from command line
        public void parseCommand(string[] args)
        {
            foreach (var item in args)
            {
                // The comparison is by string value, so the first argument and any later argument
                // with the same text are skipped. For args {"x", "/s", "x"}, only "/s" is kept.
                if (item != args[0])
                {
                    if (item.StartsWith("/"))
                        options.Add(item);
                    else
                        patterns.Add(item);
                }
            }
        }

        public List<string> getOptions()
        {
            return options;
        }

        public List<string> getPatterns()
        {
            return patterns;
        }

        static void Main(string[] args)
        {
            ParseCommandLine parser = new ParseCommandLine();
            parser.parseCommand(args);
        }
    }
}
