using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Rebex.Utils;

namespace draralor {
  /// <summary>
  /// Helper for various tasks connected with functional programming.
  /// </summary>
  internal static class ltdpr {
    public static idwis<TState, TOutput> qvjao<TOutput, TState>(TState transformState, IEnumerable<TOutput> outputs) {
      return new idwis<TState, TOutput>(transformState, outputs);
    }

    public static idwis<TState, TOutput> ixvpb<TOutput, TState>(TState transformState, TOutput output) {
      return new idwis<TState, TOutput>(transformState, output);
    }
  }

    /// <summary>
    /// Represents states for state-transform function - Tuple&lt;TState, TOutput>
    ///
    /// USAGE:  return ltdpr.ixvpb(status-to-transform-to, output-to-return);       // for IterableState
    ///         return ltdpr.qvjao(status-to-transform-to, outputs-to-return);      // for IEnumerable
    /// </summary>
    internal struct idwis<TState, TOutput> {
        /// <summary>
        /// A null sequence is rejected, so when lldha is false, ktzfx is never null; the
        /// single-output constructor leaves it null.
        /// </summary>
        public idwis(TState transformState, IEnumerable<TOutput> outputs) {
            if ((outputs) == null) {
                throw new ArgumentNullException("outputs");
            }

            this.transformState = transformState;
            this.outputs = outputs;

            // isInitialized tells a built value apart from default(idwis), where every field,
            // including this flag, is false or null.
            this.isInitialized = true;
            this.isSingleOutput = false;
            this.output = default(TOutput);
        }

        public idwis(TState transformState, TOutput output) {
            this.transformState = transformState;
            this.output = output;

            this.isInitialized = true;
            this.isSingleOutput = true;
            this.outputs = null;
        }

        [ReadOnlyField]
        private IEnumerable<TOutput> outputs;

        [ReadOnlyField]
        private TState transformState;

        [ReadOnlyField]
        private bool isInitialized;

        [ReadOnlyField]
        private bool isSingleOutput;

        [ReadOnlyField]
        private TOutput output;

        public bool lldha {
            get { return this.isSingleOutput; }
        }

        public TOutput orntm {
            get { return this.output; }
        }

        public IEnumerable<TOutput> ktzfx {
            get { return this.outputs; }
        }

        public TState qpqjx {
            get { return this.transformState; }
        }

        public bool ajasl {
            get { return this.isInitialized; }
        }
    }

    /// <summary>
    /// Helper for pipeline flow contexts
    /// </summary>
    internal class njqbw {
        public static rhfet<TInput> tglrb<TInput>(TInput input, eyypu dataFlowContext) {
            return new rhfet<TInput>(dataFlowContext, input);
        }
    }

    /// <summary>
    /// Represents initial flow context passed alogn the pipeline
    /// </summary>
    internal struct rhfet<TInput> {
        public rhfet(eyypu dataFlowContext, TInput input) {
            if ((dataFlowContext) == null) {
                throw new ArgumentNullException("dataFlowContext");
            }

            // For a value type TInput, this comparison is never true, so only reference or
            // nullable inputs can be rejected.
            if ((input) == null) {
                throw new ArgumentNullException("input");
            }

            this.dataFlowContext = dataFlowContext;
            this.input = input;

            // A default(rhfet) has bklvy false and a null context, so callers can detect a context
            // that was never built through this constructor.
            this.isInitialized = true;
        }

        private readonly eyypu dataFlowContext;

        private readonly TInput input;

        private readonly bool isInitialized;

        /// <summary>
        /// True iff this instance of context has been initialized
        /// </summary>
        public bool bklvy {
            get { return this.isInitialized; }
        }

        /// <summary>
        /// Flow context to which to propagate some errors/data from data-flow logic
        /// </summary>
        public eyypu nzznc {
            get { return this.dataFlowContext; }
        }

        /// <summary>
        /// Represents initial input to the pipeline
        /// </summary>
        public TInput rfiou {
            get { return this.input; }
        }
    }
}
