using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Assets;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using System.Windows.Threading;
using Microsoft.FSharp.Core.CompilerServices;

namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class FindReplaceToolbar : System.Windows.Controls.Border
  {
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.FindReplaceToolbar> @this;
    internal static PowerShellSE.FindReplaceModel DataModel;
    internal System.Windows.Controls.Primitives.Popup _findMessage;
    public static PowerShellSE.FindReplaceModel Model { get { return @DataModel; } }
    
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class CompletionIntellisenseView
  {
    internal Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session;
    internal System.Windows.Controls.Primitives.Selector _selector;
    internal System.String _current;
    internal System.Windows.Controls.Primitives.Selector Selector { get { return _selector; } }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class CompletionIntellisensePresenter : Microsoft.VisualStudio.Language.Intellisense.IPopupIntellisensePresenter, Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenter
  {
    internal Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session;
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.CompletionIntellisensePresenter> @this;
    internal PowerShellSE.CompletionIntellisenseView _view;
    internal Base.FastEventHandler _surfaceElementChanged;
    public CompletionIntellisensePresenter(Microsoft.VisualStudio.Language.Intellisense.ICompletionSession session) {
      {
        this.@this = new Microsoft.FSharp.Core.FSharpRef<PowerShellSE.CompletionIntellisensePresenter>(null);
        {
          this.session = session;
          (this.@this.contents) = ((PowerShellSE.CompletionIntellisensePresenter)this);
          _view = (PowerShellSE.CompletionIntellisenseView)(new PowerShellSE.CompletionIntellisenseView { session = this.session });
          _surfaceElementChanged = (Base.FastEventHandler)(new Base.FastEventHandler());
        };
      };
    }
    void IIntellisensePresenter.ReleaseKeyboard() {
    }
    internal void OnSurfaceElementChanged() {
      _surfaceElementChanged.Trigger<PowerShellSE.CompletionIntellisensePresenter>(this.@this.contents, System.EventArgs.Empty);
    }
    event System.EventHandler IPopupIntellisensePresenter.SurfaceElementChanged { add { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)(object)_surfaceElementChanged).AddHandler(value); } } remove { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)(object)_surfaceElementChanged).RemoveHandler(value); } } }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class Ps1SignatureIntellisenseView
  {
    internal System.Windows.Controls.UserControl _surface;
    internal System.Windows.Controls.Primitives.Selector _selector;
    internal System.Windows.Controls.Primitives.Selector Selector { get { return _selector; } }
    internal System.Windows.Controls.UserControl Surface { get { return _surface; } }
    public Ps1SignatureIntellisenseView(Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session) {
      {
        _surface = (System.Windows.Controls.UserControl)(global::Lib.LoadItem<System.Windows.Controls.UserControl>("Xaml/SignatureHelpView.xaml"));
        _selector = ((System.Windows.Controls.Primitives.Selector)(((object)(_surface.FindName("signList")))));
        {
          var prev = ((RepeatButton)(((object)(_surface.FindName("prev")))));
          {
            var next = ((RepeatButton)(((object)(_surface.FindName("next")))));
            {
              var s = _selector;
              {
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.EventBindings.PrevButtonClickAdder(prev), new Assets.EventBindings.PrevButtonClickRemover(prev), new Assets.EventBindings.RoutedEventHandlerFactory()), new Assets.EventBindings.PrevButtonClickClosure(this));
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<RoutedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<RoutedEventHandler, RoutedEventArgs>(new Assets.EventBindings.NextButtonClickAdder(next), new Assets.EventBindings.NextButtonClickRemover(next), new Assets.EventBindings.RoutedEventBridgeFactory()), new Assets.EventBindings.NextButtonClickClosure(this));
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<SelectionChangedEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<SelectionChangedEventHandler, SelectionChangedEventArgs>(new Assets.EventBindings.SelectionChangedAdder(s), new Assets.EventBindings.SelectionChangedRemover(s), new Assets.EventBindings.SelectionChangedHandlerFactory()), new Assets.EventBindings.SignListSelectionClosure(this, prev, next));
                s.ItemsSource = ((IEnumerable)(((object)((ISignatureHelpSession)(session)).Signatures)));
                s.SelectedItem = ((object)((ISignatureHelpSession)(session)).SelectedSignature);
              };
            };
          };
        };
      };
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class Ps1SignatureIntellisensePresenter : Microsoft.VisualStudio.Language.Intellisense.IPopupIntellisensePresenter, Microsoft.VisualStudio.Language.Intellisense.IIntellisensePresenter
  {
    internal Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session;
    internal Microsoft.FSharp.Core.FSharpRef<PowerShellSE.Ps1SignatureIntellisensePresenter> @this;
    internal PowerShellSE.Ps1SignatureIntellisenseView _view;
    internal Base.FastEventHandler _surfaceElementChanged;
    internal Microsoft.VisualStudio.Text.ITrackingSpan _presentationSpan;
    internal System.Windows.Input.KeyEventHandler handler;
    public Ps1SignatureIntellisensePresenter(Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpSession session) {
      {
        this.@this = new Microsoft.FSharp.Core.FSharpRef<PowerShellSE.Ps1SignatureIntellisensePresenter>(null);
        {
          this.session = session;
          (this.@this.contents) = ((PowerShellSE.Ps1SignatureIntellisensePresenter)this);
          _view = (PowerShellSE.Ps1SignatureIntellisenseView)(new PowerShellSE.Ps1SignatureIntellisenseView(this.session));
          _surfaceElementChanged = (Base.FastEventHandler)(new Base.FastEventHandler());
          _presentationSpan = (Microsoft.VisualStudio.Text.ITrackingSpan)(null);
          handler = new System.Windows.Input.KeyEventHandler(new Assets.EventBindings.KeyDownHandlerClosure(this).Invoke);
        };
      };
    }
    event System.EventHandler IPopupIntellisensePresenter.SurfaceElementChanged { add { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)(object)_surfaceElementChanged).AddHandler(value); } } remove { { ((Microsoft.FSharp.Control.IDelegateEvent<System.EventHandler>)(object)_surfaceElementChanged).RemoveHandler(value); } } }
    internal void OnSurfaceElementChanged() {
      _surfaceElementChanged.Trigger<PowerShellSE.Ps1SignatureIntellisensePresenter>(this.@this.contents, System.EventArgs.Empty);
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal sealed class IntellisensePresenterProvider
  {
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class SnippetInfo
  {
    internal System.String tooltip;
    internal Base.ContentType snippetType;
    internal System.String header;
    internal System.String body;
    public SnippetInfo(System.String header, System.String body, Base.ContentType snippetType, System.String tooltip) {
      this.header = header;
      this.body = body;
      this.snippetType = snippetType;
      this.tooltip = tooltip;
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.VisualStudio.AssetSystem.CommonAttributes.NameAttribute("EditorKeyProcessorProvider")]
  [global::Microsoft.VisualStudio.AssetSystem.CommonAttributes.OrderAttribute(Before = "DefaultKeyProcessor")]
  [global::Microsoft.VisualStudio.AssetSystem.ExtensionProductionAttribute(typeof(Microsoft.VisualStudio.Text.Editor.IKeyProcessorFactoryExtension))]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal sealed class EditorKeyProcessorProvider : Microsoft.VisualStudio.Text.Editor.KeyProcessorFactory
  {
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal Microsoft.VisualStudio.Text.Adornments.IToolTipProviderFactory ToolTipProviderFactory;
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal static Microsoft.VisualStudio.Language.Intellisense.ICompletionBrokerMap CompletionBrokerMap;
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal static Microsoft.VisualStudio.Language.Intellisense.ISignatureHelpBrokerMap SignatureHelpBrokerMap;
    public EditorKeyProcessorProvider() {
      {
        ToolTipProviderFactory = null;
      };
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal class EditorMouseBinding : Microsoft.VisualStudio.Text.Editor.IMouseBinding
  {
    internal System.Windows.Threading.DispatcherTimer _timer;
    public EditorMouseBinding(Microsoft.VisualStudio.Text.Editor.IWpfTextView textView, Microsoft.VisualStudio.Text.Adornments.IToolTipProvider toolTipProvider) {
      _timer = ((System.Windows.Threading.DispatcherTimer)(new Assets.ToolTipHandlers.ToolTipState(textView, toolTipProvider).Invoke()));
    }
    void IMouseBinding.PreprocessMouseEnter(MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseEnter(MouseEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeave(MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeave(MouseEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
    }
    void IMouseBinding.PreprocessMouseMove(System.Windows.Input.MouseEventArgs e) {
    }
    void IMouseBinding.PostprocessMouseMove(System.Windows.Input.MouseEventArgs e) {
      {
        _timer.Start();
      };
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.VisualStudio.AssetSystem.ExtensionProductionAttribute(typeof(Microsoft.VisualStudio.Text.Editor.IMouseBindingFactoryExtension))]
  [global::Microsoft.FSharp.Core.Sealed]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal sealed class EditorMouseBindingFactory : Microsoft.VisualStudio.Text.Editor.MouseBindingFactory
  {
    [global::Microsoft.VisualStudio.AssetSystem.ServiceConsumptionAttribute]
    internal Microsoft.VisualStudio.Text.Adornments.IToolTipProviderFactory ToolTipProviderFactory;
    public EditorMouseBindingFactory() {
      {
        ToolTipProviderFactory = null;
      };
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class MultiVisibilityConverter : System.Windows.Data.IMultiValueConverter
  {
    object IMultiValueConverter.Convert(System.Object[] values, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.MultiVisibilityConvert(values).Invoke();
    }
    object[] IMultiValueConverter.ConvertBack(System.Object values, System.Type[] targetTypes, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.MultiVisibilityConvertBack().Invoke();
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class ItemMetadataToImageSourceConverter : System.Windows.Data.IValueConverter
  {
    internal static System.Collections.Generic.Dictionary<Microsoft.VisualStudio.Language.Intellisense.IconDescription, System.Object> IconsCache;
    internal static System.Func<Microsoft.VisualStudio.Language.Intellisense.IconDescription, System.Windows.Media.ImageSource> MapIconDescriptionMethod;
    object IValueConverter.Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.ItemMetadataImageConvert(value).Invoke();
    }
    object IValueConverter.ConvertBack(System.Object value, System.Type targetTypes, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.ItemMetadataImageConvertBack().Invoke();
    }
  }
  
}
namespace PowerShellSE {
  [System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class LocalValueToStringConverter : System.Windows.Data.IValueConverter
  {
    object IValueConverter.Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture) {
      return new Assets.ConverterClosures.LocalValueStringConvert(value).Invoke();
    }
  }
  
}
namespace PowerShellSE {
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  internal static class Entry
  {
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static System.IDisposable SharedDisposable { get { return Assets.EntryStatics.SharedDisposable; } }
  }
  
}
