// Does InstallUtil's part: applies the stand-in, fills the context's parameters from the command
// line as InstallUtil does on Windows, then runs CustomInstaller's Install, or Uninstall with /u.
using System;
using System.Collections;
using System.Configuration.Install;
using HgWinInstaller.Stubs;

namespace HgWinInstaller.Example
{
    public static class Program
    {
        public static void Main(String[] args)
        {
            WindowsEnvironment.Apply();
            CustomInstaller installer = new CustomInstaller();
            installer.Context = new InstallContext();
            foreach (String arg in args)
            {
                String option = (arg.StartsWith("/") || arg.StartsWith("-")) ? arg.Substring(1) : arg;
                int equals = option.IndexOf('=');
                if (equals < 0) installer.Context.Parameters[option] = "true";
                else installer.Context.Parameters[option.Substring(0, equals)] = option.Substring(equals + 1);
            }
            if (installer.Context.Parameters.ContainsKey("u")) installer.Uninstall(new Hashtable());
            else installer.Install(new Hashtable());
        }
    }
}
