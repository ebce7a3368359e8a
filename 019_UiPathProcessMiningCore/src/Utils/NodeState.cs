namespace UiPath.ProcessMining.Core.Utils
{
    /// <summary>
    /// Defines the state of a node in a dependency graph during topological sorting.
    /// </summary>
    public enum NodeState
    {
        /// <summary>
        /// The node has not been visited yet.
        /// </summary>
        NotVisited,

        /// <summary>
        /// The node is currently being visited (in the current recursion path).
        /// </summary>
        Visiting,

        /// <summary>
        /// The node has been fully visited and processed.
        /// </summary>
        Visited
    }
}
