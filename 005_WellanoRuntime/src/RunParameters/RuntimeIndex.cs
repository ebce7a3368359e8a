/*
 * A cursor over list slots, with an optional parent for nesting. Grow appends a slot and moves
 * onto it, MoveNext steps forward up to Size-1, and ResetIndex rewinds to -1.
 */
using System;
using System.Diagnostics;

namespace Wellano.Runtime.RunParameters;

[DebuggerDisplay("Index = {Index}, Size = {Size}")]
public class RuntimeIndex
{
	public readonly RuntimeIndex Parent;

	public RuntimeIndex(RuntimeIndex parent) {
		Parent = parent;
	}

	public int Size { get; private set; }
	public int Index { get; private set; } = -1;

	public void Grow() {
		Size++;
		Index++;
	}

	public bool MoveNext() {
		// At Size 2 and Index 1, this returns false and leaves Index unchanged.
		if (Index >= Size - 1)
			return false;
		
		Index++;
		return true;
	}

	public void ResetIndex() {
		Index = -1;
	}
}
