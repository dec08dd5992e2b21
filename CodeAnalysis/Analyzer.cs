/*
 * Parses C# files with Roslyn into Elem records of their declarations, then derives relationships
 * between the declared types from the same syntax trees. doAnalysis must run with typeAnalysis
 * true before findRelationships, because it fills roots and typeKinds, the state that
 * findRelationships and addRelation read. Each type reference found in the second pass is resolved
 * by its simple name against typeKinds and stored once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace CodeAnalysis
{
    /*
     * Pass one (doAnalysis) lists the types and functions of C# files,
     * pass two (findRelationships) the relationships between those types
     */
    public class Analyzer
    {
        // kept by pass one for pass two, only when type analysis is asked for
        List<SyntaxNode> roots = new List<SyntaxNode>();
        /// <summary>
        /// Maps a simple type name to its kind; TryAdd keeps the first declaration, so like-named
        /// types in different namespaces share one entry.
        /// </summary>
        Dictionary<string, string> typeKinds = new Dictionary<string, string>();

        /// <summary>
        /// Elems come file by file in document order, an enclosing declaration before its members;
        /// a second call appends to roots and typeKinds instead of resetting them.
        /// </summary>
        public List<Elem> doAnalysis(string[] files, bool typeAnalysis)
        {
            List<Elem> output = new List<Elem>();
            foreach (string file in files)
            {
                SyntaxNode root = CSharpSyntaxTree.ParseText(File.ReadAllText(file)).GetRoot();
                if (typeAnalysis)
                    roots.Add(root);
                foreach (SyntaxNode node in root.DescendantNodes())
                {
                    Elem elem = makeElem(node);
                    if (elem == null)
                        continue;
                    output.Add(elem);
                    // Leaving out namespaces and functions means only class, interface, struct,
                    // enum and delegate names can become relation targets.
                    if (typeAnalysis && elem.type != "namespace" && elem.type != "function")
                        typeKinds.TryAdd(elem.name, elem.type);
                }
            }
            return output;
        }

        // the Elem of a declaration, null for any other node
        static Elem makeElem(SyntaxNode node)
        {
            // function is set for any method-like node, but the switch keeps only methods and
            // constructors with a block or '=>' body; a bodiless interface method yields null and
            // is skipped.
            BaseMethodDeclarationSyntax function = node as BaseMethodDeclarationSyntax;
            Elem elem = new Elem();
            elem.type = node switch
            {
                BaseNamespaceDeclarationSyntax => "namespace",
                ClassDeclarationSyntax => "class",
                InterfaceDeclarationSyntax => "interface",
                StructDeclarationSyntax => "struct",
                EnumDeclarationSyntax => "enum",
                DelegateDeclarationSyntax => "delegate",
                MethodDeclarationSyntax or ConstructorDeclarationSyntax
                    when function.Body != null || function.ExpressionBody != null => "function",
                _ => null
            };
            if (elem.type == null)
                return null;
            // Nested namespaces are joined outermost first, so Inner declared inside Outer gives
            // "Outer.Inner".
            elem.name = node switch
            {
                BaseNamespaceDeclarationSyntax => string.Join(".", node.AncestorsAndSelf()
                    .OfType<BaseNamespaceDeclarationSyntax>().Reverse().Select(ns => ns.Name.ToString())),
                BaseTypeDeclarationSyntax type => type.Identifier.Text,
                DelegateDeclarationSyntax del => del.Identifier.Text,
                MethodDeclarationSyntax method => method.Identifier.Text,
                _ => ((ConstructorDeclarationSyntax)node).Identifier.Text
            };
            FileLinePositionSpan lines = node.GetLocation().GetLineSpan();
            elem.begin = lines.StartLinePosition.Line + 1;
            elem.end = lines.EndLinePosition.Line + 1;
            if (function != null)
            {
                // one scope for each '{', and one for a body written with '=>'
                elem.size = elem.end - elem.begin + 1;
                elem.complexity = node.DescendantTokens().Count(t => t.IsKind(SyntaxKind.OpenBraceToken))
                    + (function.ExpressionBody != null ? 1 : 0);
            }
            return elem;
        }

        /// <summary>
        /// Reads only the roots kept by doAnalysis, so without a typed first pass it returns an
        /// empty list; relations come in document order.
        /// </summary>
        public List<TypeRelations> findRelationships()
        {
            List<TypeRelations> relations = new List<TypeRelations>();
            foreach (SyntaxNode root in roots)
            {
                foreach (SyntaxNode node in root.DescendantNodes())
                {
                    // Inheritance accepts any declared kind, Aggregation only classes, Composition
                    // only structs and enums, and Using any kind; a parameter counts only when its
                    // list belongs to a method or constructor, so lambda, delegate and local
                    // function parameters are skipped.
                    if (node is BaseTypeSyntax baseType)
                        addRelation(relations, node, baseType.Type, "Inheritance");
                    else if (node is ObjectCreationExpressionSyntax creation)
                        addRelation(relations, node, creation.Type, "Aggregation", "class");
                    else if (node is FieldDeclarationSyntax field)
                        addRelation(relations, node, field.Declaration.Type, "Composition", "struct", "enum");
                    else if (node is ParameterSyntax parameter
                        && (node.Parent.Parent is MethodDeclarationSyntax || node.Parent.Parent is ConstructorDeclarationSyntax))
                        addRelation(relations, node, parameter.Type, "Using");
                }
            }
            return relations;
        }

        // adds class1 -relation- class2 once, where class1 is the innermost class, struct or interface
        // around node and class2 a type of pass one, of one of kinds when they are given
        void addRelation(List<TypeRelations> relations, SyntaxNode node, TypeSyntax type, string relation, params string[] kinds)
        {
            TypeDeclarationSyntax owner = (TypeDeclarationSyntax)node.Ancestors().FirstOrDefault(a =>
                a is ClassDeclarationSyntax || a is StructDeclarationSyntax || a is InterfaceDeclarationSyntax);
            if (type is QualifiedNameSyntax qualified)
                type = qualified.Right;
            // A generic name gives its identifier without type arguments; arrays, nullables and
            // predefined types keep their full text, such as "Price[]", which names no
            // declaration.
            string class2 = type is SimpleNameSyntax simple ? simple.Identifier.Text : type.ToString();
            string kind;
            // External in the tests is undeclared and is dropped here, as is any reference outside
            // a class, struct or interface.
            if (owner == null || !typeKinds.TryGetValue(class2, out kind) || (kinds.Length > 0 && !kinds.Contains(kind)))
                return;
            string class1 = owner.Identifier.Text;
            // Order's constructor and add both take Basket, yet only one Order Using Basket is
            // stored.
            if (!relations.Any(r => r.class1 == class1 && r.relation == relation && r.class2 == class2))
                relations.Add(new TypeRelations { class1 = class1, relation = relation, class2 = class2 });
        }
    }
}
