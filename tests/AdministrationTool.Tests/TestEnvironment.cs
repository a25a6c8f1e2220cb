/*
 * Prepares, once per test process, a private copy of the sample installation, database and service
 * folders under a unique temp folder, and points the program's environment variables, PATH and
 * working directory at them before any test runs. The module initializer does this setup; tests
 * then reach the copies through Install, Db, Scm and Conf. Run starts external tools and fails the
 * test on a non-zero exit, while Get and Call reach non-public fields and methods by name.
 * Parallel test runs are switched off, since all tests share the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared here so the module initializer attribute below can be used on a framework that
    /// lacks it; C# recognizes it by its full name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace AdministrationTool.Tests
{
    /// <summary>
    /// One copy of stubs/install and stubs/db per test run. The variables are set before any class
    /// of the program reads them, since several read them once per process.
    /// </summary>
    internal static class TestEnvironment
    {
        public static string Install { get; private set; }

        public static string Db { get; private set; }

        public static string Scm { get; private set; }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            // Starts at the test assembly's folder and climbs parent by parent until one of them
            // holds stubs/install.
            string repo = Path.GetDirectoryName(new Uri(typeof(TestEnvironment).Assembly.CodeBase).LocalPath);
            while (!Directory.Exists(Path.Combine(repo, "stubs", "install")))
            {
                repo = Path.GetDirectoryName(repo);
            }

            string root = Path.Combine(Path.GetTempPath(), "admintool-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Install = Path.Combine(root, "install");
            Db = Path.Combine(root, "db");
            Scm = Path.Combine(root, "scm");
            Run("cp", $"-a \"{Path.Combine(repo, "stubs", "install")}\" \"{Install}\"");
            Run("cp", $"-a \"{Path.Combine(repo, "stubs", "db")}\" \"{Db}\"");
            // The service folder is copied out of the installation copy so tests can rename
            // entries in it.
            Run("cp", $"-a \"{Path.Combine(Install, "scm")}\" \"{Scm}\"");

            Environment.SetEnvironmentVariable("SolneDorINSTALL", Install);
            Environment.SetEnvironmentVariable("SolneDorDB", Db);
            Environment.SetEnvironmentVariable("STANDIN_SCM", Scm);
            Environment.SetEnvironmentVariable("STANDIN_ACCOUNTS", Path.Combine(Install, "accounts"));
            // stubs/bin goes first, with the Unix ':' separator, so its programs win over
            // same-named ones further along PATH.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // VmsAdministrationConf drops the leading '/' of the assembly path.
            Environment.CurrentDirectory = "/";
        }

        public static string Conf(string fileName) => Path.Combine(Install, "conf", fileName);

        public static void Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                // A non-zero exit fails the calling test right here, so a broken setup step shows
                // up as an assertion.
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        public static T Get<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        /// <summary>
        /// Static methods are included too; for those, Invoke ignores the target.
        /// </summary>
        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(target, args);
    }
}
