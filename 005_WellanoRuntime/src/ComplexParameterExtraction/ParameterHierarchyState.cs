/*
 * Holds two positions in a RuntimeParameter tree that is linked upward through Parent, as an
 * immutable value: each change returns a new state and leaves the old one as it was. The Try
 * methods walk Parent references from one position to the other, comparing by reference, and
 * return the levels they pass. They fail with an empty collection when the walk runs off the root
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.ComplexParameterExtraction;

[DebuggerDisplay($"{nameof(CurrentParent)} = {{{nameof(CurrentParent)}?.FullName}} ## {nameof(PreviousParent)} = {{{nameof(PreviousParent)}?.FullName}}")]
public readonly struct ParameterHierarchyState
{
    public RuntimeParameter CurrentParent { get; }
    public RuntimeParameter PreviousParent { get; }

    private ParameterHierarchyState(in RuntimeParameter currentParent, in RuntimeParameter previousParent)
    {
        CurrentParent = currentParent;
        PreviousParent = previousParent;
    }

    public ParameterHierarchyState UpdateCurrentParent(in RuntimeParameter newCurrentParent)
    {
        return new ParameterHierarchyState(newCurrentParent, PreviousParent);
    }

    public ParameterHierarchyState SetPreviousParentToCurrent()
    {
        return new ParameterHierarchyState(CurrentParent, CurrentParent);
    }

    public ParameterHierarchyState MovePreviousParentOneUp()
    {
        if (PreviousParent is null) throw new InvalidOperationException("Cannot move up from root");
        return new ParameterHierarchyState(CurrentParent, PreviousParent.Parent);
    }

    /// <summary>
    /// Example with C.Parent = B and B.Parent = A: current C and previous A push C then B, so
    /// popping gives B then C and leaves out A. A null previous parent lets the walk end at the
    /// root and succeed.
    /// </summary>
    public bool TryToDescendToCurrentParent(out Stack<RuntimeParameter> deeperLevels)
    {
        deeperLevels = new Stack<RuntimeParameter>();
        var current = CurrentParent;
        while (!ReferenceEquals(PreviousParent, current))
        {
            if (current is null)
            {
                deeperLevels.Clear();
                return false;
            }

            deeperLevels.Push(current);
            current = current.Parent;
        }

        return true;
    }

    public bool TryToAscendToCurrentParent(out Queue<RuntimeParameter> higherLevels)
    {
        higherLevels = new Queue<RuntimeParameter>();
        var current = PreviousParent;
        while (!ReferenceEquals(CurrentParent, current))
        {
            if (current is null)
            {
                higherLevels.Clear();
                return false;
            }

            higherLevels.Enqueue(current);
            current = current.Parent;
        }

        return true;
    }
}
