/*
 * Sets up log4net for the library, either from an ini file in a config folder or with a built-in
 * rolling error log. Configure runs once per process and caches its outcome in two static flags;
 * IsInitialized simply calls it. The config folder and log folder are resolved from the assembly
 * location and the registry when the type is first used. Setters can change the paths, file name
 * and prefix, but they only take effect if set before the first Configure call. Every log file
 * name gets the application domain name and the native thread id as a prefix.
 */
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using log4net.Layout;
using log4net.Core;
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SpeechMagic.InterActive.Internal
{
    public class Logger
    {
        #region Static Functions
        /// <summary>
        /// Configures and initializes the logger
        /// </summary>
        /// <remarks>
        /// This function can be called multiple times and should be called before the first logging
        /// to configure the logging. If not called, the logger might be configured on first attemps 
        /// to log.
        /// </remarks>
        /// <returns>Returns true on success</returns>
        public static bool IsInitialized
        {
            get
            {
                // Reading this property runs Configure, so a plain check starts the one-time setup
                // when it has not yet happened.
                return (Configure());
            }
        }

        #endregion Static Functions

        #region Logger configuration 

        #region Static properties for logger configuration
        /// <summary>
        /// The pattern writes date, thread name and message followed by a newline; it is used only
        /// by the default rolling appender.
        /// </summary>
        static private PatternLayout m_oLayout = new PatternLayout("%d [%t] - %m%n");

        /// <summary>
        /// Once either flag is true, Configure does no more work, so a failed setup is never
        /// retried within the process.
        /// </summary>
        static private bool m_bInitialized = false;
        static private bool m_bInitializationFailed = false;
        #endregion

        #region Configuration file
        static private string ms_sConfigFile = "SpeechMagic.InterActive.net.log.ini";

        /// <summary>
        /// Evaluated once when the type initializes; a later ConfigPath set only matters if it
        /// comes before the first Configure call.
        /// </summary>
        static private string ms_sConfigPath = GetConfigFolder();

        static public string ConfigFile
        {
            get { return (ms_sConfigFile); }
            set { ms_sConfigFile = value; }
        }

        static public string ConfigPath
        {
            get { return (ms_sConfigPath); }
            set { ms_sConfigPath = value; }
        }

        /// <summary>
        /// Gets the folder for the ini file
        /// </summary>
        /// <remarks>
        /// This function searches in two locations for config files in this order:
        /// The folder where the SpeechMagic.InterActive.dll resides
        /// The App.Config folder in the registry, 
        /// under HKLM\Software\SpeechMagic\InterActive - SmIaConfigFolder, See Helper.InterActiveConfigFolder
        /// </remarks>
        /// <returns>null, if not found</returns>
        internal static String GetConfigFolder()
        {
            //if SpeechMagic.InterActive.dat can not be found at:
            //Folder of assembly
            //Folder of assembly\SpeechMagic.InterActive
            //use SmIaConfigFolder

            string sConfigFolder = "";
            // Search order: if SpeechMagic.InterActive.dat is beside the assembly, that folder is
            // used; otherwise if it is in the SpeechMagic.InterActive subfolder, that subfolder is
            // used; otherwise the registry folder is used.
            string sAssemblyConfigFolder = System.IO.Path.GetDirectoryName(
                                        System.Reflection.Assembly.GetExecutingAssembly().Location);

            //if licence file is in the actual directory data.
            if (File.Exists(Path.Combine(sAssemblyConfigFolder, "SpeechMagic.InterActive.dat")))
            {
                sConfigFolder = sAssemblyConfigFolder;
            }
            else
            {
                sAssemblyConfigFolder = Path.Combine(sAssemblyConfigFolder, "SpeechMagic.InterActive");
                //if licence file is in directory data relative to sBinaryFolder.
                if (File.Exists(Path.Combine(sAssemblyConfigFolder, "SpeechMagic.InterActive.dat")))
                {
                    sConfigFolder = sAssemblyConfigFolder;
                }
                else
                {
                    // This can be null when the registry value is absent; Path.Combine in
                    // Configure then throws ArgumentNullException, the catch marks initialization
                    // as failed, and no logging is set up.
                    sConfigFolder = Helper.InterActiveConfigFolder;
                }
            }

            return (sConfigFolder);
        }
        #endregion

        #region Logging Path
        /// <summary>
        /// Resolved at type initialization; the isolated temp folder is chosen when the .dat file
        /// is found in either of the two assembly-relative locations that GetConfigFolder checks.
        /// </summary>
        static private string ms_sLoggingPath = GetDefaultLogFolder();

        static public string DefaultLoggingPath
        {
            get { return (ms_sLoggingPath); }
            set { ms_sLoggingPath = value; }
        }

        static private string GetDefaultLogFolder()
        {
            string sAssemblyConfigFolder = System.IO.Path.GetDirectoryName(
                                        System.Reflection.Assembly.GetExecutingAssembly().Location);
            return (GetDefaultLogFolder(File.Exists(Path.Combine(sAssemblyConfigFolder, "SpeechMagic.InterActive.dat")) || File.Exists(Path.Combine(sAssemblyConfigFolder, "SpeechMagic.InterActive\\SpeechMagic.InterActive.dat"))));
        }

        /// <summary>
        /// Produces the default logging path for log files
        /// </summary>
        /// <param name="a_bIsolated">Indicates whether the path shall be isolated from machine settings</param>
        /// <remarks>
        /// This current implementation returns either the SpeechMagic folder in the temp path (isolated)
        /// or the Logging folder beside the InterActive config folder
        /// </remarks>
        /// <returns>string containing the path</returns>
        internal static String GetDefaultLogFolder(bool a_bIsolated)
        {
            string sDefaultLogFolder = "";

            if (a_bIsolated)
            {
                // Isolated example: a temp path of C:\Temp\ gives C:\Temp\SpeechMagic.
                sDefaultLogFolder = Path.Combine(System.IO.Path.GetTempPath(), "SpeechMagic");
            }
            else
            {
                string sInterActiveFolder = Helper.InterActiveConfigFolder;
                if (sInterActiveFolder == null)
                {
                    sInterActiveFolder = System.IO.Path.GetTempPath();
                }

                // Path.Combine does not collapse the "..", so a config folder of C:\App\Config
                // gives C:\App\Config\..\Logging, which the file system resolves to the sibling
                // folder C:\App\Logging.
                sDefaultLogFolder = Path.Combine(sInterActiveFolder, @"..\Logging");
            }

            return (sDefaultLogFolder);
        }
        #endregion

        #region Logging Filename
        static private string ms_sLogFileName = "Errors";

        static public string DefaultLogFileName
        {
            get { return (ms_sLogFileName); }
            set { ms_sLogFileName = value; }
        }

        static public string Prefix
        {
            get { return (ms_sPrefix); }
            set { ms_sPrefix = value; }
        }

        static private string ms_sPrefix = "";

        static private string GetDefaultLogFileName()
        {
           // With an empty prefix and the default name "Errors", this gives <logging
           // path>\Dictate(1234)_Errors.log for a domain named Dictate.exe on thread 1234.
           return (CreateLogFileName(ms_sLoggingPath, String.Format("{0}{1}.log", ms_sPrefix, ms_sLogFileName)));
        }

        static private string CreateLogFileName(string a_sPath, string a_sLogFileName)
        {
            // The domain-and-thread prefix keeps separate processes and threads from writing to
            // the same file; it is an empty string if GetDomainName fails, leaving a leading
            // underscore.
            return (Path.Combine(a_sPath, string.Format("{0}_{1}", GetDomainName(), a_sLogFileName)));
        }

        /// <summary>
        /// Returns the name of the current application domain
        /// </summary>
        /// <remarks>
        /// Also, the current thread id ("#id") of the thread in which the application is running is appended
        /// to support identification when logging in a multi-threaded environment.
        /// If the name of the domain contains a "|" character (this indicates the environment information, as for
        /// example used in Silverlight) all characters following the "|" character are removed from the return value.
        /// </remarks>
        ///<returns>The name of the current application domain or empty string if error occurs.</returns>
        static private string GetDomainName()
        {
            string sDomainName;
            try
            {
                sDomainName = AppDomain.CurrentDomain.FriendlyName;
                int iSeperator = sDomainName.IndexOf('|');
                if (iSeperator >= 0)
                {
                    // Remove keeps only the text before the first '|'.
                    sDomainName = sDomainName.Remove(iSeperator);
                }
                //Remove extension (e.g. *.exe)
                sDomainName = Path.GetFileNameWithoutExtension(sDomainName);
                //Add thread (needed to support multi-threaded applications, e.g. in the Manager)
                sDomainName = sDomainName + "(" + AppDomain.GetCurrentThreadId().ToString() + ")";
            }
            catch
            {
                //return empty string if error occurs.
                sDomainName = "";
            }
            return sDomainName;
        }
        #endregion

        /// <summary>
        /// Configures and initializes the logger
        /// </summary>
        /// <remarks>
        /// This function can be called multiple times and should be called before the first logging
        /// to configure the logging. If not called, the logger might be configured on first attemps 
        /// to log.
        /// </remarks>
        /// <returns>Returns true on success</returns>
        public static bool Configure()
        {
            // Runs the setup at most once; neither branch is entered again after success or
            // failure.
            if (!m_bInitialized && !m_bInitializationFailed)
            {
                try
                {
                    string filepath = Path.Combine(ms_sConfigPath, ms_sConfigFile);
                    if (File.Exists(filepath))
                    {
                        XmlDocument myxmldoc = new XmlDocument();
                        // With no resolver, loading the ini does not fetch external DTDs or
                        // entities.
                        myxmldoc.XmlResolver = null;
                        myxmldoc.Load(filepath);
                        // Every appender File parameter is rewritten before log4net sees it.
                        // Example: C:\Logs\trace.log becomes C:\Logs\Dictate(1234)_trace.log. A
                        // File param without a value attribute throws, and the catch marks setup
                        // as failed.
                        XmlNodeList fileParamNodes = myxmldoc.SelectNodes("log4net/appender/param[@name='File']");
                        foreach (XmlNode valuenode in fileParamNodes)
                        {
                            string sTempPath = valuenode.Attributes["value"].Value;
                            string sPath = System.IO.Path.GetDirectoryName(sTempPath);
                            string sFileName = Path.GetFileName(sTempPath);
                            string sLogFileName = CreateLogFileName(sPath, sFileName);
                            valuenode.Attributes["value"].Value = sLogFileName;
                        }
                        // log4net is configured from the edited in-memory element, so the ini file
                        // on disk is never changed.
                        log4net.Config.XmlConfigurator.Configure(myxmldoc.DocumentElement);
                    }
                    else
                    {
                        // The fallback appender is attached to the "SpeechMagic" logger, which is
                        // the parent in the log4net hierarchy of every "SpeechMagic.<module>"
                        // logger returned by SmIaTrace.GetModuleLogger.
                        log4net.Repository.Hierarchy.Logger logger = (log4net.Repository.Hierarchy.Logger)((ILoggerWrapper)GetLogger("SpeechMagic")).Logger;

                        RollingFileAppender fileAppender = new RollingFileAppender();
                        // Size-based rolling with a 1MB limit and two backups keeps at most three
                        // files: the current one and two rolled copies.
                        fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                        fileAppender.Name = "SpeechMagicDefaultAppender";
                        fileAppender.MaximumFileSize = "1MB";
                        fileAppender.MaxSizeRollBackups = 2;
                        fileAppender.Layout = m_oLayout;
                        fileAppender.File = GetDefaultLogFileName();
                        // ActivateOptions must follow the property assignments, because it applies
                        // them and opens the file.
                        fileAppender.ActivateOptions();
                        logger.AddAppender(fileAppender);

                        // The ERROR level lets only ERROR and FATAL through by default, and
                        // turning off additivity stops these events from also reaching appenders
                        // on the root logger.
                        logger.Level = logger.Hierarchy.LevelMap["ERROR"];
                        logger.Additivity = false;
                        logger.Hierarchy.Configured = true;
                    }
                    // Success is recorded only when neither branch threw.
                    m_bInitialized = true;
                }
                catch
                {
                    m_bInitializationFailed = true;
                }
            }
            return ( m_bInitialized );
        }
        
        #endregion Logger configuration 

        #region logger wrapper methods
        internal static log4net.ILog GetLogger(string name)
        {
            // LogManager returns the same logger instance for the same name, so repeated calls are
            // cheap and share level settings.
            return (LogManager.GetLogger(name));
        }
        #endregion
    }
}
