/*
 * Pairs a non-null blssm node with the result it produced. myheg builds a text description of that
 * result each time it is read. The description lambda is passed through qsgsb.uuhsg before it is
 * stored, so myheg returns whatever that wrapper yields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace draralor {
  /// <summary>
  /// Represents a conneciton from upstream block to current downstream block
  /// </summary>
  internal class kbczn {
    private readonly Func<string> describe;

    private blssm node;
    private object result;

    public kbczn(blssm node, object result) {
      if ((node) == null) {
        throw new ArgumentNullException("node");
      }

      this.aumrf = node;
      this.nosmh = result;

      this.describe = () => {
        // Reads nosmh when myheg is read, not when the object is constructed.
        if (this.nosmh == null) {
          return NullItemDescription;
        }

        var lIterable = this.nosmh as System.Collections.IEnumerable;

        // Strings are also IEnumerable, of their characters. They are excluded so a string result
        // prints whole rather than as a list of characters.
        if (lIterable != null && lIterable.GetType() != typeof(string)) {
          return LogNode(lIterable);
        }

        return this.nosmh.ToString();
      };
      this.describe = qsgsb.uuhsg<String>(this.describe);
    }

    public blssm aumrf {
      get { return this.node; }
      private set { this.node = value; }
    }

    public object nosmh {
      get { return this.result; }
      private set { this.result = value; }
    }

    public string myheg { get { return this.describe(); } }

    /// <summary>
    /// Example: [a, b] gives "Result 0: a;Result 1: b;". A single element gives that element's
    /// ToString. An empty collection gives "&lt;empty IEnumerable&gt;".
    /// </summary>
    private static string LogNode(System.Collections.IEnumerable items) {
      var lArray = items.Cast<object>().ToArray();

      if (!lArray.Any()) {
        return EmptyCollectionDescription;
      }
      if (lArray.Length == 1) {
        return lArray[0].ToString();
      }

      int lCounter = 0;
      return lArray.Aggregate(new System.Text.StringBuilder(), (b, o) => b.AppendFormat(CultureInfo.InvariantCulture, "Result {0}: {1};", lCounter++, o)).ToString();
    }

    private const string NullItemDescription          = "<null>";
    private const string EmptyCollectionDescription   = "<empty IEnumerable>";
  }
}
