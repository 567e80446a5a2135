/*
 * Holds the data and view-model objects of a PowerShell script editor. These cover command keys
 * and help entries, extension listings, caret and status text, debugger state, watch and locals
 * lists, breakpoint options, find and replace options, tool and output window state, zoom, text
 * marks, and the abstract contract for an open editor item. Most classes derive from
 * SupportPropertyChanged, and most of their setters store the new value and then raise
 * PropertyChanged with the property's name, so listeners such as data bindings can refresh.
 * Collections are ObservableCollection instances, which report their own item changes. Almost
 * everything is read-only from outside except through these setters or the internal fields.
 */
namespace PowerShellSE
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.VisualStudio.Text.Classification;
    using Microsoft.VisualStudio.Text.Editor;
    using System;
    using System.IO;
    using Span = Microsoft.VisualStudio.Text.ITrackingSpan;
    
    /// <summary>
    /// Identifies a command by its name and optional module; identity is the ToString form,
    /// "Module#Name" when a module is set and just "Name" otherwise.
    /// </summary>
    [Serializable()]
    public class CommandKey : IComparable
    {
        /// <summary>
        /// Stored as given; a null name makes ToString return null, and then Equals and GetHashCode
        /// throw NullReferenceException.
        /// </summary>
        internal string commandName;
        internal string moduleName;
        public CommandKey(string commandName, string moduleName)
        {
            this.commandName = commandName;
            this.moduleName = moduleName;
        }
        
        public CommandKey(string commandName)
            : this(commandName, null)
        {
            
        }

        public string Name
        {
            get
            {
                return this.commandName;
            }
        }

        /// <summary>
        /// Maps an empty module name to null, so keys built with "" and with null share one
        /// ToString form and are equal.
        /// </summary>
        public string ModuleName
        {
            get
            {
                return string.IsNullOrEmpty(this.moduleName) ? null : this.moduleName;
            }
        }

        /// <summary>
        /// Equality compares the ToString forms with string.CompareTo, which is case-sensitive,
        /// while sorting ignores case; two keys that differ only in case sort together yet stay
        /// distinct dictionary keys.
        /// </summary>
        public override bool Equals(Object o)
        {
            if (ReferenceEquals(o, this)) return true;
            if (!(o is null))
            {
                if (o is CommandKey)
                {
                    // o is known to be a CommandKey here, so o.ToString() yields its key form, and
                    // ("Get-Item", "Mod") equals any other key whose form is "Mod#Get-Item".
                    return this.ToString().CompareTo(o.ToString()) == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Built from the same string as Equals, so equal keys always share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            string result;
            // Checks the property rather than the field, so an empty module name falls through to
            // the bare name.
            if (string.IsNullOrEmpty(this.ModuleName))
            {
                result = this.Name;
            }
            else
            {
                // Example: name "Get-Item" with module "Mod" gives "Mod#Get-Item"; the module
                // comes first.
                result = string.Format("{0}#{1}", this.ModuleName, this.Name);
            }
            return result;
        }

        /// <summary>
        /// obj must be a non-null CommandKey: any other type makes the cast throw
        /// InvalidCastException, and null makes the ToString call throw NullReferenceException.
        /// </summary>
        int IComparable.CompareTo(Object obj)
        {
            // Ordinal, case-insensitive comparison of the key forms, so "mod#get-item" and
            // "Mod#Get-Item" compare as 0.
            return string.Compare(this.ToString(), ((CommandKey)obj).ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    
    /// <summary>
    /// Base of the change-notifying models; subclasses call OnPropertyChanged from their setters
    /// after storing the new value.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral]
    public class SupportPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the subscribed handlers; every subscription and every raised event goes through
        /// this single object.
        /// </summary>
        internal Base.FastPropertyChangedEventHandler _propertyChanged;
        public SupportPropertyChanged()
        {
            this._propertyChanged = new Base.FastPropertyChangedEventHandler();
        }
        /// <summary>
        /// Sends this object as the sender, with the given property name in the event arguments;
        /// callers must pass the exact property name for bindings to match it.
        /// </summary>
        internal void OnPropertyChanged(string name)
        {
            this._propertyChanged.Trigger(this, new PropertyChangedEventArgs(name));
        }
        
        /// <summary>
        /// Implemented explicitly, so handlers can attach only through an INotifyPropertyChanged
        /// reference; each add or remove is forwarded to the handler object through the F#
        /// IDelegateEvent interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                ((IDelegateEvent<PropertyChangedEventHandler>)this._propertyChanged).AddHandler(value);
            }
            remove
            {
                ((IDelegateEvent<PropertyChangedEventHandler>)this._propertyChanged).RemoveHandler(value);
            }
        }
    }

    
    /// <summary>
    /// One parameter of a help item, holding its name and description text; both are fixed once
    /// constructed.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral]
    public class HelpParam
    {
        internal string description;
        internal string name;
        /// <summary>
        /// Stores both strings as given, null included.
        /// </summary>
        public HelpParam(string name, string description)
        {
            this.name = name;
            this.description = description;
        }

        /// A parameter of a help item: its name and the text of its description.
        public HelpParam(System.Management.Automation.PSObject param)
            : this(Convert.ToString(param.Properties["name"]?.Value),
                   string.Join(Environment.NewLine, (param.Properties["description"]?.Value as IEnumerable<System.Management.Automation.PSObject> ?? new System.Management.Automation.PSObject[0])
                       .Select(d => Convert.ToString(d.Properties["Text"]?.Value))))
        {
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }
        
        public string Description
        {
            get
            {
                return this.description;
            }
        }
    }

    
    /// <summary>
    /// One help topic: the command key, its category, a synopsis, its parameters keyed by name, and
    /// optionally the full help object.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    public class HelpInfo
    {
        internal CommandKey command;
        internal HelpCategory category;
        /// <summary>
        /// Keyed by parameter name; may be null if the caller passed null.
        /// </summary>
        internal Dictionary<string, HelpParam> _parameters;

        internal string synopsis;

        /// <summary>
        /// Stores the dictionary reference, not a copy, so later changes the caller makes to it
        /// show through Params; item stays null with this constructor.
        /// </summary>
        public HelpInfo(CommandKey command, HelpCategory category, string synopsis, Dictionary<string, HelpParam> parameters)
        {
            this.command = command;
            this.category = category;
            this.synopsis = synopsis;
            this._parameters = parameters;
        }

        /// The full help object of the topic (Get-Help), when the index has it: syntax, description and links of its page.
        internal System.Management.Automation.PSObject item;

        /// <summary>
        /// Runs the four-argument constructor first, then attaches the full help object.
        /// </summary>
        public HelpInfo(CommandKey command, HelpCategory category, string synopsis, Dictionary<string, HelpParam> parameters, System.Management.Automation.PSObject item)
            : this(command, category, synopsis, parameters)
        {
            this.item = item;
        }

        public System.Management.Automation.PSObject Item
        {
            get
            {
                return this.item;
            }
        }

        /// <summary>
        /// Reads the name from the command key, so it throws NullReferenceException if the help
        /// item was built with a null command.
        /// </summary>
        public string Name
        {
            get
            {
                return this.command.Name;
            }
        }
        
        public CommandKey Command
        {
            get
            {
                return this.command;
            }
        }
        
        public HelpCategory Category
        {
            get
            {
                return this.category;
            }
        }
        
        public string Synopsis
        {
            get
            {
                return this.synopsis;
            }
        }
        
        public Dictionary<string, HelpParam> Params
        {
            get
            {
                return this._parameters;
            }
        }

    }

    
    /// <summary>
    /// One entry in the extension list: a name and the help items it contributes.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    public class ExtensionInfo : SupportPropertyChanged
    {

        internal ObservableCollection<HelpInfo> _items;
        internal string _name;
        /// <summary>
        /// Defaults to loaded and an unspecified type; no public setter exists, so only code in
        /// this assembly can change them, and such changes raise no notification.
        /// </summary>
        internal bool _loaded = true;
        internal ExtensionType _type = ExtensionType.Unspecified;
        /// <summary>
        /// A parameterless instance stands for the built-in set: name "Built-in" and an empty item
        /// list.
        /// </summary>
        public ExtensionInfo(){
            this._items = new ObservableCollection<HelpInfo>();
            this._name = "Built-in";
        }

        public string Name
        {
            get
            {
                return this._name;
            }
        }
        
        /// <summary>
        /// Additions and removals are reported by the collection itself, so no OnPropertyChanged is
        /// needed for them.
        /// </summary>
        public ObservableCollection<HelpInfo> Items
        {
            get
            {
                return this._items;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return this._loaded;
            }
        }
        
        public ExtensionType Type
        {
            get
            {
                return this._type;
            }
        }
    }

    /// <summary>
    /// Caret position and status text for display; the line and column are kept as strings, not
    /// numbers.
    /// </summary>
    [Serializable()]
    public class CaretModel : SupportPropertyChanged
    {
        internal string _lineNumber;
        internal string _columnNumber;
        internal string _status;
  
        // Constructors

        public CaretModel()
        {
            // Line and column stay empty until the first caret update, and the status starts as
            // "Ready".
            _lineNumber = string.Empty;
            _columnNumber = string.Empty;
            _status = "Ready";
        }
        
        // Members
        public string LineNumber
        {
            get
            {
                return this._lineNumber;
            }
            set
            {
                this._lineNumber = value;
                OnPropertyChanged("LineNumber");
            }
        }
        
        public string ColumnNumber
        {
            get
            {
                return this._columnNumber;
            }
            set
            {
                this._columnNumber = value;
                OnPropertyChanged("ColumnNumber");
            }
        }

        public string Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
                OnPropertyChanged("Status");
            }
        }

    }

    [Serializable()]
    public class DebuggerInfoModel : SupportPropertyChanged
    {
        internal bool _isOn = false;
        public DebuggerInfoModel(){ }

        /// <summary>
        /// Raises "IsOn" even when the value does not change; no equality check is made.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return this._isOn;
            }
            set
            {
                this._isOn = value;
                OnPropertyChanged("IsOn");
            }
        }


    }

    /// <summary>
    /// One watched name and its value; new items start dirty, which marks them as not yet reflected
    /// in the display.
    /// </summary>
    [Serializable()]
    public class WatchItemModel : SupportPropertyChanged{
        internal string _name;
        internal object _value;
        /// <summary>
        /// Has no public property; it is set only through the constructor.
        /// </summary>
        internal bool _readonly;
        internal bool _isDirty;
        // Constructors
        public WatchItemModel(string name, object value, bool isReadonly)
        {
            _name = name;
            _value = value;
            _readonly = isReadonly;
            _isDirty = true;
        }
        
        /// <summary>
        /// Omitting the read-only flag makes the item read-only.
        /// </summary>
        public WatchItemModel(string name, object value)
            : this(name, value, true)
        {
            
        }

        /// <summary>
        /// A name-only item is read-only and has a null value until Value is set.
        /// </summary>
        public WatchItemModel(string name)
            : this(name, null)
        {
            
        }

        // Members
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                OnPropertyChanged("Name");
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                OnPropertyChanged("Value");
            }
        }

        public bool IsDirty
        {
            get
            {
                return this._isDirty;
            }
            set
            {
                this._isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }
    }

    
    /// <summary>
    /// The locals list; it is not change-notifying itself, and only the collection reports changes.
    /// </summary>
    [Serializable()]
    public class LocalsModel
    {
        internal ObservableCollection<WatchItemModel> _items;
        public LocalsModel()
        {
            this._items = new ObservableCollection<WatchItemModel>();
        }

        public ObservableCollection<WatchItemModel> Items
        {
            get
            {
                return this._items;
            }
        }


    }

    
    /// <summary>
    /// Options for a conditional breakpoint; setters accept any value without checks.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    public class ConditionBreakpointModel : SupportPropertyChanged
    {
        internal bool _isEnabled;
        internal string _expression;
        internal bool _isTrueCondition;
        internal bool _hasChangedCondition;
        // Constructors
        public ConditionBreakpointModel()
        {
            // A new condition is enabled, with an empty expression, IsTrueCondition set to true
            // and HasChangedCondition set to false.
            _isEnabled = true;
            _expression = string.Empty;
            _isTrueCondition = true;
            _hasChangedCondition = false;
        }

        // Members
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                this._isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Expression
        {
            get
            {
                return this._expression;
            }
            set
            {
                this._expression = value;
                OnPropertyChanged("Expression");
            }
        }
        
        public bool IsTrueCondition
        {
            get
            {
                return this._isTrueCondition;
            }
            set
            {
                this._isTrueCondition = value;
                OnPropertyChanged("IsTrueCondition");
            }
        }
        
        public bool HasChangedCondition
        {
            get
            {
                return this._hasChangedCondition;
            }
            set
            {
                this._hasChangedCondition = value;
                OnPropertyChanged("HasChangedCondition");
            }
        }
    }

    
    /// <summary>
    /// Options for a hit-count breakpoint; the setters do no range checks, so negative or
    /// out-of-range numbers are stored as given.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    public class HitCountBreakpointModel : SupportPropertyChanged
    {
        internal int _selectedIndex;
        internal int _stopHitCount;
        internal int _currentHitCount;

        // Constructors
        public HitCountBreakpointModel()
        {
            // Starts with index 0, a stop count of 1 and no hits counted.
            _selectedIndex = 0;
            _stopHitCount = 1;
            _currentHitCount = 0;
        }
        
        // Members
        public int SelectedIndex
        {
            get
            {
                return this._selectedIndex;
            }
            set
            {
                this._selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }
        
        public int StopHitCount
        {
            get
            {
                return this._stopHitCount;
            }
            set
            {
                this._stopHitCount = value;
                OnPropertyChanged("StopHitCount");
            }
        }
        
        public int CurrentHitCount
        {
            get
            {
                return this._currentHitCount;
            }
            set
            {
                this._currentHitCount = value;
                OnPropertyChanged("CurrentHitCount");
            }
        }
    }

    
    /// <summary>
    /// Groups the optional condition and hit-count settings of one breakpoint.
    /// </summary>
    [Serializable()]
    public class BreakpointModel
    {
        internal ConditionBreakpointModel _condition;
        internal HitCountBreakpointModel _hitCount;

        // Constructors
        public BreakpointModel()
        {
            // Both parts are null after construction, and there are no public setters, so readers
            // must handle null Condition and HitCount unless code in this assembly assigns the
            // fields.
            _condition = null;
            _hitCount = null;
        }
        
        // Members
        public ConditionBreakpointModel Condition
        {
            get
            {
                return this._condition;
            }
        }
        
        public HitCountBreakpointModel HitCount
        {
            get
            {
                return this._hitCount;
            }
        }
    }

    
    /// <summary>
    /// Options of the find and replace panel, each one raising its own change event when set.
    /// </summary>
    [Serializable()]
    public class FindReplaceModel : SupportPropertyChanged
    {
        // Fields
        internal string _findWhat;
        internal string _replaceWith;
        internal bool _matchCase;
        internal bool _wholeWord;
        internal bool _searchReverse;
        internal bool _useRegularExpression;
        internal bool _visible;
        /// <summary>
        /// Starts with empty search and replacement text, case matching on, whole-word, reverse and
        /// regex searching off, and the panel hidden.
        /// </summary>
        public FindReplaceModel()
        {
            this._findWhat = String.Empty;
            this._replaceWith = string.Empty;
            this._matchCase = true;
            this._wholeWord = false;
            this._searchReverse = false;
            this._useRegularExpression = false;
            this._visible = false;
        }
        
        // Members
        public string FindWhat
        {
            get
            {
                return this._findWhat;
            }
            set
            {
                this._findWhat = value;
                OnPropertyChanged("FindWhat");
            }
        }

        public string ReplaceWith
        {
            get
            {
                return this._replaceWith;
            }
            set
            {
                this._replaceWith = value;
                OnPropertyChanged("ReplaceWith");
            }
        }

        public bool MatchCase
        {
            get
            {
                return this._matchCase;
            }
            set
            {
                this._matchCase = value;
                OnPropertyChanged("MatchCase");
            }
        }

        public bool WholeWord
        {
            get
            {
                return this._wholeWord;
            }
            set
            {
                this._wholeWord = value;
                OnPropertyChanged("WholeWord");
            }
        }

        public bool SearchReverse
        {
            get
            {
                return this._searchReverse;
            }
            set
            {
                this._searchReverse = value;
                OnPropertyChanged("SearchReverse");
            }
        }

        public bool UseRegularExpression
        {
            get
            {
                return this._useRegularExpression;
            }
            set
            {
                this._useRegularExpression = value;
                OnPropertyChanged("UseRegularExpression");
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
                OnPropertyChanged("IsVisible");
            }
        }
    }

    
    /// <summary>
    /// Shared state of a tool window: the hosting decorator, its visibility, a read-only flag and
    /// an expression callback.
    /// </summary>
    [Serializable()]
    public class ToolWindowModel : SupportPropertyChanged
    {
        // Fields
        internal Decorator _parent;
        internal bool _visible;
        internal bool _readonly;
        internal Func<string, string, object> _expressionCallback;

        // Constructors
        public ToolWindowModel()
        {
            // Everything starts unset: no parent, hidden, writable and no callback.
            _parent = null;
            _visible = false;
            _readonly = false;
            _expressionCallback = null;
        }
        
        // Members
        public Decorator Parent
        {
            get
            {
                return this._parent;
            }
            // Unlike the other setters, this one raises no change event, so bindings on Parent do
            // not refresh.
            set
            {
                this._parent = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        
        /// <summary>
        /// Null until assigned; code that invokes it must check for null first.
        /// </summary>
        public Func<string, string, object> ExpressionCallback
        {
            get
            {
                return this._expressionCallback;
            }
            set
            {
                this._expressionCallback = value;
                OnPropertyChanged("ExpressionCallback");
            }
        }
        
        /// <summary>
        /// Has no setter; it stays false unless code in this assembly sets the field.
        /// </summary>
        public bool IsReadonly
        {
            get
            {
                return this._readonly;
            }
        }

    }

    
    /// <summary>
    /// Visibility of the output window; it starts hidden.
    /// </summary>
    [Serializable()]
    public class OutputWindowModel : SupportPropertyChanged
    {
        // Fields
        internal bool _visible;

        public OutputWindowModel()
        {
            this._visible = false;
        }
        
        // Members
        public bool IsVisible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
                OnPropertyChanged("IsVisible");
            }
        }
    
    }

    
    /// <summary>
    /// A tool window that also carries display content and error text, on top of the inherited
    /// visibility, parent and callback.
    /// </summary>
    [Serializable()]
    public class ContentToolWindowModel : ToolWindowModel{
        // Fields
        internal object _content;
        internal string _error;

        // Constructors
        public ContentToolWindowModel()
        {
            // The base constructor has already run, so the window starts hidden with no parent and
            // no callback; it starts with no content and an empty error.
            this._content = null;
            this._error = string.Empty;
        }
        
        // Members
        public object Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
                OnPropertyChanged("Content");
            }
        }
        
        public string Error
        {
            get
            {
                return this._error;
            }
            set
            {
                this._error = value;
                OnPropertyChanged("Error");
            }
        }
    }

    
    /// <summary>
    /// Zoom level of the editor; the font size shown is the configured size multiplied by the zoom
    /// factor.
    /// </summary>
    [Serializable()]
    public class ZoomModel : SupportPropertyChanged
    {
        internal double _current;
        /// <summary>
        /// Preset captions for the zoom selector, built once per instance.
        /// </summary>
        internal string[] _predefinedZooms;
        internal static int StaticInitState;
        [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
        internal static IClassificationTypeRegistry ClassificationTypeRegistry;
        [Microsoft.VisualStudio.AssetSystem.ServiceConsumption]
        internal static IClassificationFormatMap ClassificationFormatMap;

        // Constructors
        public ZoomModel()
        {
            // A factor of 1.00 means 100 %, the configured font size.
            _current = 1.00;
            // Each factor is turned into its caption, giving "25 %", "50 %", "100 %", "150 %",
            // "200 %" and "400 %".
            _predefinedZooms = (from zoom in new double[] { 0.25, 0.50, 1.00, 1.50, 2.00, 4.00 }
                       select ZoomToString(zoom)).ToArray<string>();
        }

        // Members
        public string[] PredefinedZooms
        {
            get
            {
                return this._predefinedZooms;
            }
        }
        
        /// <summary>
        /// Example: a configured size of 12 at zoom 1.5 gives 18. A change to the setting alone
        /// raises no FontSize event; only the Zoom setter does.
        /// </summary>
        public double FontSize
        {
            get
            {
                return Settings.GetProperty<double>(Settings.Property.FontSize) * _current;
            }
        }
        
        public string Caption
        {
            get
            {
                return ZoomToString(_current);
            }
        }

        /// The current zoom, a factor of the font size set in the settings.
        public double Zoom
        {
            get
            {
                return this._current;
            }
            // No range check is made: zero gives a font size of 0, and negative factors are stored
            // as given.
            set
            {
                this._current = value;
                // FontSize and Caption are derived from the zoom, so all three names are raised so
                // every binding refreshes.
                OnPropertyChanged("Zoom");
                OnPropertyChanged("FontSize");
                OnPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Multiplies by 100 and formats with the current culture, so 0.25 gives "25 %" and 0.125
        /// gives "12.5 %", or "12,5 %" under a culture that uses a comma.
        /// </summary>
        internal string ZoomToString(double zoom)
        {
            return string.Format("{0}", 100 * zoom) + " %";
        }
    }

    
    /// <summary>
    /// A typed mark on a tracked span of text with an optional payload; because the span tracks
    /// edits, the mark moves with its text.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    public class TextViewMarkInfo
    {
        internal Span span;
        internal TextViewMarks markType;
        /// <summary>
        /// A free-form payload; it is null when the two-argument constructor is used.
        /// </summary>
        internal object _data;

        // Constructors
        public TextViewMarkInfo(Span span, TextViewMarks markType, object data)
        {
            this.span = span;
            this.markType = markType;
            this._data = data;
        }
        
        public TextViewMarkInfo(Span span, TextViewMarks markType)
            : this(span, markType, null)
        {
            
        }

        // Members
        public Span Span
        {
            get
            {
                return this.span;
            }
        }
        
        public TextViewMarks Type
        {
            get
            {
                return this.markType;
            }
        }

        // The 1-based line of the mark's start in its buffer's current text, as PowerShell numbers breakpoint lines.
        public int LineNumber
        {
            // The line is recomputed on every read, so edits above the mark shift the result.
            get
            {
                var snapshot = this.span.TextBuffer.CurrentSnapshot;
                // Snapshot line numbers start at 0, hence the + 1; a mark starting on the third
                // line gives 2 + 1 = 3.
                return snapshot.GetLineFromPosition(this.span.GetSpan(snapshot).Start).LineNumber + 1;
            }
        }
        
        public object Data
        {
            get
            {
                return this._data;
            }
            // Raises no change event; this class does not support change notification.
            set
            {
                this._data = value;
            }
        }
    }

    
    /// <summary>
    /// Abstract contract for one open editor item: loading a file, its view, header, path, editor
    /// host, wrap and read-only flags, its marks and its status.
    /// </summary>
    [Serializable()]
    [AllowNullLiteral()]
    [AbstractClassAttribute()]
    public abstract class WorkItem : SupportPropertyChanged
    {
        /// <summary>
        /// Implementations load the file at the given path into this item.
        /// </summary>
        public abstract void LoadFile(string path);

        /// <summary>
        /// Implementations refresh the displayed marks from Marks.
        /// </summary>
        public abstract void UpdateMarks();
        
        public abstract object View
        {
            get;
        }
        
        public abstract string Header
        {
            get;
            set;
        }
        
        public abstract string Path
        {
            get;
        }
        
        public abstract IWpfTextViewHost Editor
        {
            get;
        }
        
        public abstract bool IsWordWrap
        {
            get;
            set;
        }

        public abstract bool IsReadOnly
        {
            get;
            set;
        }

        public abstract IList<TextViewMarkInfo> Marks
        {
            get;
        }
        
        public abstract string Status
        {
            get;
            set;
        }
    }

}
