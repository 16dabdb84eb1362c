/*
 * Checks SmIaTrace in two setups: with an ini file in the config folder, whose log4net settings
 * are used, and without one, where errors go to a default log under the path given to
 * SetLoggingPath. Each case hands a static callback to RunInFreshDomain. The callback reads the
 * temp folder from domain data, writes expected file paths and IsEnabled results back as domain
 * data, and shuts log4net down. The test reads that data, unloads the domain and then compares the
 * log file against fixed-width lines built by Line.
 */
using System;
using System.IO;
using SpeechMagic.InterActive.Internal;
using Xunit;

namespace SpeechMagic.InterActive.Internal.Tests
{
    // Logger sets log4net up once a process, so each case runs in its own AppDomain, named
    // LoggerTest.exe, and reads back what that domain reported after unloading it.
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, and xUnit creates a new
        /// instance for each case, so cases never see each other's files.
        /// </summary>
        readonly string m_sDir = Path.Combine(Path.GetTempPath(), "LoggerTests" + Guid.NewGuid().ToString("N"));

        public LoggerTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// ApplicationBase is the test assembly's folder, so the new domain can load the test and
        /// library assemblies. "dir" must be set before DoCallBack because the callback reads it
        /// through Dir. The caller unloads the domain, and only after reading its data.
        /// </summary>
        AppDomain RunInFreshDomain(CrossAppDomainDelegate a_callback)
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetDirectoryName(typeof(LoggerTests).Assembly.Location);
            AppDomain domain = AppDomain.CreateDomain("LoggerTest.exe", null, setup);
            domain.SetData("dir", m_sDir);
            domain.DoCallBack(a_callback);
            return domain;
        }

        /// <summary>
        /// Valid only inside a domain made by RunInFreshDomain; elsewhere the data slot is unset.
        /// </summary>
        static string Dir
        {
            get { return (string)AppDomain.CurrentDomain.GetData("dir"); }
        }

        static string FilePrefix
        {
            // Evaluated inside the callback, so the thread id is that of the thread writing the
            // log, which is what the expected file names contain.
            get { return "LoggerTest(" + AppDomain.GetCurrentThreadId() + ")_"; }
        }

        static string Line(string a_sLevel, string a_sModule, string a_sMethod, string a_sText)
        {
            // Columns are padded to 11, 30 and 55 characters and separated by single spaces; for
            // example, "Error" becomes "Error" followed by six spaces.
            return a_sLevel.PadRight(11) + " " + a_sModule.PadRight(30) + " " + a_sMethod.PadRight(55) + " " + a_sText;
        }

        static void WithIniFile()
        {
            // The pattern writes only the message, yet the file is expected under a FilePrefix
            // name and in fixed-width columns, so SmIaTrace supplies both the prefix and the
            // column layout.
            File.WriteAllText(Path.Combine(Dir, "SpeechMagic.InterActive.net.log.ini"),
                "<log4net><appender name='File' type='log4net.Appender.FileAppender'>" +
                "<param name='File' value='" + Path.Combine(Dir, "trace.log") + "'/>" +
                "<layout type='log4net.Layout.PatternLayout'><conversionPattern value='%m%n'/></layout>" +
                "</appender><root><level value='ALL'/><appender-ref ref='File'/></root></log4net>");
            SmIaTrace.ConfigureLogger(Dir);
            AppDomain.CurrentDomain.SetData("logPath", SmIaTrace.GetLogFilePath());
            AppDomain.CurrentDomain.SetData("file", Path.Combine(Dir, FilePrefix + "trace.log"));

            SmIaTrace.Write("Module", "Method", "info text", SmIaErrorLevel.Information);
            // At level Fatal, Warning is expected to be disabled but Error enabled ("False True").
            // None disables even Fatal, and Information enables Information again.
            SmIaTrace.SetLogLevel("Module", SmIaErrorLevel.Fatal);
            AppDomain.CurrentDomain.SetData("fatal", SmIaTrace.IsEnabled("Module", SmIaErrorLevel.Warning) + " " + SmIaTrace.IsEnabled("Module", SmIaErrorLevel.Error));
            SmIaTrace.Write("Module", "Method", "dropped warning", SmIaErrorLevel.Warning);
            SmIaTrace.SetLogLevel("Module", SmIaErrorLevel.None);
            AppDomain.CurrentDomain.SetData("none", SmIaTrace.IsEnabled("Module", SmIaErrorLevel.Fatal).ToString());
            SmIaTrace.SetLogLevel("Module", SmIaErrorLevel.Information);
            AppDomain.CurrentDomain.SetData("information", SmIaTrace.IsEnabled("Module", SmIaErrorLevel.Information).ToString());
            // Shutting down closes the file appender, so the file is complete once the domain is
            // unloaded and the folder can be deleted in Dispose.
            log4net.LogManager.Shutdown();
        }

        [Fact]
        public void IniFileConfiguresLog4netAndSetLogLevelFilters()
        {
            AppDomain domain = RunInFreshDomain(WithIniFile);
            string sFile = (string)domain.GetData("file");
            Assert.Equal(Path.Combine(Path.GetTempPath(), "SpeechMagic"), domain.GetData("logPath"));
            Assert.Equal("False True", domain.GetData("fatal"));
            Assert.Equal("False", domain.GetData("none"));
            Assert.Equal("True", domain.GetData("information"));
            AppDomain.Unload(domain);

            // Only the information line is present; the warning written while the level was Fatal
            // was dropped.
            Assert.Equal(new[] { Line("Information", "Module", "Method", "info text") }, File.ReadAllLines(sFile));
        }

        static void WithoutIniFile()
        {
            SmIaTrace.ConfigureLogger(Dir);
            // The logging folder and the "Px" prefix make up the default file name, which is
            // expected as Logging\<FilePrefix>PxErrors.log.
            SmIaTrace.SetLoggingPath(Path.Combine(Dir, "Logging"), "Px");
            AppDomain.CurrentDomain.SetData("file", Path.Combine(Dir, "Logging", FilePrefix + "PxErrors.log"));

            // The default log takes only Error and Fatal, so this warning is expected to be
            // missing.
            SmIaTrace.Write("Module", "Method", "dropped warning", SmIaErrorLevel.Warning);
            SmIaTrace.Write("Module", "Method", "error text", SmIaErrorLevel.Error);
            // Over-long names are cut to fit their column with "..." at the end: the module keeps
            // 27 characters and the 60-character method keeps 52.
            SmIaTrace.Write("AModuleNameThatIsLongerThanThirtyChars", new string('m', 60), "fatal text", SmIaErrorLevel.Fatal);
            log4net.LogManager.Shutdown();
        }

        [Fact]
        public void WithoutIniFileErrorsGoToTheDefaultRollingLog()
        {
            AppDomain domain = RunInFreshDomain(WithoutIniFile);
            string sFile = (string)domain.GetData("file");
            AppDomain.Unload(domain);

            string[] aLines = File.ReadAllLines(sFile);
            Assert.Equal(2, aLines.Length);
            // Only the text after " - " is compared, because the default layout puts a prefix
            // before it that varies between runs.
            Assert.EndsWith(" - " + Line("Error", "Module", "Method", "error text"), aLines[0]);
            Assert.EndsWith(" - " + Line("Fatal", "AModuleNameThatIsLongerThan...", new string('m', 52) + "...", "fatal text"), aLines[1]);
        }
    }
}
