/*
 * Checks for updates, installs them, then starts the configured application with the command-line
 * arguments. Main builds the manager and initializes it, and it runs the update pass only when the
 * manager reports itself enabled. The pass downloads the script, reports the versions, saves the
 * release notes, then downloads and applies each package of the chain in turn. A failure during
 * initialization or updating is printed and the launch still happens. Only a failed launch makes
 * the exit code 1.
 */
using System;
using System.Threading.Tasks;
using TUpdater.CommonLibrary;
using TUpdater.MainLibrary;
using TUpdater.MainLibrary.Tasks;

namespace TUpdater
{
    static class Program
    {
        /// <summary>
        ///  Met l'application à jour, puis la lance avec les arguments reçus.
        /// </summary>
        static async Task<int> Main(string[] args)
        {
            // Created outside the try so that StartApplication can still be called when
            // InitializeAsync or an update step throws.
            TUpdaterManager manager = TUpdaterManager.GetNewTUpdaterManager();
            try
            {
                await manager.InitializeAsync();
                if (manager.IsEnabled)
                {
                    await UpdateAsync(manager);
                }
            }
            catch (Exception ex)
            {
                // The exception is printed and swallowed on purpose so that the application is
                // still started with whatever version is installed.
                Console.WriteLine(ex is TUpdaterException updaterException ? updaterException.ErrorUserMessage : ex.Message);
            }

            try
            {
                manager.StartApplication(args);
            }
            catch (TUpdaterException ex)
            {
                Console.WriteLine(ex.ErrorUserMessage);
                return 1;
            }

            return 0;
        }

        private static async Task UpdateAsync(TUpdaterManager manager)
        {
            Console.WriteLine(manager.UpdaterTitle);
            // Null means the step ended with an Error status and its message is already printed,
            // so updating stops here but Main still launches the application.
            if (await DoStepAsync(manager, TUpdaterSteps.DownloadScriptFile) is null)
            {
                return;
            }
            if (!manager.IsUpdateAvailable)
            {
                Console.WriteLine("Aucune mise à jour disponible, version actuelle : " + manager.CurrentVersion);
                return;
            }
            Console.WriteLine("Version actuelle : " + manager.CurrentVersion);
            Console.WriteLine("Mises à jour disponibles : " + string.Join(", ", manager.AvailableUpdates));

            // The type pattern rejects both a failed step (null) and completion arguments of an
            // unexpected type.
            if (await DoStepAsync(manager, TUpdaterSteps.DownloadReadmeFile) is not TaskDownloadReadmeFile.TaskDownloadReadmeFileEventArgs readme)
            {
                return;
            }
            Console.WriteLine("Notes de version enregistrées dans : " + readme.ReadmeFile);

            manager.TargetVersion = manager.FinalVersion;
            // Read only after TargetVersion is set, as the tests also do; with the packages
            // 1.0→1.1 and 1.1→1.2 and current version 1.0, this gives 2 passes.
            int nbUpdates = manager.NbUpdateToTargetVersion;
            for (int i = 0; i < nbUpdates; i++)
            {
                if (await DoStepAsync(manager, TUpdaterSteps.DownloadUpdate) is not TaskDownloadUpdateFile.TaskDownloadUpdateFileEventArgs download)
                {
                    return;
                }
                // The apply step is handed the downloaded package through CurrentTempFilePath, so
                // this must be set between the two steps of each pass.
                manager.CurrentTempFilePath = download.UpdateFile;

                if (await DoStepAsync(manager, TUpdaterSteps.ApplyUpdate) is not TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs applied)
                {
                    return;
                }
                // Records the version just installed before the next package of the chain is
                // downloaded.
                manager.UpdateVersion(applied.UpdatedVersion);
                manager.HasDoneUpdate = true;
                Console.WriteLine("Version " + applied.UpdatedVersion + " installée.");
            }
        }

        // Une étape se termine avec son événement TaskCompleted : null en cas d'erreur.
        private static async Task<TaskEventArgs> DoStepAsync(TUpdaterManager manager, TUpdaterSteps step)
        {
            // Continuations run asynchronously so that the code after the await does not run
            // inline inside the step's completion callback.
            TaskCompletionSource<TaskEventArgs> completion = new(TaskCreationOptions.RunContinuationsAsynchronously);
            // DoTaskAsync returning does not mean the step is done; TrySetResult also ignores any
            // second completion event.
            await manager.DoTaskAsync(step, (sender, e) => completion.TrySetResult(e), PrintProgress);
            TaskEventArgs result = await completion.Task;
            if (result.Status == EnumTUpdaterTaskStatus.Error)
            {
                Console.WriteLine(result.UserMessage);
                return null;
            }
            return result;
        }

        private static void PrintProgress(object sender, TaskProgressChangedEventArgs e)
        {
            // For the apply step, BytesReceived carries a percentage rather than a byte count, so
            // it is printed as is.
            if (sender is TaskApplyUpdateFile)
            {
                Console.WriteLine("Installation : " + e.BytesReceived + " %");
            }
            else
            {
                Console.WriteLine("Téléchargement : " + Tools.NormalizeFileSize(e.BytesReceived) + " / " + Tools.NormalizeFileSize(e.TotalBytesToReceive));
            }
        }
    }
}
