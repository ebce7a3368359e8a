/*
 * Values bound to runtime parameters, exposed through one Value property. RuntimeValueScalar holds
 * a single object. RuntimeValueList stores elements in nested int-keyed dictionaries, one nesting
 * level per ancestor of its RuntimeIndex. The slot is taken from each index's current position, so
 * the same list object reads and writes different elements as the shared indexes move.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellano.Runtime.RunParameters;

[DebuggerDisplay("Value = {Value}")]
public abstract class RuntimeValue
{
	protected abstract object GetValue();

	protected abstract void SetValue(object value);

	public object Value {
		get => GetValue();
		set => SetValue(value);
	}
}

public class RuntimeValueList : RuntimeValue
{
	private RuntimeIndex Index { get; }

	public RuntimeValueList(RuntimeIndex index) {
		Index = index ?? throw new ArgumentNullException(nameof(index));
	}

	[SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
	private object? GetValue(RuntimeIndex i) {
		RuntimeIndex? parent = i.Parent;
		Dictionary<int, object>? parentValue = parent == null ?
			                                       ListValues :
			                                       GetValue(parent) as Dictionary<int, object>;
		if (parentValue == null) {
			return null;
		}

		if (!parentValue.TryGetValue(i.Index, out object? value)) {
			return null;
		}

		return value;
	}

	protected override object? GetValue() {
		return GetValue(Index);
	}

	protected override void SetValue(object? value) {
		// Ancestors are stacked so the outermost is popped first. For a parent at Index 1 and own
		// Index 2, the value lands at ListValues[1][2], and any missing inner dictionary is
		// created on the way down.
		Stack<RuntimeIndex> stack = new Stack<RuntimeIndex>();
		RuntimeIndex? runtimeIndex = Index.Parent;
		
		while (runtimeIndex != null) {
			stack.Push(runtimeIndex);
			runtimeIndex = runtimeIndex.Parent;
		}

		Dictionary<int, object> dictionary = ListValues;
		while (0 < stack.Count) {
			runtimeIndex = stack.Pop();
			if (dictionary.TryGetValue(runtimeIndex.Index, out object? o)) {
				// The cast throws InvalidCastException if that slot already holds a plain value
				// rather than a dictionary.
				dictionary = (Dictionary<int, object>)o;
			}
			else {
				Dictionary<int, object> dictionary2 = new Dictionary<int, object>();
				dictionary[runtimeIndex.Index] = dictionary2;
				dictionary = dictionary2;
			}
		}
		var index = Index.Index;
		// Index -1, meaning before any Grow or after ResetIndex, throws IndexOutOfRangeException
		// instead of writing.
		dictionary[index < 0 ? throw new IndexOutOfRangeException() : index] = value;
	}

	private Dictionary<int, object> ListValues { get; } = new Dictionary<int, object>();
}

public class RuntimeValueScalar : RuntimeValue
{
	public RuntimeValueScalar() {
	}

// Backing store
	private object? value;

	protected override object? GetValue() => value;

	protected override void SetValue(object? v) => value = v;
}
