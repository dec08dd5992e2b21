namespace CodeAnalysis
{
    // One relationship between two types: class1 <relation> class2
    public class TypeRelations
    {
        public string class1;
        public string class2;
        public string relation;
    }
}
