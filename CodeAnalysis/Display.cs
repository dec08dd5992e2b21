/*
 * Package Operations:
 * ===================
 *  Store and display the list of items  parsed from repository
 *
 * Classes:
 * ================
 * == Display            - display the elements of list
 */
using System;
using System.Collections.Generic;

namespace CodeAnalysis
{
    /*
     * Displays the types and relationships found by the analysis
     */  
    public class Display
    {
        /// <summary>
        /// Writes one row per element in the given order, with right-aligned columns of width 10,
        /// 25, 5 and 5 for type, name, begin and end; a second pass over the same list then builds
        /// the complexity summary.
        /// </summary>
        public void displayTypes(List<Elem> elem, bool typeAnalysis)
        {
            
            
            Console.Write("\n\n\n  Types defined in Function sets:");
            Console.Write("\n ----------------------------\n");
            /// type of block   ///   name :of file     ///beginning //ending
            foreach (Elem val in elem)
            {
                Console.Write("\n  {0,10}, {1,25}, {2,5}, {3,5}",val.type,val.name,val.begin,val.end);
            }
            // The complexity summary prints only when typeAnalysis is false; passing true shows the
            // types table alone.
            if (!typeAnalysis)
            {             
                Console.Write("\n\n\n Summary of Function Complexity greater than 5");
                Console.Write("\n ----------------------------\n");
                foreach (Elem ele in elem)
                {
                    // The type must equal "function" exactly, case included, and the bound is
                    // inclusive: a function of complexity 5 or 7 is listed, one of 4 is not.
                    if (ele.type == "function" && ele.complexity >= 5)
                        Console.Write("\n  {0,25}, {1,25}, {2,5}\n",
                                        ele.name, ele.size, ele.complexity);
                }
            }

        }

        public void displayRelations(List<TypeRelations> relations)
        {
            Console.Write("\n\n\n  Relationship between the Types:");
            Console.Write("\n ----------------------------\n");
            // With an empty list only the heading is written.
            if (relations.Count != 0)
            {
                foreach (TypeRelations ele in relations)
                {
                    // Each column is left-aligned and padded to 25 characters; longer names are
                    // not cut, so they push the later columns right.
                    Console.Write("{0,-25}", ele.class1);
                    Console.Write("{0,-25}", ele.relation);
                    Console.Write("{0,-25}\n", (ele.class2));
                    
                }
            }
        }
        /// <summary>
        /// Passes the element list and the relation list to the writer in the reverse order from
        /// this method's parameters.
        /// </summary>
        public void writeToXml(List<TypeRelations> relations, List<Elem> elem)
        {
            XMLWriter wr = new XMLWriter();
            wr.writeTypes(elem,relations);

        }
        /// <summary>
        /// Builds one sample function element and one sample inheritance relation, then prints
        /// them; the XML output is not produced here.
        /// </summary>
        static void Main(string[] args)
        {

            Display d = new Display();
            Elem e = new Elem();
            TypeRelations r= new TypeRelations();

            List<TypeRelations> list1 = new List<TypeRelations>();

            e.type = "function";
            e.name = "doAction";
            r.class1 = "DetectClass";
            r.class2 = "IRule";
            r.relation = "Inheritance";
            list1.Add(r);

            List<Elem> list = new List<Elem>();
            list.Add(e);
            // Passing true prints the types table alone.
            d.displayTypes(list,true);
            d.displayRelations(list1);
           

        }
    }
}
