/*
 * Builds an XML report of analyzed types and the relationships between them, and saves it as
 * output.xml in the working directory. writeTypes fills the XDocument held in the xml field with a
 * declaration, a comment and one AllTypes root. It then adds one entry per Elem and one per
 * TypeRelations, and saves the result. Main is a small driver that passes one sample element and
 * one sample relation through writeTypes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace CodeAnalysis
{
  public class XMLWriter
            {
                /// <summary>
                /// The path is fixed when the writer is constructed, from the process's current
                /// directory, so the file lands wherever the program was started.
                /// </summary>
                private string outputPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), 
                  @"output.xml");
      
                private System.Xml.Linq.XDocument xml = new System.Xml.Linq.XDocument();
                
                public void writeTypes(List<Elem> elem,List<TypeRelations> relations)
                {
                  // The path is printed before the document is built or saved, so it appears even
                  // if saving later fails.
                  Console.Write("Written XML file is at path{0,-5}\n", this.outputPath);
                  xml.Declaration = new System.Xml.Linq.XDeclaration
                    ("1.0", "utf-8", "yes");
      
                  System.Xml.Linq.XComment comment = new System.Xml.Linq.XComment
                    ("Code Analyzer output");
                    xml.Add(comment);

                  System.Xml.Linq.XElement allTypes = new System.Xml.Linq.XElement
                    ("AllTypes");
                    xml.Add(allTypes);
      
                  // A null list only skips its section, so the AllTypes root is still saved and is
                  // empty when both lists are null.
                  if(elem != null)
                  {
                    foreach (var output in elem)
      
                    {
                      // Each Elem becomes a Type wrapper whose own Type child holds the element's
                      // kind, giving for the sample
                      // <Type><Type>function</Type><Name>doAction</Name><Begin/><End/></Type>
                      // shape nesting.
                      System.Xml.Linq.XElement currentElem = new System.Xml.Linq.XElement
                        ("Type");
                      allTypes.Add(currentElem);
                      
                      System.Xml.Linq.XElement type = new System.Xml.Linq.XElement
                        ("Type", output.type);
                      currentElem.Add(type);

                      System.Xml.Linq.XElement name = new System.Xml.Linq.XElement
                        ("Name", output.name);
                      currentElem.Add(name);

                      System.Xml.Linq.XElement begin = new System.Xml.Linq.XElement
                        ("Begin", output.begin);
                      currentElem.Add(begin);

                      System.Xml.Linq.XElement end = new System.Xml.Linq.XElement
                        ("End", output.end);
                      currentElem.Add(end);
                    }
                  }

                  // Relationship entries are added to the same AllTypes root after every Type
                  // entry, so the two kinds of entry are never interleaved.
                  if(relations != null)
                  {
                    foreach (var output in relations)
                    {
                      System.Xml.Linq.XElement currentElem = new System.Xml.Linq.XElement
                        ("Relationship");
                      allTypes.Add(currentElem);
                      
                      System.Xml.Linq.XElement class1 = new System.Xml.Linq.XElement
                        ("Class1", output.class1);
                      currentElem.Add(class1);

                      System.Xml.Linq.XElement class2 = new System.Xml.Linq.XElement
                        ("Class2", output.class2);
                      currentElem.Add(class2);

                      System.Xml.Linq.XElement relation = new System.Xml.Linq.XElement
                        ("Relation", output.relation);
                      currentElem.Add(relation);
                    }
                  }

                  // Save writes the document with its declaration and replaces any file already at
                  // the path.
                  xml.Save(this.outputPath);
                }

                /// <summary>
                /// Sets only type and name on the sample Elem, so Begin and End hold whatever
                /// defaults Elem gives them.
                /// </summary>
                static void Main(string[] args)
                {
                  XMLWriter xmll = new XMLWriter();
                  Elem tree = new Elem();
                  TypeRelations relsTree = new TypeRelations();
                  List<TypeRelations> relsList = new List<TypeRelations>();

                  tree.type = "function";
                  tree.name = "doAction";

                  relsTree.class1 = "DetectClass";
                  relsTree.class2 = "IRule";
                  relsTree.relation = "Inheritance";
                  relsList.Add(relsTree);

                  List<Elem> treeList = new List<Elem>();
                  treeList.Add(tree);

                  xmll.writeTypes(treeList,relsList);

                }
  }
}
