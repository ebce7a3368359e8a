/*
 * Abstract base for an entry over a sub-query input that resolves field references and flags
 * itself as used once a field is made available in that input.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

public abstract record UnionSourceEntryBase
{
   private bool usedField;

   public bool HasUsedField
   {
      get => usedField;
      protected set => usedField = value;
   }

   public abstract ISubQuery Input { get; init; }

   /// <summary>
   /// A null from TryGetFieldRef becomes an InvalidOperationException.
   /// </summary>
   public IExpression GetFieldRef(IField f) => TryGetFieldRef(f) ?? throw new InvalidOperationException();
   public abstract IExpression? TryGetFieldRef(IField f);
   public IExpression? MakeAvailableInInput(IField f)
   {
      var r = Input.TryMakeAvailable(f);

      // The flag is set only on a non-null result and is never cleared here.
      if (r is not null)
         HasUsedField = true;

      return r;
   }
}
