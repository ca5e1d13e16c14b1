namespace valleza.Plugins
{
    // The gates that CFPlugin's jobs ask before they run. Nothing in this library restricts a job
    // unless something sets it, so every job is allowed and enabled, and no restriction flag or
    // copy check is set.

    /// <summary>Gate asked by the section and control-set jobs (valleza.plugins.cs).</summary>
    public static class ExecutionGuard
    {
        public static class Current
        {
            public static bool IsAllowed(int id) { return true; }
        }
    }

    /// <summary>Gate asked by PaintControls (cfplugin.Designer.cs).</summary>
    public static class FeatureGate
    {
        public static class Current
        {
            public static bool IsEnabled(int id) { return true; }
        }
    }

    /// <summary>Gate asked by the keyboard, timer and mouse handlers (CFPlugin.8.cs).</summary>
    public static class RuntimeCheck
    {
        public static bool IsEnabled(int id) { return true; }
    }

    /// <summary>Gate asked by the visibility handler and the plugin-control loaders (CFPlugin_Events.cs).</summary>
    public static class Functions
    {
        public static bool IsAllowed(int id) { return true; }
    }

    /// <summary>Restriction flags (CFPlugin.cs); a set flag skips its job.</summary>
    public static class CFRestrictions
    {
        public static class Flags
        {
            public static bool IsSet(int flag) { return false; }
        }
    }

    /// <summary>Copy check (CFPlugin-new.cs); a true answer skips its job.</summary>
    public static class CFEncoder
    {
        public static class EncVerifier
        {
            public static bool CheckCopy(int id) { return false; }
        }
    }
}
