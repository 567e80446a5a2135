namespace PowerShellSE
{
  internal static partial class EditorShell
  {
    /// The output view asked to be brought into view: show the Output tool window.
    internal static void UpdateOutput()
    {
      // The change reaches UpdateToolWindows through the model's PropertyChanged, which lays out
      // the area.
      Windows.Output.IsVisible = true;
    }
  }
}
