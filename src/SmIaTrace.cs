/*
 * Static tracing front end over log4net for modules of the library. Each module gets a logger
 * named "SpeechMagic.<module>", a child of the logger that Logger configures. Write first makes
 * sure Logger is configured and the level is enabled. It then pads module and method into
 * fixed-width columns and passes the line to the matching log4net method. ConfigureLogger and
 * SetLoggingPath change Logger's paths and only affect the setup if called before its first
 * Configure.
 */
using System;
using System.Diagnostics;
using log4net.Core;
using log4net.Repository.Hierarchy;
using log4net.Repository;


namespace SpeechMagic.InterActive.Internal
{
    #region enums

    /// <summary>
    /// Error levels used for managed code tracing. The higher the value the higher is the priority of the error condition.
    /// </summary>
    public enum SmIaErrorLevel
    {
        /// <summary>
        /// The numeric order rises with severity, from None at -1 to Lethal at 4.
        /// </summary>
        None = -1,
        Information = 0,
        Warning,
        Error,
        Fatal,
        Lethal
    };

    #endregion enums

    /// <summary>
    /// Static class for trace functions in C#
    /// </summary>
    public sealed class SmIaTrace
    {
        #region Constants
        private const string MODULE_NAME_PREFIX = "SpeechMagic.";
        /// <summary>
        /// These limits match the 30 and 55 column widths in GetMessage's format string.
        /// </summary>
        private const int maxModuleLength = 30;
        private const int maxMethodLength = 55;
        #endregion
        #region Logging

        public static log4net.ILog GetModuleLogger(string a_sModuleName)
        {
            // The dotted prefix makes each module logger a child of the "SpeechMagic" logger, so
            // it inherits that logger's appender and level unless its own are set.
            return (Logger.GetLogger(MODULE_NAME_PREFIX + a_sModuleName));
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static void ConfigureLogger(string a_sConfigFilePath)
        {
            // A null or empty path leaves both settings unchanged; otherwise the config folder is
            // replaced and the log folder moves to the isolated temp location.
            if (a_sConfigFilePath != null && a_sConfigFilePath.Length > 0)
            {
                Logger.ConfigPath = a_sConfigFilePath;
                Logger.DefaultLoggingPath = Logger.GetDefaultLogFolder(/*IsolateFolder =*/true);
            }
        }


        [System.Diagnostics.DebuggerStepThrough]
        public static string GetLogFilePath()
        {
            return (Logger.DefaultLoggingPath);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static void SetLoggingPath(string path, string prefix)
        {
            if( path != null && path.Length > 0 )
                Logger.DefaultLoggingPath = path;

            // The prefix is always replaced; a null prefix formats as an empty string in the log
            // file name.
            Logger.Prefix = prefix;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static void SetLogLevel(string a_sModuleName, SmIaErrorLevel level)
        {
            log4net.ILog logger = GetModuleLogger(a_sModuleName);
            // The module name is only used to reach the repository; the level is then set on the
            // hierarchy's root logger, not on the module logger.
            Hierarchy hierarchy = ((log4net.Repository.Hierarchy.Logger)((ILoggerWrapper)logger).Logger).Hierarchy;
            if (level == SmIaErrorLevel.None)
            {
                hierarchy.Root.Level = hierarchy.LevelMap["OFF"];
                return;
            }

            // Each level maps to the log4net threshold one step below its name: Error sets WARN,
            // Warning sets INFO, and Fatal and Lethal set ERROR. Information keeps ALL.
            hierarchy.Root.Level = hierarchy.LevelMap["ALL"];
            switch (level)
            {
                case SmIaErrorLevel.Error:
                    hierarchy.Root.Level = hierarchy.LevelMap["WARN"];
                    break;
                case SmIaErrorLevel.Warning:
                    hierarchy.Root.Level = hierarchy.LevelMap["INFO"];
                    break;
                case SmIaErrorLevel.Fatal:
                case SmIaErrorLevel.Lethal:
                    hierarchy.Root.Level = hierarchy.LevelMap["ERROR"];
                    break;
            }
        }
        #endregion

        [System.Diagnostics.DebuggerStepThrough]
        SmIaTrace()
        {
        }


        #region public functions

        [System.Diagnostics.DebuggerStepThrough]
        public static bool IsEnabled(string a_sModuleName, SmIaErrorLevel level)
        {
            // This also triggers Logger's one-time configuration; if that failed, every level
            // reports disabled.
            if (!Logger.IsInitialized)
            {
                return (false);
            }

            log4net.ILog logger = GetModuleLogger(a_sModuleName);
            switch (level)
            {
                case SmIaErrorLevel.Information:
                    return (logger.IsInfoEnabled);
                case SmIaErrorLevel.Warning:
                    return (logger.IsWarnEnabled);
                case SmIaErrorLevel.Error:
                    return (logger.IsErrorEnabled);
                case SmIaErrorLevel.Fatal:
                case SmIaErrorLevel.Lethal:
                    return (logger.IsFatalEnabled);
                // None and any undefined value report disabled.
                default:
                    return (false);
            }
        }

        /// <summary>
        /// Returns a trace message
        /// </summary>
        /// <param name="module">Module name</param>
        /// <param name="method">Method name</param>
        /// <param name="text">Message text</param>
        /// <param name="level">The error level of the message</param>
        [System.Diagnostics.DebuggerStepThrough]
        private static string GetMessage(string module, string method,
            string text, SmIaErrorLevel level)
        {
            if (module.Length > maxModuleLength)
            {
                // Long names are cut to fill the column exactly: a 40-character module keeps 27
                // characters plus "...", giving 30.
                module = module.Substring(0, maxModuleLength - 3) + "...";
            }
            if (method.Length > maxMethodLength)
            {
                method = method.Substring(0, maxMethodLength - 3) + "...";
            }
            // The level name is padded to 11 characters, so "Warning" gets four trailing spaces.
            // Module and method are padded to 30 and 55, and longer text is never cut here.
            return (String.Format("{0,-11} {1,-30} {2,-55} {3}", level.ToString("G"), module, method, text));
        }

        /// <summary>
        /// Write a trace message
        /// </summary>
        /// <param name="module">Module name</param>
        /// <param name="method">Method name</param>
        /// <param name="text">Error message</param>
        /// <param name="level">The error level of the message</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static void Write(string module, string method,
            string text, SmIaErrorLevel level)
        {
            // IsEnabled performs the same initialization check, so disabled levels and a failed
            // setup both return without building a message.
            if (!Logger.IsInitialized || !IsEnabled(module, level))
            {
                return;
            }

            log4net.ILog logger = GetModuleLogger(module);

            // Ensure the string will fit into the column of fixed width
            string msg = GetMessage(module, method, text, level);
            switch (level)
            {
                case SmIaErrorLevel.Error:
                    logger.Error(msg);
                    break;
                case SmIaErrorLevel.Warning:
                    logger.Warn(msg);
                    break;
                case SmIaErrorLevel.Information:
                    logger.Info(msg);
                    break;
                case SmIaErrorLevel.Fatal:
                // Fatal and Lethal are written through Error, so they appear in the log as ERROR
                // events.
                case SmIaErrorLevel.Lethal:
                    logger.Error(msg);
                    break;
                default:
                    logger.Debug(msg);
                    Trace.WriteLine(msg);
                    break;
            }
        }
        #endregion
    } // class
}
