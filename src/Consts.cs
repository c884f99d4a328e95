/*
 * Compile-time settings for the plugin: the licence module id for the host attribute, the logging
 * endpoints, and the project, source and release values that tag log events.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        
        public const string SentryDsn = "https://PUBLIC_KEY_PLACEHOLDER@sentry.example/15";
        public const string ElkUrl = "https://logs.elk.example";
        public const string ReleaseVersion = "10.6.2";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
