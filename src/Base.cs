using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace PowerShellSE
{
    /// The shared base module: content and output kinds, fast events, synchronized objects,
    /// completion-tree nodes and process facts.
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Base
    {
        /// The content types; the names are those the editor platform registers.
        internal enum ContentType { PowerShell, text, Xml, Xaml, TextOutput, Ps1Xml }

        internal enum OutputType { Output, Error, Warning, Verbose }

        /// <summary>
        /// The values stored under an item's "type" attribute.
        /// </summary>
        internal enum AttributeType { Namespace, Class, Interface, Enum, ValueType, Delegate, Method, Variable, Drive }

        /// <summary>
        /// Each value is a distinct single bit: 1, 2, 4, 8, 16.
        /// </summary>
        internal enum TraceEventType { Critical = 1, Error = 2, Warning = 4, Information = 8, Verbose = 16 }

        /// An event over a handler list that is copied on change, so that raising needs no lock.
        [Serializable]
        internal class HandlerList<TDelegate> : IDelegateEvent<TDelegate> where TDelegate : Delegate
        {
            /// <summary>
            /// Starts empty, never null, so raising needs no null check.
            /// </summary>
            internal TDelegate[] _handlers = new TDelegate[0];

            void IDelegateEvent<TDelegate>.AddHandler(TDelegate handler)
            {
                // A new array replaces the old one, which is never changed, so a raise keeps the
                // array it read. Adding a handler twice makes it run twice.
                lock (this) { var list = new List<TDelegate>(_handlers) { handler }; _handlers = list.ToArray(); }
            }

            void IDelegateEvent<TDelegate>.RemoveHandler(TDelegate handler)
            {
                // List.Remove takes only the first match; removing an absent handler leaves the
                // list as it was.
                lock (this) { var list = new List<TDelegate>(_handlers); list.Remove(handler); _handlers = list.ToArray(); }
            }
        }

        [Serializable]
        internal sealed class FastEventHandler : HandlerList<EventHandler>
        {
            internal void Trigger<TSender>(TSender sender, EventArgs args)
            {
                // A handler added during a raise runs only from the next raise on; an exception
                // from one handler skips the rest.
                foreach (var handler in _handlers) handler(sender, args);
            }
        }

        [Serializable]
        internal sealed class FastEventHandler<TArgs> : HandlerList<EventHandler<TArgs>>
        {
            /// The event itself, for callers that subscribe with += and -=.
            internal event EventHandler<TArgs> Handler
            {
                // += and -= go through the same copy-on-write list.
                add { ((IDelegateEvent<EventHandler<TArgs>>)this).AddHandler(value); }
                remove { ((IDelegateEvent<EventHandler<TArgs>>)this).RemoveHandler(value); }
            }

            internal void Trigger<TSender>(TSender sender, TArgs args)
            {
                foreach (var handler in _handlers) handler(sender, args);
            }
        }

        [Serializable]
        internal sealed class FastPropertyChangedEventHandler : HandlerList<PropertyChangedEventHandler>
        {
            internal void Trigger(object sender, PropertyChangedEventArgs args)
            {
                foreach (var handler in _handlers) handler(sender, args);
            }
        }

        /// The width of the output view changed.
        [Serializable]
        internal sealed class SizeChangedArgs : EventArgs
        {
            internal readonly double OldSize;
            internal readonly double NewSize;

            internal SizeChangedArgs(double oldSize, double newSize)
            {
                OldSize = oldSize;
                NewSize = newSize;
            }
        }

        /// An object whose calls run under its own lock while IsSynchronized is set.
        [Serializable]
        internal class SynchronizedObject
        {
            /// <summary>
            /// False by default: calls then run without the lock.
            /// </summary>
            internal bool IsSynchronized { get; set; }

            internal T Invoke<T>(Func<T> func)
            {
                if (!IsSynchronized)
                {
                    return func();
                }
                // The lock is the object itself, the same monitor any outside lock on it takes;
                // the same thread may re-enter.
                lock (this)
                {
                    return func();
                }
            }
        }

        /// A node of the completion tree: its name, its payload and its attributes ("type" holds an AttributeType).
        internal interface IItem
        {
            string Name { get; }
            object Value { get; }
            IDictionary<string, object> Attributes { get; }
        }

        [Serializable]
        internal class ItemBase : IItem
        {
            internal readonly string name;
            internal readonly object value;
            /// <summary>
            /// Each item owns a mutable dictionary, exposed through Attributes.
            /// </summary>
            internal readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

            internal ItemBase(string name, object value)
            {
                this.name = name;
                this.value = value;
            }

            public string Name { get { return name; } }
            public object Value { get { return value; } }
            public IDictionary<string, object> Attributes { get { return attributes; } }
        }

        /// A command over an action and a predicate.
        internal sealed class Command : ICommand
        {
            private readonly Action<object> _execute;
            private readonly Func<object, bool> _canExecute;

            /// <summary>
            /// Neither delegate may be null: CanExecute and Execute call them without a check.
            /// </summary>
            internal Command(Action<object> execute, Func<object, bool> canExecute)
            {
                _execute = execute;
                _canExecute = canExecute;
            }

            /// <summary>
            /// WPF's CommandManager raises this, not this class, when it requeries commands.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter) { return _canExecute(parameter); }

            public void Execute(object parameter) { _execute(parameter); }
        }

        /// The process kind, part of the log file's name.
        internal static string GetProcessType()
        {
            // For example "64-bit" in a 64-bit process.
            return Environment.Is64BitProcess ? "64-bit" : "32-bit";
        }

        internal static bool IsElevated
        {
            get { return Environment.IsPrivilegedProcess; }
        }

        /// Whether a type can stand as a XAML element: public, concrete, not generic, with a public default constructor.
        internal static bool IsXamlElementType(Type type)
        {
            // IsPublic is false for nested types, so even public nested types are rejected.
            return type != null && type.IsPublic && !type.IsAbstract && !type.IsGenericTypeDefinition
                && type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) != null;
        }
    }
}
