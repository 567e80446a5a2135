using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Operations;
using PowerShellSE;

namespace Assets
{
	/// The editing rules of the commands, on the buffer alone: each is one edit and gives back the span of the new text.
	internal static partial class CommandRouter
	{
		/// Puts each line of the span through the rule, in one edit; a span ending at a line's start leaves that line out.
		internal static Span TransformLines(ITextBuffer buffer, Span span, Func<string, string> rule)
		{
			ITextSnapshot snapshot = buffer.CurrentSnapshot;
			ITextSnapshotLine first = snapshot.GetLineFromPosition(span.Start);
			ITextSnapshotLine last = snapshot.GetLineFromPosition(span.End);
			if (last.LineNumber > first.LineNumber && last.Start == span.End)
				last = snapshot.GetLineFromLineNumber(last.LineNumber - 1);
			StringBuilder text = new StringBuilder();
			for (int i = first.LineNumber; i <= last.LineNumber; i++)
			{
				ITextSnapshotLine line = snapshot.GetLineFromLineNumber(i);
				text.Append(rule(line.GetText()));
				if (i < last.LineNumber)
					text.Append(snapshot.GetText(line.End, snapshot.GetLineFromLineNumber(i + 1).Start - line.End));
			}
			buffer.Replace(Span.FromBounds(first.Start, last.End), text.ToString());
			// The span covers the new lines, without the last line's break.
			return new Span(first.Start, text.Length);
		}

		internal static string CommentLine(string line)
		{
			return "#" + line;
		}

		/// Takes away the # that starts the line, after its indent.
		internal static string UncommentLine(string line)
		{
			// For "\t  # x", start is 3 and the result is "\t   x". An empty or blank line stays
			// as it is.
			int start = line.Length - line.TrimStart(' ', '\t').Length;
			return start < line.Length && line[start] == '#' ? line.Remove(start, 1) : line;
		}

		/// The line with its indent made of tabs of Lib.TabSpace's width (the rest in spaces), or only of spaces.
		internal static string Indent(string line, bool tabs)
		{
			// Lib.TabSpace's length is the tab width and a divisor, so it has to be at least 1.
			int size = Lib.TabSpace.Length;
			int n = 0, width = 0;
			for (; n < line.Length && (line[n] == ' ' || line[n] == '\t'); n++)
				width = line[n] == '\t' ? (width / size + 1) * size : width + 1;
			string indent = tabs ? new string('\t', width / size) + new string(' ', width % size) : new string(' ', width);
			return indent + line.Substring(n);
		}

		internal static string TabifyLine(string line)
		{
			return Indent(line, true);
		}

		internal static string UntabifyLine(string line)
		{
			return Indent(line, false);
		}

		/// The text of the span in upper (or lower) case.
		internal static Span ChangeCase(ITextBuffer buffer, Span span, bool upper)
		{
			string text = buffer.CurrentSnapshot.GetText(span);
			// ToUpper and ToLower use the current culture and keep the length, so the same span
			// covers the new text.
			buffer.Replace(span, upper ? text.ToUpper() : text.ToLower());
			return span;
		}

		internal static FindOptions GetFindOptions(FindReplaceModel model, bool reverse)
		{
			return (model.MatchCase ? FindOptions.MatchCase : FindOptions.None)
				| (model.WholeWord ? FindOptions.WholeWord : FindOptions.None)
				| (model.UseRegularExpression ? FindOptions.UseRegularExpressions : FindOptions.None)
				| (reverse ? FindOptions.SearchReverse : FindOptions.None);
		}

		/// The match after the selection (before it, reverse), wrapping around the text; null when there is none.
		internal static SnapshotSpan? FindMatch(IFindLogic find, FindReplaceModel model, ITextSnapshot snapshot, Span selection, bool reverse)
		{
			// Starting past the selection (before it, in reverse) keeps the current match from
			// being found again.
			return find.FindNext(snapshot, reverse ? selection.Start : selection.End, true, model.FindWhat, GetFindOptions(model, reverse));
		}

		/// Replaces the selection when it is a match, then gives the next match after it (or null).
		internal static SnapshotSpan? ReplaceMatch(IFindLogic find, FindReplaceModel model, ITextBuffer buffer, Span selection)
		{
			FindOptions options = GetFindOptions(model, false);
			SnapshotSpan? match = find.FindNext(buffer.CurrentSnapshot, selection.Start, false, model.FindWhat, options);
			// The selection is replaced only when a match starts at its start and has its length
			// exactly. Searching without wrap keeps a match from elsewhere from counting.
			if (match.HasValue && match.Value.Span.Start == selection.Start && match.Value.Length == selection.Length)
			{
				string replacement = find.GetReplacement(match.Value, model.FindWhat, model.ReplaceWith, options);
				buffer.Replace(selection, replacement);
				// The next search starts after the replacement, so it is not matched again.
				// Replacing a with aa does not find the new a's.
				selection = new Span(selection.Start, replacement.Length);
			}
			return FindMatch(find, model, buffer.CurrentSnapshot, selection, false);
		}

		/// Replaces every match in one edit; gives their number.
		internal static int ReplaceAll(IFindLogic find, FindReplaceModel model, ITextBuffer buffer)
		{
			ITextSnapshot snapshot = buffer.CurrentSnapshot;
			FindOptions options = GetFindOptions(model, false);
			IList<SnapshotSpan> matches = find.FindAll(snapshot, model.FindWhat, options);
			if (matches.Count == 0)
				return 0;
			// Back to front, so the positions of earlier matches, taken from the old snapshot, are
			// still valid when their turn comes.
			for (int i = matches.Count - 1; i >= 0; i--)
				buffer.Replace(matches[i].Span, find.GetReplacement(matches[i], model.FindWhat, model.ReplaceWith, options));
			return matches.Count;
		}

		/// CommentBlock/UncommentBlock, TabifySelection/UntabifySelection, InsertSnippet: a writable text in the active view
		/// (buffer: the view's, null without one).
		internal static bool CanEdit(ITextBuffer buffer)
		{
			// Writability is judged at position 0 only.
			return buffer != null && !buffer.CurrentSnapshot.IsReadOnly(0);
		}

		/// MakeUppercase/MakeLowercase: a selection in a writable text.
		internal static bool CanChangeCase(ITextBuffer buffer, Span selection)
		{
			return CanEdit(buffer) && selection.Length > 0;
		}

		/// A PowerShell document with text (ToggleBreakpoint).
		internal static bool IsScript(ITextBuffer buffer)
		{
			ITextBufferDocument document;
			// An empty document is not taken as a script.
			return buffer != null && buffer.CurrentSnapshot.Length > 0
				&& buffer.Properties.TryGetProperty(DocumentProperty, out document) && Lib.IsPowerShellDoc(document);
		}

		/// RunSelection: a selection in a PowerShell document, while nothing runs.
		internal static bool CanRunSelection(ITextBuffer buffer, Span selection, bool running)
		{
			return IsScript(buffer) && selection.Length > 0 && !running;
		}

		/// GotoDefinition: a command or function name at the caret.
		internal static bool CanGotoDefinition(ITextBuffer buffer, int caret)
		{
			return buffer != null && GetFunctionNameAt(buffer, caret) != null;
		}

		/// FindNext/FindPrevious: a view and a text to find; Replace/ReplaceAll: in a writable text.
		internal static bool CanFind(ITextBuffer buffer, FindReplaceModel model, bool replace)
		{
			return buffer != null && !string.IsNullOrEmpty(model.FindWhat) && (!replace || CanEdit(buffer));
		}

		/// The name of the command or function at the position, from the buffer's Ps1Classifier; null elsewhere.
		internal static string GetFunctionNameAt(ITextBuffer buffer, int position)
		{
			IClassifier classifier;
			if (!buffer.Properties.TryGetProperty(Lib.ClassifierPropertyName, out classifier) || !(classifier is Lib.IPs1Classifier))
				return null;
			PSToken token = Lib.GetTokenAt(position, (Lib.IPs1Classifier)classifier);
			return token != null && (token.Type == PSTokenType.Command || token.Type == PSTokenType.CommandArgument) ? token.Content : null;
		}

		/// Where the buffer's script defines the function (the start of its name, from the definitions the
		/// Ps1Classifier keeps in the buffer's properties), or null; a function of a dot-sourced file is not here.
		internal static int? FindDefinition(ITextBuffer buffer, string name)
		{
			Dictionary<string, PSToken> functions;
			PSToken token;
			if (name == null || !buffer.Properties.TryGetProperty(Lib.FunctionsPropertyName, out functions) || !functions.TryGetValue(name, out token))
				return null;
			ITextSnapshot snapshot = buffer.CurrentSnapshot;
			// The stored tokens may be from older text. StartLine and StartColumn are 1-based.
			if (token.StartLine > snapshot.LineCount)
				return null;
			ITextSnapshotLine line = snapshot.GetLineFromLineNumber(token.StartLine - 1);
			// For StartLine 3 and StartColumn 10, this is the third line's start plus 9.
			int position = line.Start + token.StartColumn - 1;
			// Compared without case. The text there must still be the name, or the stale token
			// gives null.
			bool named = position + name.Length <= line.End && string.Equals(snapshot.GetText(position, name.Length), name, StringComparison.OrdinalIgnoreCase);
			return named ? position : (int?)null;
		}
	}
}
