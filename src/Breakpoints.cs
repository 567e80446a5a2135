namespace PowerShellSE
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Management.Automation;

    internal static class Breakpoints
    {
        // Breakpoint info
        internal static Dictionary<Breakpoint, BreakpointData> BreakpointDataMap
        {
            get { return Assets.BreakpointStatics.BreakpointDataStore; }
        }

        /// <summary>
        /// Per-breakpoint settings edited from the glyph menu's dialogs. A breakpoint with no entry
        /// here stops on every hit.
        /// </summary>
        internal class BreakpointData
        {
            public bool _isConditionEnabled { get; set; } = true;
            public string _condition { get; set; } = null;
            /// <summary>
            /// _selected picks the hit-count rule: 0 always stops, 1 stops when the hits equal
            /// _count, 2 on a multiple of _count, 3 at _count or more.
            /// </summary>
            public int _count { get; set; } = 1;
            public int _selected { get; set; } = 0;
            // The condition breaks when true, else when its value has changed from _last; the hits counted so far
            public bool _isTrueCondition { get; set; } = true;
            /// <summary>
            /// Stays null until the condition has been evaluated once, so the first evaluation of a
            /// has-changed condition only records the value and does not stop.
            /// </summary>
            public string _last { get; set; } = null;
            public int _hits { get; set; } = 0;
        }

        /// Whether a hit of the breakpoint stops: its condition (evaluated in the stopped scope) holds, then the hit
        /// is counted and the hit-count rule (always, equal, multiple of, at least) holds. A breakpoint without
        /// data (Set-PSBreakpoint) always stops.
        internal static bool Hit(Breakpoint breakpoint, Func<string, Collection<PSObject>> evaluate)
        {
            BreakpointData data;
            // The map itself serves as the lock.
            lock (BreakpointDataMap)
            {
                if (!BreakpointDataMap.TryGetValue(breakpoint, out data)) return true;
            }
            if (data._isConditionEnabled && !string.IsNullOrWhiteSpace(data._condition))
            {
                Collection<PSObject> value = evaluate(data._condition);
                if (data._isTrueCondition)
                {
                    // A single result is tested on its own, and several results are tested as a
                    // collection. A null result never stops.
                    if (value == null || !LanguagePrimitives.IsTrue(value.Count == 1 ? value[0] : value)) return false;
                }
                else
                {
                    string last = data._last;
                    // The results are joined line by line, so two values 1 and 2 are stored as
                    // "1", a newline, then "2".
                    data._last = value == null ? string.Empty : string.Join(Environment.NewLine, value);
                    if (last == null || last == data._last) return false;
                }
            }
            // Hits are counted only after the condition holds, so rule 1 with a count of 3 stops
            // at the third hit that passes, not the third time the line runs.
            int hits = ++data._hits;
            switch (data._selected)
            {
                case 1: return hits == data._count;
                // With _count 3 this stops on hits 3, 6 and 9. A count of zero or less never
                // stops.
                case 2: return data._count > 0 && hits % data._count == 0;
                case 3: return hits >= data._count;
                default: return true;
            }
        }

        /// The glyph menu's Condition...: the dialog edits the breakpoint's condition.
        internal static void EditCondition(Breakpoint breakpoint)
        {
            // The indexer throws KeyNotFoundException for a breakpoint that has no data.
            BreakpointData data = BreakpointDataMap[breakpoint];
            ConditionBreakpointModel model = new ConditionBreakpointModel { IsEnabled = data._isConditionEnabled, Expression = data._condition ?? string.Empty, IsTrueCondition = data._isTrueCondition, HasChangedCondition = !data._isTrueCondition };
            if (Dialogs.ShowCondition(model) != DialogResult.OK) return;
            data._isConditionEnabled = model.IsEnabled;
            data._condition = model.Expression;
            data._isTrueCondition = model.IsTrueCondition;
            // The new condition starts with no previous value, so its first evaluation cannot
            // stop.
            data._last = null;
        }

        /// The glyph menu's Hit Count...: the dialog edits the rule and the count, and may reset the hits.
        internal static void EditHitCount(Breakpoint breakpoint)
        {
            BreakpointData data = BreakpointDataMap[breakpoint];
            HitCountBreakpointModel model = new HitCountBreakpointModel { SelectedIndex = data._selected, StopHitCount = data._count, CurrentHitCount = data._hits };
            if (Dialogs.ShowHitCount(model) != DialogResult.OK) return;
            data._selected = model.SelectedIndex;
            data._count = model.StopHitCount;
            // The dialog's current count replaces the hits, which is how the hits get reset.
            data._hits = model.CurrentHitCount;
        }
    }
}

namespace Assets
{
    using System.Collections.Generic;
    using System.Management.Automation;

    internal static class BreakpointStatics
    {
        internal static readonly Dictionary<Breakpoint, PowerShellSE.Breakpoints.BreakpointData> BreakpointDataStore;
        internal static int RegistrationCount;

        static BreakpointStatics()
        {
            BreakpointDataStore = new Dictionary<Breakpoint, PowerShellSE.Breakpoints.BreakpointData>();
        }
    }
}
