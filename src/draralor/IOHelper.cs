/*
 * Static helpers that turn jabzs step values into the three progress-state enums, and that
 * normalize or test path strings. Each converter maps default(jabzs) to the default of its target
 * enum and throws ArgumentException for any value it has no case for. The path helpers take a
 * caller-supplied separator array whose first entry is the canonical separator.
 */
using System;
using Rebex.IO;

namespace draralor
{
	static class IOHelper
	{
		/// <summary>
		/// Only the four directory and hierarchy steps are accepted here, so any delete or transfer
		/// step falls through to the throw.
		/// </summary>
		public static TraversingState ToTraversingState(jabzs step)
		{
			switch (step)
			{
			    case default(jabzs):
			        return default(TraversingState);
			    case jabzs.jnxwv:
			        return TraversingState.DirectoryRetrieving;
			    case jabzs.rmvva:
			        return TraversingState.DirectoryRetrieved;
			    case jabzs.gwanv:
			        return TraversingState.HierarchyRetrieving;
			    case jabzs.wqpbz:
			        return TraversingState.HierarchyRetrieved;
			}

			throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
		}
		/// <summary>
		/// cxwwv and tmnwz also appear in ToTransferProgressState, so the same step means
		/// FileDeleting here but FileTransferring there.
		/// </summary>
		public static DeleteProgressState ToDeleteProgressState(jabzs step)
		{
			switch (step)
			{
			    case default(jabzs):
			        return default(DeleteProgressState);
			    case jabzs.cxwwv:
			        return DeleteProgressState.FileDeleting;
			    case jabzs.nzvgl:
			        return DeleteProgressState.FileDeleted;
			    case jabzs.tmnwz:
			        return DeleteProgressState.DirectoryProcessing;
			    case jabzs.ldasc:
			        return DeleteProgressState.DirectoryDeleted;
			    case jabzs.rephl:
			        return DeleteProgressState.DeleteCompleted;
			}

			throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
		}
		public static TransferProgressState ToTransferProgressState(jabzs step)
		{
			switch (step)
			{
			    case default(jabzs):
			        return default(TransferProgressState);
			    case jabzs.cxwwv:
			        return TransferProgressState.FileTransferring;
			    case jabzs.aqpie:
			        return TransferProgressState.FileTransferred;
			    case jabzs.fbhxo:
			        return TransferProgressState.DataBlockProcessed;
			    case jabzs.tmnwz:
			        return TransferProgressState.DirectoryProcessing;
			    case jabzs.rephl:
			        return TransferProgressState.TransferCompleted;
			}

			throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
		}
		/// <summary>
		/// Replaces until a pass leaves the length unchanged, which collapses overlapping runs:
		/// "a///b" with "//" to "/" gives "a//b", then "a/b", then stops. A replacement of equal
		/// length is applied only once.
		/// </summary>
		public static String ReplaceRepeatedly(String text, String oldValue, String newValue)
		{
			var replaced = text.Replace(oldValue, newValue);
			while (replaced.Length != text.Length)
			{
				text = replaced;
				replaced = text.Replace(oldValue, newValue);
			}

			return replaced;
		}
		public static Boolean StartsWithAny(String text, params Char[] chars)
		{
			if (text.Length == 0)
			{
				return false;
			}

			return IsAnyAt(text, 0, chars);
		}
		public static Boolean EndsWithAny(String text, params Char[] chars)
		{
			if (text.Length == 0)
			{
				return false;
			}

			return IsAnyAt(text, text.Length - 1, chars);
		}
		/// <summary>
		/// There is no bounds check, so index must lie inside text; the two callers above reject
		/// empty strings for this reason.
		/// </summary>
		public static Boolean IsAnyAt(String text, Int32 index, params Char[] chars)
		{
			return (Array.IndexOf(chars, text[index]) >= 0);
		}
		public static String NormalizePath(String path, Char[] separators, Boolean skipDriveHandling, out Boolean endsWithSeparator, out Boolean endsWithDotSegment)
		{
			var separator = separators[0];
			for (var i = 1; i < separators.Length; i++)
			{
				path = path.Replace(separators[i], separator);
			}

			if (!skipDriveHandling)
			{
			    if (path.Length > 1)
			    {
			        // A letter followed by vcxwq.yvvna is passed through yqtvm.biuoe. If a third
			        // character follows and is not the separator, the rest is appended with
			        // Path.Combine; a path that already continues with the separator is left as
			        // is.
			        if (char.IsLetter(path[0]) && path[1] == vcxwq.yvvna)
			        {
			            if (path.Length == 2)
			            {
			                path = yqtvm.biuoe(path);
			            }
			            else if (path[2] != separator)
			            {
			                path = System.IO.Path.Combine(yqtvm.biuoe(path.Substring(0, 2)), path.Remove(0, 2));
			            }
			        }
			    }
			}

			endsWithSeparator = (path[path.Length - 1] == separator);
			// The path must be non-empty, since its last character is read directly. The flags
			// come from a trimmed copy, but the returned path keeps its outer separators. With
			// '/', "/a/b/.." trims to "a/b/.." and sets endsWithDotSegment, while "..." takes the
			// default case and does not.
			var trimmed = path.Trim(separator);
			switch (trimmed.Length)
			{
			    case 0:
			        endsWithDotSegment = false;
			        break;
			    case 1:
			        endsWithDotSegment = trimmed[0] == '.';
			        break;
			    case 2:
			        endsWithDotSegment = trimmed.Equals("..", StringComparison.Ordinal);
			        break;
			    default:
			        endsWithDotSegment = trimmed.EndsWith(separator + ".", StringComparison.Ordinal) || trimmed.EndsWith(separator + "..", StringComparison.Ordinal);
			        break;
			}

			return path;
		}

		public static Boolean IsDirectoryPath(String path, Char[] separators)
		{
			Boolean endsWithSeparator, endsWithDotSegment;
			NormalizePath(path, separators, false, out endsWithSeparator, out endsWithDotSegment);

			if (endsWithSeparator)
			{
				return true;
			}

			return endsWithDotSegment;
		}
		/// <summary>
		/// Returns true only when a character from vcxwq.fgylx occurs and its index is below the
		/// value licmh.uuzpf returns; with no such character the result is false.
		/// </summary>
		public static Boolean HasInvalidCharBeforeSeparator(String path, Char[] separators)
		{
			var invalidIndex = path.IndexOfAny(vcxwq.fgylx);
			var separatorIndex = licmh.uuzpf(path, separators);
			if (invalidIndex >= 0)
			{
				return invalidIndex < separatorIndex;
			}

			return false;
		}
	}
}
