// Stand-in for Windows' per-user and per-machine environment, which Mono ignores off Windows.
// Harmony prefixes send Environment's User and Machine targets to Mono's own registry, under the
// keys where Windows keeps them; the Process target runs the original.
using System;
using HarmonyLib;
using Microsoft.Win32;

namespace HgWinInstaller.Stubs
{
    public static class WindowsEnvironment
    {
        private static Harmony harmony;

        public static void Apply()
        {
            if (harmony != null) return;
            harmony = new Harmony("HgWinInstaller.Stubs.WindowsEnvironment");
            harmony.Patch(AccessTools.Method(typeof(Environment), "GetEnvironmentVariable", new[] { typeof(String), typeof(EnvironmentVariableTarget) }),
                new HarmonyMethod(typeof(WindowsEnvironment), "Get"));
            harmony.Patch(AccessTools.Method(typeof(Environment), "SetEnvironmentVariable", new[] { typeof(String), typeof(String), typeof(EnvironmentVariableTarget) }),
                new HarmonyMethod(typeof(WindowsEnvironment), "Set"));
        }

        private static RegistryKey Open(EnvironmentVariableTarget target)
        {
            return target == EnvironmentVariableTarget.User
                ? Registry.CurrentUser.CreateSubKey("Environment")
                : Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment");
        }

        private static Boolean Get(String variable, EnvironmentVariableTarget target, ref String __result)
        {
            if (target == EnvironmentVariableTarget.Process) return true;
            using (RegistryKey key = Open(target))
            {
                __result = key.GetValue(variable) as String;
            }
            return false;
        }

        /// <summary>
        /// Unlike .NET on Windows, this stub skips the variable-name checks and does not broadcast
        /// a settings change after writing the registry.
        /// </summary>
        private static Boolean Set(String variable, String value, EnvironmentVariableTarget target)
        {
            if (target == EnvironmentVariableTarget.Process) return true;
            using (RegistryKey key = Open(target))
            {
                if (String.IsNullOrEmpty(value)) key.DeleteValue(variable, false);
                else key.SetValue(variable, value);
            }
            return false;
        }
    }
}
