/*
 * Defines the query expression tree in two layers. JSON-facing DTO records are picked by their
 * "Type" property and turned into model nodes through ToModel. Model nodes validate themselves and
 * convert to AST expressions. Extension methods walk a tree through ListChildren, collect field
 * references, and build data-kind mismatch messages for arguments. Node ids are strings made
 * unique by a random GUID suffix.
 */
using Ast = UiPath.ProcessMining.Core.Services.Query.Ast;
using System.Diagnostics.CodeAnalysis;
using JsonSubTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using StronglyTypedIds;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource.Constant;
using UiPath.ProcessMining.Core.Services.Query;
using UiPath.ProcessMining.Core.Utils;
using ConstantDto = UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource.Constant.ConstantDto;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions
{
    /// <summary>
    /// Deserialization reads "Type" to choose one of the five known subtypes, and any JSON property
    /// the chosen record lacks makes deserialization fail instead of being ignored.
    /// </summary>
    [JsonObject(MissingMemberHandling = MissingMemberHandling.Error)]
    [JsonConverter(typeof(JsonSubtypes), "Type")]
    [JsonSubtypes.KnownSubType(typeof(AggregateDto), ExpressionNodeType.Aggregate)]
    [JsonSubtypes.KnownSubType(typeof(OperatorDto), ExpressionNodeType.Operator)]
    [JsonSubtypes.KnownSubType(typeof(FunctionDto), ExpressionNodeType.Function)]
    [JsonSubtypes.KnownSubType(typeof(ConstantDto), ExpressionNodeType.Constant)]
    [JsonSubtypes.KnownSubType(typeof(FieldReferenceDto), ExpressionNodeType.Reference)]
    public abstract record ExpressionNodeDto
    {

        /// <summary>
        /// Written and read as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public abstract ExpressionNodeType Type { get; }

        public ExpressionNodeId? Id { get; init; }

        /// <summary>
        /// Computed from the node, so it is left out of the JSON.
        /// </summary>
        [JsonIgnore]
        public abstract HashSet<FieldId> UsedFields { get; }

        /// <summary>
        /// Builds the model node, with the resolver passed in for looking up app objects.
        /// </summary>
        public abstract ExpressionNode ToModel(IAppObjectResolver resolver);
    }
    
    [ExpressionScopeAttribute(ExpressionScope.Any)]
    public abstract record ExpressionNode
    {
        protected ExpressionNode(ExpressionNodeId? id)
        {
            Id = id;
        }

        public ExpressionNodeId? Id { get; init; }
        public abstract ExpressionNodeType Type { get; }
        
        public abstract string Name { get; }
        public abstract DataKind DataKind { get; }
        
        
        /// <summary>
        /// Yields each offending node paired with its message, so an empty sequence means nothing
        /// was reported.
        /// </summary>
        public abstract IEnumerable<(ExpressionNode, MessageDetails)> Validate( IValidationContext context );

        /// <summary>
        /// Both conversions throw by default, so a subclass overrides only the forms it can
        /// produce, and a caller asking for the other form gets NotSupportedException.
        /// </summary>
        public virtual Ast.IExpression ToAstExpression( IAstExpressionResolver resolver )
        {
            throw new NotSupportedException( "This expression does not support non-boolean evaluations" );
        }

        public virtual Ast.IBooleanExpression ToAstBoolean( IAstExpressionResolver resolver )
        {
            throw new NotSupportedException( "This expression does not support boolean evaluations" );
        }

        public abstract bool MayReturnNull();
        /// <summary>
        /// Lists direct children only; the extension methods below recurse through this to reach
        /// the whole tree.
        /// </summary>
        public abstract IEnumerable<ExpressionNode> ListChildren();

        protected virtual string QueryPrefix => QueryConstants.ReservedName( "Expression" );

    }

    public static class ExpressionNodeExtensions
    {
        public static IEnumerable<ExpressionNode> ListExpressionNodes(this ExpressionNode root) => ListExpressionNodes<ExpressionNode>(root);

        public static IEnumerable<T> ListExpressionNodes<T>(this ExpressionNode root) where T : ExpressionNode
        {
            // An explicit stack keeps the walk iterative and lazy. Nodes are yielded pre-order,
            // but children come off the stack in reverse: for a root with children A and B the
            // order is root, then B and its subtree, then A.
            var queue = new Stack<ExpressionNode>();
            queue.Push( root );
            while( queue.Count > 0 )
            {
                var node = queue.Pop();
                // Nodes that are not of type T are still expanded, so matches below them are
                // found.
                if( node is T tNode )
                    yield return tNode;
                foreach( var child in node.ListChildren() )
                    queue.Push( child );
            }
        }

        public static IEnumerable<(ExpressionNode Node, IField Field)> ListUsedFields(this ExpressionNode root) => ListUsedFields<IField>(root);

        public static IEnumerable<(ExpressionNode Node, T Field)> ListUsedFields<T>(this ExpressionNode root) where T : IField
        {
            // Gives one entry per FieldReference node, so a field referenced twice appears twice;
            // references whose field is not a T are skipped.
            return root.ListExpressionNodes<FieldReference>().Where(reference => reference.Field is T).Select(reference => (Node: (ExpressionNode)reference, Field: (T)reference.Field));
        }

        /// <summary>
        /// Each expected tuple describes one argument: its node, the name shown in the message, and
        /// the data kinds it may have.
        /// </summary>
        public static IEnumerable<(ExpressionNode, MessageDetails)> CheckFunctionArguments( this ExpressionNode parent, params IEnumerable<(ExpressionNode Node, string Argument, DataKind[] Kinds)> expected )
        {
            foreach( var (node, argument, kinds) in expected )
            {
                if( kinds.Contains( node.DataKind ) )
                    continue;
                // The message key depends on the parent's node type and on whether one kind or
                // several are allowed. With zero kinds the plural key is chosen, and a Reference
                // parent throws NotImplementedException.
                var (child, errorKey) = (node, parent.Type, kinds.Length) switch
                {
                    (_, ExpressionNodeType.Aggregate, 1) => (node, ErrorMessageKeys.UnsupportedAggregateArgumentDataKind),
                    (_, ExpressionNodeType.Aggregate, _) => (node, ErrorMessageKeys.UnsupportedAggregateArgumentDataKinds),
                    (_, ExpressionNodeType.Function, 1) => (node, ErrorMessageKeys.UnsupportedFunctionArgumentDataKind),
                    (_, ExpressionNodeType.Function, _) => (node, ErrorMessageKeys.UnsupportedFunctionArgumentDataKinds),
                    (_, ExpressionNodeType.Operator, 1) => (node, ErrorMessageKeys.UnsupportedOperatorArgumentDataKind),
                    (_, ExpressionNodeType.Operator, _) => (node, ErrorMessageKeys.UnsupportedOperatorArgumentDataKinds),
                    (_, ExpressionNodeType.Constant, 1) => (node, ErrorMessageKeys.UnsupportedConstantArgumentDataKind),
                    (_, ExpressionNodeType.Constant, _) => (node, ErrorMessageKeys.UnsupportedConstantArgumentDataKinds),
                    _ => throw new NotImplementedException()
                };

                // Expected kinds are sorted by enum order before joining, so the text does not
                // depend on the order the caller listed them.
                yield return ( child,
                               new MessageDetails( errorKey, new Dictionary<string, string>
                               {
                                        ["argument"] = argument,
                                        ["operation"] = parent.Name,
                                        ["actual"] = node.DataKind.GetEnumMemberValue(),
                                       ["expected"] = string.Join( ", ", kinds.Order().Select( e => e.GetEnumMemberValue() ) )
                               } ) );
            }
        }

        /// <summary>
        /// Checks an aggregate's argument against the kinds it accepts.
        /// </summary>
        public static IEnumerable<(ExpressionNode, MessageDetails)> CheckFunctionArguments( this Aggregates.Aggregate parent, string argument, params DataKind[] kinds ) =>
            parent.CheckFunctionArguments( [(parent.Expression, argument, kinds)] );

    }

    [StronglyTypedId( Template.String )]
    [SuppressMessage("Design", "MA0097:A class that implements IComparable<T> or IComparable should override comparison operators", Justification = "Generated code")]
    [SuppressMessage("Design", "CA1043:Use Integral Or String Argument For Indexers", Justification = "Generated code")]
    public readonly partial struct ExpressionNodeId
    {

        /// <summary>
        /// Appends "__" and a 32-digit hex GUID to the prefix, which defaults to "expression". For
        /// example, New("sum") gives "sum__" followed by 32 hex digits, so repeated calls with the
        /// same prefix still differ.
        /// </summary>
        public static ExpressionNodeId New( string? value = null )
        {
            var guid = Guid.NewGuid().ToString( "N" );
            return new ExpressionNodeId( ( value ?? "expression" ) + "__" + guid );
        }
    }

    /// <summary>
    /// Holds a single ExpressionScope and may be placed on classes, properties and fields; the base
    /// ExpressionNode record carries Any.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ExpressionScopeAttribute : Attribute
    {
        public ExpressionScopeAttribute( ExpressionScope value )
        {
            Value = value;
        }

        public ExpressionScope Value { get; }
    }
}
