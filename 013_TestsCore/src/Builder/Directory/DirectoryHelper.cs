/*
 * Helpers for directory tests: ConvertPathsToString puts each path on its own line, trailing line
 * break included, giving an empty string for no paths; CreateConfigLogEnvironment returns an
 * unbuilt builder for config/extractions and logs/extractions, with callers' callbacks filling
 * each extractions folder.
 */
using System.Collections.Generic;
using System.Text;

namespace Tests.Core.Builder.Directory
{
    public static class DirectoryHelper
    {
        public static string ConvertPathsToString(IEnumerable<string> paths)
        {
            var sb = new StringBuilder();
            foreach (string path in paths)
            {
                _ = sb.AppendLine(path);
            }
            return sb.ToString();
        }

        public static DirectoryEnvironmentBuilder CreateConfigLogEnvironment(
            System.Action<DirectoryEnvironmentBuilder> configDir,
            System.Action<DirectoryEnvironmentBuilder> logsDir)
        {
            return new DirectoryEnvironmentBuilder()
                .WithDirectory("config", config => config.WithDirectory("extractions", configDir))
                .WithDirectory("logs", logs => logs.WithDirectory("extractions", logsDir));
        }
    }
}
