/*
 * Turns each RunState member into its member name as text through a switch expression, and throws
 * NotImplementedException for any value outside the seven listed members.
 */
using System;

using Wellano.Persistence.Monitoring;

namespace Wellano.Persistence.Monitoring
{
    public static class RunStateExtensions
    {
        public static string AsString(this RunState val)
        {
            // A member added to RunState without its own arm, or an integer cast to RunState that
            // matches no member, reaches the discard arm and throws when it runs.
            return val switch
                   {
                            RunState.Unknown                               => "Unknown",
                            RunState.Created                               => "Created",
                            RunState.Running                               => "Running",
                            RunState.FinishedNoErrors                      => "FinishedNoErrors",
                            RunState.FinishedErrors                        => "FinishedErrors",
                            RunState.NotAvailable                          => "NotAvailable",
                            RunState.Cancelled                             => "Cancelled",
                            _                                              => throw new NotImplementedException()
                   };
        }
    }
}
