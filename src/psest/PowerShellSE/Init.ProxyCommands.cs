namespace PowerShellSE
{
    internal static class ProxyCommands
    {
    }
}
