/*
 * Holds run options for parameter handling. Three boolean switches are packed as bits in one
 * RtFlags field, there is a preview row count that defaults to 200, and there is an optional
 * ParameterProcessor that only the second constructor sets.
 */
using System;
using Wellano.Runtime.Core;

namespace Wellano.Runtime.RunParameters
{
    public sealed class ParameterContext
    {
        [Flags]
        private enum RtFlags : uint
        {
            None = 0,
            /// <summary>Dataset preview is active.</summary>
            IsDiagnostic = 0x01 << 0,
            IsPreview = 0x01 << 1,
            /// <summary>Ignore cached results.</summary>
            IgnoreCache = 0x01 << 2
        }
        /// <summary>
        /// Each switch owns one bit. For example, IsPreview and IgnoreCache both true gives 0x02 |
        /// 0x04 = 0x06.
        /// </summary>
        private RtFlags inner;

        internal ParameterProcessor? ParameterProcessor { get; }

        /// <summary>
        /// Dataset preview is active.
        /// </summary>
        public bool IsDiagnostic
        { 
            // The getter tests only its own bit. The setter ORs the bit in or masks it out,
            // leaving the other switches unchanged.
            get => (this.inner & RtFlags.IsDiagnostic) == RtFlags.IsDiagnostic;
            set
            {
                if (value) this.inner |= RtFlags.IsDiagnostic;
                else this.inner &= ~RtFlags.IsDiagnostic;
            }
        }

        public bool IsPreview
        {
            get => (this.inner & RtFlags.IsPreview) == RtFlags.IsPreview;
            set
            {
                if (value) this.inner |= RtFlags.IsPreview;
                else this.inner &= ~RtFlags.IsPreview;
            }
        }

        /// <summary>
        /// Ignore cached results.
        /// </summary>
        public bool IgnoreCache
        {
            get => (this.inner & RtFlags.IgnoreCache) == RtFlags.IgnoreCache;
            set
            {
                if (value) this.inner |= RtFlags.IgnoreCache;
                else this.inner &= ~RtFlags.IgnoreCache;
            }
        }

        /// <summary>
        /// No range check is applied; callers can set any int.
        /// </summary>
        public int PreviewRowCount { get; set; } = 200;


        /// <summary>
        /// With this constructor, ParameterProcessor stays null.
        /// </summary>
        public ParameterContext() { }
        public ParameterContext(ParameterProcessor parameterProc) => this.ParameterProcessor = parameterProc;
    }

}
