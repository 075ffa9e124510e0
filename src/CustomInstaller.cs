/*
 * Adds a directory to the PATH environment variable on install and removes it on uninstall,
 * through an installer class that RunInstaller marks for installer tooling to run. Both methods
 * read the directory from the "ci_path" context parameter. They use machine scope only when
 * "ci_allusers" parses as the integer 1, and user scope otherwise. Install appends the directory
 * only if that exact entry is absent, and Uninstall removes every exact match.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;

namespace HgWinInstaller
{
    [RunInstaller(true)]
    public partial class CustomInstaller : Installer
    {
        public CustomInstaller()
        {
            InitializeComponent();
        }

        // Override Install method.
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            String target = Context.Parameters["ci_path"];
            Boolean allusers = false;
            if (Context.Parameters.ContainsKey("ci_allusers"))
            {
                int temp = 0;
                if (int.TryParse(Context.Parameters["ci_allusers"], out temp))
                {
                    allusers = (temp == 1);
                }
            }
            // A missing, non-numeric or other value keeps user scope: "1" gives Machine, while "0"
            // or "yes" gives User.
            EnvironmentVariableTarget pathRoot = allusers ? EnvironmentVariableTarget.Machine : EnvironmentVariableTarget.User;

            String oldpath = System.Environment.GetEnvironmentVariable("PATH", pathRoot);

            if (String.IsNullOrEmpty(target)) return;
            // The match is exact and case-sensitive against each ';'-separated entry, so "C:\Hg"
            // and "c:\hg\" count as different and both could end up in PATH.
            if ((oldpath != null) && (Array.IndexOf(oldpath.Split(';'), target) >= 0)) return;

            String newpath;
            if (String.IsNullOrEmpty(oldpath))
            {
                newpath = target;
            }
            else if (oldpath.EndsWith(";"))
            {
                // An existing trailing separator is reused, so "A;" plus "B" becomes "A;B" rather
                // than "A;;B".
                newpath = oldpath + target;
            }
            else
            {
                newpath = oldpath + ";" + target;
            }
            System.Environment.SetEnvironmentVariable("PATH", newpath, pathRoot);
        }
        // Override Uninstall method.
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            String target = Context.Parameters["ci_path"];

            Boolean allusers = false;
            if (Context.Parameters.ContainsKey("ci_allusers"))
            {
                int temp = 0;
                if (int.TryParse(Context.Parameters["ci_allusers"], out temp))
                {
                    allusers = (temp == 1);
                }
            }
            EnvironmentVariableTarget pathRoot = allusers ? EnvironmentVariableTarget.Machine : EnvironmentVariableTarget.User;

            String oldpath = System.Environment.GetEnvironmentVariable("PATH", pathRoot);

            if (String.IsNullOrEmpty(oldpath)) return;
            if (String.IsNullOrEmpty(target)) return;
            String[] entries = oldpath.Split(';');
            // This drops every matching entry, including duplicates, and keeps empty entries
            // produced by ";;".
            String[] kept = Array.FindAll(entries, entry => entry != target);
            // PATH is written back only when something was removed, so an unmatched PATH is left
            // untouched.
            if (kept.Length < entries.Length)
            {
                String newpath = String.Join(";", kept);
                System.Environment.SetEnvironmentVariable("PATH", newpath, pathRoot);
            }
        }
    }
}
