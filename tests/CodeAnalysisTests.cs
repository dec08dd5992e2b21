/*
 * Runs the analyzer program end to end and part by part against a fresh temporary folder holding
 * A.cs, sub/B.cs and notes.txt. The constructor writes the samples and makes that folder the
 * working folder; Dispose restores the old one and deletes it. capture redirects Console to read
 * what was printed, and run invokes a part's non-public static Main through reflection. Expected
 * lines and counts are traced from the two sample sources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

// the tests capture Console and change the working folder
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeAnalysis.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder and Dispose
    /// runs after each one.
    /// </summary>
    public class CodeAnalysisTests : IDisposable
    {
        /// <summary>
        /// Line numbers in the asserts count from the first line of this text; Item draws on a
        /// struct, an enum, a class and the undeclared External.
        /// </summary>
        const string fileA =
@"namespace Shop
{
    struct Price { }
    enum Kind { A }
    class Basket { }
    interface IItem { void set(Price p); }
    class Item : IItem, External
    {
        Price price;
        Kind kind;
        Basket basket;
        External ext;
        public void set(Price p) { basket = new Basket(); var x = new External(); }
        int count() => 1;
    }
}";
        /// <summary>
        /// Adds nested namespaces, a delegate, qualified type names and deep, whose five brace
        /// pairs give complexity 5.
        /// </summary>
        const string fileB =
@"namespace Outer
{
    namespace Inner
    {
        delegate void Done();
        class Order : Shop.Item
        {
            Order(Shop.Basket b) { }
            void add(Shop.Basket b) { }
            int deep(int n)
            {
                if (n > 0) { while (n > 1) { n--; } }
                else { n = 0; }
                for (;;) { break; }
                return n;
            }
        }
    }
}";
        // each test works in a new folder of sample files, which is also the working folder
        string dir = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Restored in Dispose, since the working folder is shared by the whole process.
        /// </summary>
        string oldDir = Directory.GetCurrentDirectory();
        string a, b;

        public CodeAnalysisTests()
        {
            Directory.SetCurrentDirectory(dir);
            Directory.CreateDirectory("sub");
            a = Path.Combine(dir, "A.cs");
            // B.cs sits one folder down, so only a search that includes subfolders finds it.
            b = Path.Combine(dir, "sub", "B.cs");
            File.WriteAllText(a, fileA);
            File.WriteAllText(b, fileB);
            File.WriteAllText("notes.txt", "not code");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            Directory.Delete(dir, true);
        }

        // what the action prints on Console
        static string capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a throwing action still gives Console back, with the
                // exception passing on to the test.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        // runs the Main of one part, as a start of the program does, and returns what it printed
        static string run(string part, params string[] args)
        {
            // The part's type is looked up by name in the assembly of Display, and args goes in as
            // the single string[] argument of Main.
            return capture(() => typeof(Display).Assembly.GetType("CodeAnalysis." + part)
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args }));
        }

        [Fact]
        public void executiveListsFilesTypesAndComplexity()
        {
            string output = run("Executive", dir, "*.cs", "/S");
            // Text before the heading lists files and types; text after it is the complexity
            // summary.
            string[] parts = output.Split("Summary of Function Complexity");
            Assert.Contains(a, parts[0]);
            Assert.Contains(b, parts[0]);
            Assert.DoesNotContain("notes.txt", output);
            Assert.Contains("Outer.Inner", parts[0]);
            Assert.Contains("deep", parts[1]);
            // count has complexity 1 and deep 5, so only deep reaches the summary.
            Assert.DoesNotContain("count", parts[1]);
        }

        [Fact]
        public void executiveShowsRelationshipsAndWritesXml()
        {
            string output = run("Executive", dir, "*.cs", "/S", "/R", "/X");
            Assert.DoesNotContain("Summary", output);
            Assert.Matches(@"Order\s+Inheritance\s+Item", output);
            XElement root = XDocument.Load(Path.Combine(dir, "output.xml")).Root;
            // 15 declarations and 8 relationships, the same totals as the two analyzer tests;
            // output.xml lands in the working folder.
            Assert.Equal(15, root.Elements("Type").Count());
            Assert.Equal(8, root.Elements("Relationship").Count());
        }

        [Fact]
        public void executiveReportsMissingInput()
        {
            Assert.Contains("Please Enter the Path and patterns", run("Executive"));
            string output = run("Executive", Path.Combine(dir, "none"), "*.cs");
            Assert.Contains("Could not find the path", output);
            // " at " would appear in a printed stack trace, so the missing path must be reported
            // as a message only.
            Assert.DoesNotContain(" at ", output);
        }

        [Fact]
        public void demonstrationsRunTheirOwnPart()
        {
            // Without arguments each part's Main runs its own sample data, so these names do not
            // come from the files in dir.
            Assert.Matches(@"doAction[\s\S]*DetectClass\s+Inheritance\s+IRule", run("Display"));
            run("XMLWriter");
            Assert.Equal("IRule", XDocument.Load("output.xml").Root.Element("Relationship").Element("Class2").Value);
            Assert.Equal("", run("ParseCommandLine", "path", "*.cs", "/S"));
        }

        [Fact]
        public void analyzerListsDeclarationsWithLinesSizeAndComplexity()
        {
            // Each entry reads kind, name, begin-end lines, size and complexity; only functions
            // get nonzero size and complexity.
            var elems = new Analyzer().doAnalysis(new[] { a, b }, false)
                .Select(e => $"{e.type} {e.name} {e.begin}-{e.end} {e.size} {e.complexity}");
            Assert.Equal(new[] {
                "namespace Shop 1-16 0 0", "struct Price 3-3 0 0", "enum Kind 4-4 0 0", "class Basket 5-5 0 0",
                "interface IItem 6-6 0 0", "class Item 7-15 0 0", "function set 13-13 1 1", "function count 14-14 1 1",
                "namespace Outer 1-19 0 0", "namespace Outer.Inner 3-18 0 0", "delegate Done 5-5 0 0",
                "class Order 6-17 0 0", "function Order 8-8 1 1", "function add 9-9 1 1", "function deep 10-16 7 5" }, elems);
        }

        [Fact]
        public void analyzerRelatesOnlyDeclaredTypesOfTheRightKind()
        {
            Analyzer analyzer = new Analyzer();
            analyzer.doAnalysis(new[] { a, b }, true);
            // External is not declared; a field of class Basket is no composition; add repeats Using Basket
            Assert.Equal(new[] {
                "IItem Using Price", "Item Inheritance IItem", "Item Composition Price", "Item Composition Kind",
                "Item Using Price", "Item Aggregation Basket", "Order Inheritance Item", "Order Using Basket" },
                analyzer.findRelationships().Select(r => $"{r.class1} {r.relation} {r.class2}"));

            // Without type analysis no roots are kept, so no relationship can be found.
            Analyzer withoutTypes = new Analyzer();
            withoutTypes.doAnalysis(new[] { a, b }, false);
            Assert.Empty(withoutTypes.findRelationships());
        }

        [Fact]
        public void parserSplitsOptionsFromPatternsAfterThePath()
        {
            ParseCommandLine parser = new ParseCommandLine();
            // The path repeats before each pattern; options keep their own case, /S and /r.
            parser.parseCommand(new[] { "src", "*.cs", "/S", "src", "*.txt", "/r" });
            Assert.Equal(new[] { "*.cs", "*.txt" }, parser.getPatterns());
            Assert.Equal(new[] { "/S", "/r" }, parser.getOptions());
        }

        [Fact]
        public void fileMgrFindsMatchingFilesOnce()
        {
            FileMgr top = new FileMgr();
            top.addPattern("*.cs");
            top.addPattern("A.*");
            top.findFiles(dir, false);
            // A.cs matches both patterns but is listed once; B.cs in sub is out of reach without
            // subfolders.
            Assert.Equal(new[] { a }, top.getFiles());

            FileMgr all = new FileMgr();
            all.addPattern("*.cs");
            all.findFiles(dir, true);
            // Sorting by length puts a first, since b's path adds the sub folder, so the check
            // does not depend on the order in which Directory.GetFiles returns files.
            Assert.Equal(new[] { a, b }, all.getFiles().OrderBy(f => f.Length));

            Assert.Throws<DirectoryNotFoundException>(() => new FileMgr().findFiles(Path.Combine(dir, "none"), false));
        }

        [Fact]
        public void displaySummaryListsComplexityFiveOrMore()
        {
            // One function on each side of the summary threshold of five.
            List<Elem> elems = new List<Elem> {
                new Elem { type = "function", name = "four", complexity = 4 },
                new Elem { type = "function", name = "five", complexity = 5 } };
            Display display = new Display();
            string summary = capture(() => display.displayTypes(elems, false)).Split("Summary")[1];
            Assert.Contains("five", summary);
            Assert.DoesNotContain("four", summary);

            string output = capture(() =>
            {
                display.displayTypes(elems, true);
                display.displayRelations(new List<TypeRelations>());
            });
            // With typeAnalysis true the summary is left out, and an empty relation list prints
            // only its heading and underline.
            Assert.DoesNotContain("Summary", output);
            Assert.EndsWith("Relationship between the Types:\n ----------------------------\n", output);
        }

        [Fact]
        public void xmlWriterWritesEmptyRootForNullLists()
        {
            // Null lists still produce an output.xml with an AllTypes root and no children.
            capture(() => new XMLWriter().writeTypes(null, null));
            XElement root = XDocument.Load("output.xml").Root;
            Assert.Equal("AllTypes", root.Name.LocalName);
            Assert.Empty(root.Elements());
        }
    }
}
