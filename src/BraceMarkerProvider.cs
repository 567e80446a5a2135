/*
 * Declares an adornment provider that marks the braces in a tracked text span and can clear those
 * marks, plus a service factory that returns one for a text view.
 */
namespace Microsoft.VisualStudio.Text.Adornments {
    
    
    public interface IBraceMarkerProvider : global::Microsoft.VisualStudio.Text.AdornmentSystem.IAdornmentProvider {
        
        void MarkBraces(global::Microsoft.VisualStudio.Text.ITrackingSpan span);
        
        void Clear();
    }
    
    [global::Microsoft.VisualStudio.AssetSystem.ServiceDefinitionAttribute()]
    public interface IBraceMarkerProviderFactory {
        
        IBraceMarkerProvider GetBraceMarkerProvider(global::Microsoft.VisualStudio.Text.Editor.ITextView textView);
    }
}
