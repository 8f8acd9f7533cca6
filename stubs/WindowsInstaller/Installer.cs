// Stand-in for the Windows Installer wrapper Microsoft.Deployment.WindowsInstaller (WiX DTF), which no
// registry serves. It holds only the members the update manager calls and hands the install on to
// Windows' own msiexec.
using System;
using System.Diagnostics;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum InstallUIOptions
    {
        Silent = 1,
    }

    public static class Installer
    {
        private static InstallUIOptions _uiOptions;

        public static void SetInternalUI(InstallUIOptions uiOptions)
        {
            _uiOptions = uiOptions;
        }

        /// <summary>
        /// Installs the package with msiexec and the given property settings, and waits for it;
        /// an exit code other than success (0) or success needing a restart (3010) throws.
        /// </summary>
        public static void InstallProduct(string packagePath, string commandLine)
        {
            var arguments = $"/i \"{packagePath}\" {commandLine}";
            // Only Silent changes the call; other UI levels are ignored.
            if (_uiOptions == InstallUIOptions.Silent)
                arguments = "/qn " + arguments;

            using (var process = Process.Start(new ProcessStartInfo("msiexec.exe", arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                // Failure throws InvalidOperationException, where DTF throws InstallerException.
                if (process.ExitCode != 0 && process.ExitCode != 3010)
                    throw new InvalidOperationException($"msiexec {arguments} : exit code {process.ExitCode}");
            }
        }
    }
}
