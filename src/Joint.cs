/*
 * Models a closed set of three cases for joining two layout pieces, where Breakable and Broken
 * carry an integer and the unbreakable case carries none. Factory methods and the shared
 * Unbreakable instance create values. Tag and the Is properties classify a value by its runtime
 * subclass. Equality and hashing look at the case first and then at the carried integer, so any
 * two values of the same case and integer act as the same dictionary key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.FSharp.Text.StructuredPrintfImpl
{
    /// <summary>
    /// The way two layout pieces are joined: never broken, breakable, or broken.
    /// </summary>
    [Serializable]
    internal abstract class Joint : IEquatable<Joint>, IStructuralEquatable
    {
        /// <summary>
        /// The unbreakable case holds no data, so this one object can serve every caller of
        /// Unbreakable.
        /// </summary>
        internal static readonly Joint unbreakableInstance = new Joint.UnbreakableCase();

        internal Joint()
        {
        }

        internal static Joint NewBroken(int item)
        {
            return new Joint.Broken(item);
        }

        internal bool IsBroken
        {
            get { return this is Joint.Broken; }
        }

        internal static Joint NewBreakable(int item)
        {
            return new Joint.Breakable(item);
        }

        internal bool IsBreakable
        {
            get { return this is Joint.Breakable; }
        }

        internal static Joint Unbreakable
        {
            get { return unbreakableInstance; }
        }

        internal bool IsUnbreakable
        {
            get { return this is Joint.UnbreakableCase; }
        }

        /// <summary>
        /// Numbers the cases as 0 for unbreakable, 1 for breakable and 2 for broken. Equals
        /// compares these numbers before it casts, so its casts cannot fail.
        /// </summary>
        internal int Tag
        {
            get
            {
                if (this is Joint.Broken)
                {
                    return 2;
                }
                if (this is Joint.Breakable)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// The hash depends only on the case and the integer, and comp is never consulted. For
        /// example, Breakable(5) gives 5 + (1&lt;&lt;6) + (1&gt;&gt;2) = 69 added to the constant,
        /// while Broken(5) gives 5 + 128 = 133. Any unbreakable value hashes to 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            Joint.Breakable breakable = this as Joint.Breakable;
            if (breakable != null)
            {
                int tag = 1;
                return -1640531527 + (breakable.item + ((tag << 6) + (tag >> 2)));
            }

            Joint.Broken broken = this as Joint.Broken;
            if (broken != null)
            {
                int tag = 2;
                return -1640531527 + (broken.item + ((tag << 6) + (tag >> 2)));
            }

            return 0;
        }

        /// <summary>
        /// Sealed so that every subclass uses the case-based hash above.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(EqualityComparer<object>.Default);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Joint other = obj as Joint;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Breakable(3) and Broken(3) differ by tag, so they are unequal. Two UnbreakableCase
        /// objects built separately still compare equal.
        /// </summary>
        public bool Equals(Joint obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this.Tag != obj.Tag)
            {
                return false;
            }

            Joint.Breakable breakable = this as Joint.Breakable;
            if (breakable != null)
            {
                return breakable.item == ((Joint.Breakable)obj).item;
            }

            Joint.Broken broken = this as Joint.Broken;
            if (broken != null)
            {
                return broken.item == ((Joint.Broken)obj).item;
            }

            // Only the unbreakable case reaches this line, and it has nothing more to compare.
            return true;
        }

        public sealed override bool Equals(object obj)
        {
            Joint other = obj as Joint;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        internal class UnbreakableCase : Joint
        {
            internal UnbreakableCase()
            {
            }
        }

        [Serializable]
        internal class Breakable : Joint
        {
            /// <summary>
            /// Readonly, so this value, and with it equality and the hash, cannot change after
            /// construction.
            /// </summary>
            internal readonly int item;

            internal Breakable(int item)
            {
                this.item = item;
            }

            internal int Item
            {
                get { return item; }
            }
        }

        [Serializable]
        internal class Broken : Joint
        {
            /// <summary>
            /// Compared only against another Broken's value, once the tags already match.
            /// </summary>
            internal readonly int item;

            internal Broken(int item)
            {
                this.item = item;
            }

            internal int Item
            {
                get { return item; }
            }
        }
    }
}
