namespace CodeAnalysis
{
    // One declaration found by the analysis: its kind, name, lines, size and complexity
    public class Elem
    {
        public string type;
        public string name;
        public int begin;
        public int end;
        public int size;
        public int complexity;
    }
}
