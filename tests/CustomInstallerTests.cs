using System;
using HgWinInstaller.Example;
using HgWinInstaller.Stubs;
using Xunit;

namespace HgWinInstaller.Tests
{
    // One class: the stand-in's registry is shared by every case.
    public class CustomInstallerTests
    {
        private const EnvironmentVariableTarget User = EnvironmentVariableTarget.User;
        private const EnvironmentVariableTarget Machine = EnvironmentVariableTarget.Machine;

        private static void Run(String userPath, String machinePath, params String[] args)
        {
            WindowsEnvironment.Apply();
            // A null value deletes the variable, so each case starts from exactly its given state,
            // whatever earlier cases left in the shared registry.
            Environment.SetEnvironmentVariable("PATH", userPath, User);
            Environment.SetEnvironmentVariable("PATH", machinePath, Machine);
            Program.Main(args);
        }

        private static String PathOf(EnvironmentVariableTarget target)
        {
            return Environment.GetEnvironmentVariable("PATH", target);
        }

        [Theory]
        [InlineData(@"C:\A", @"C:\A;C:\Tool")]
        [InlineData(null, @"C:\Tool")]
        [InlineData(@"C:\A;", @"C:\A;C:\Tool")]
        [InlineData(@"C:\Tool;C:\A", @"C:\Tool;C:\A")]
        [InlineData(@"C:\Tool2", @"C:\Tool2;C:\Tool")]
        public void InstallAddsToUserPath(String before, String after)
        {
            Run(before, null, @"/ci_path=C:\Tool");
            Assert.Equal(after, PathOf(User));
            Assert.Null(PathOf(Machine));
        }

        /// <summary>
        /// Only "1" moves the change to the machine PATH; the "2" and "x" rows expect the user PATH
        /// to change instead.
        /// </summary>
        [Theory]
        [InlineData("1", Machine, User)]
        [InlineData("2", User, Machine)]
        [InlineData("x", User, Machine)]
        public void AllUsersOneChoosesMachinePath(String allUsers, EnvironmentVariableTarget changed, EnvironmentVariableTarget kept)
        {
            Run(@"C:\A", @"C:\A", @"/ci_path=C:\Tool", "/ci_allusers=" + allUsers);
            Assert.Equal(@"C:\A;C:\Tool", PathOf(changed));
            Assert.Equal(@"C:\A", PathOf(kept));
        }

        [Theory]
        [InlineData(@"C:\A;C:\Tool", @"C:\A")]
        [InlineData(@"C:\Tool", null)]
        [InlineData(@"C:\Tool;C:\A", @"C:\A")]
        [InlineData(@"C:\A;C:\Tool2", @"C:\A;C:\Tool2")]
        public void UninstallTakesOffUserPath(String before, String after)
        {
            // The C:\Tool2 row expects matching by whole entry, not by prefix, and the machine
            // check shows that uninstall touches only the user PATH.
            Run(before, @"C:\Tool", @"/ci_path=C:\Tool", "/u");
            Assert.Equal(after, PathOf(User));
            Assert.Equal(@"C:\Tool", PathOf(Machine));
        }

        /// <summary>
        /// Without a folder, even /u keeps the C:\Tool entry that the user PATH already holds.
        /// </summary>
        [Theory]
        [InlineData]
        [InlineData("/ci_path=")]
        [InlineData("/u")]
        [InlineData("/ci_path=", "/u")]
        public void NoFolderChangesNothing(params String[] args)
        {
            Run(@"C:\A;C:\Tool", @"C:\A", args);
            Assert.Equal(@"C:\A;C:\Tool", PathOf(User));
            Assert.Equal(@"C:\A", PathOf(Machine));
        }
    }
}
