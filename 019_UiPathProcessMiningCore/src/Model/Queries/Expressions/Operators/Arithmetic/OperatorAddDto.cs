/*
 * Holds the transferable form of an addition node; ToModel turns it into an OperatorAdd by
 * converting both operand DTOs through one resolver and carrying the Id over unchanged, while the
 * record members handle copying and type-exact equality.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Arithmetic {
    public sealed record OperatorAddDto : OperatorDto, IEquatable<OperatorAddDto>
    {
        protected override Type EqualityContract => typeof(OperatorAddDto);
        
        [SetsRequiredMembers]
        private OperatorAddDto(OperatorAddDto original) : base(original)
        {}
        public OperatorAddDto() {}
        
        public override OperatorType Operation => OperatorType.Add;
        
        public override OperatorAdd ToModel(IAppObjectResolver resolver) => new(Id, Left.ToModel(resolver), Right.ToModel(resolver));
    }
}
