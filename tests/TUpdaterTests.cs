/*
 * xUnit tests that drive TUpdaterManager end to end against a local HTTP server. Each test
 * instance writes Config.ini and a version.xml at 1.0 into the assembly folder, and a script on
 * the server chaining 1.0→1.1→1.2. Dispose stops the server and deletes every name a test may
 * leave behind. CheckForUpdatesAsync initializes and fetches the script, and RunStepAsync waits
 * for a step's completion event. DownloadAndApplyAsync chains the download and apply steps the
 * same way Program does. Other tests cover launching, the customizer, size formatting, disabled or
 * failing initialization, looping scripts, and rollback of a failed install.
 */
using System.Diagnostics;
using System.IO;
using TUpdater.CommonLibrary;
using TUpdater.CommonLibrary.Customizer;
using TUpdater.MainLibrary;
using TUpdater.MainLibrary.Tasks;
using TUpdater.Resources;
using Xunit;

// Config.ini et version.xml sont partagés dans le dossier de l'assembly : un test à la fois.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TUpdater.Tests
{
    public sealed class TUpdaterTests : IDisposable
    {
        private static readonly string _appPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        /// <summary>
        /// Every file or folder a test may create in the application folder; Dispose removes each
        /// one, whichever kind it turned out to be.
        /// </summary>
        private static readonly string[] _testEntries = ["test_appli.txt", "test_dossier", "test_blocker", "test_appli.sh", "test_appli_args.txt"];
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own server, port
        /// and folder.
        /// </summary>
        private readonly UpdateServer _server = new();

        public TUpdaterTests()
        {
            // "O" turns updating on; the initialization test shows "N" leaves IsEnabled false.
            WriteSetup(_server.Url, "O");
            WriteScript("1.2", ("1.0", "1.1"), ("1.1", "1.2"));
        }

        public void Dispose()
        {
            _server.Dispose();
            foreach (string entry in _testEntries)
            {
                string path = Path.Combine(_appPath, entry);
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                // File.Delete does nothing when the file is absent, so this is harmless after a
                // folder was removed.
                File.Delete(path);
            }
        }

        private static void WriteSetup(string url, string enabled)
        {
            // StartFile points at the script written by WriteScript, and AppliToLaunch at the
            // shell script used by the launch test.
            File.WriteAllText(Path.Combine(_appPath, "Config.ini"),
                $"UrlServer = {url}\nStartFile = updates.xml\nAppliToLaunch = test_appli.sh\nLocalFilePath = .\nEnabled = {enabled}\nTitle = Test\n");
            File.WriteAllText(Path.Combine(_appPath, "version.xml"), "<software currentVersion=\"1.0\" />");
        }

        private void WriteScript(string finalVersion, params (string From, string To)[] packages)
        {
            // Each package names its files after its destination version, e.g. ("1.0", "1.1")
            // gives u1.1.zip and r1.1.rtf.
            string updates = string.Concat(packages.Select(p =>
                $"<update baseVersion=\"{p.From}\" destinationVersion=\"{p.To}\" updateFile=\"u{p.To}.zip\" readmeFile=\"r{p.To}.rtf\" />"));
            File.WriteAllText(Path.Combine(_server.Folder, "updates.xml"), $"<updateMap finalVersion=\"{finalVersion}\">{updates}</updateMap>");
        }

        private static async Task<TUpdaterManager> CheckForUpdatesAsync()
        {
            TUpdaterManager manager = TUpdaterManager.GetNewTUpdaterManager();
            await manager.InitializeAsync();
            Assert.True(manager.IsEnabled);
            // Fetching the script is the prerequisite for every later step, so the helper fails
            // the test right away if it errors.
            Assert.Equal(EnumTUpdaterTaskStatus.Success, (await RunStepAsync(manager, TUpdaterSteps.DownloadScriptFile)).Status);
            return manager;
        }

        // Une étape se termine avec son événement TaskCompleted, pas au retour de DoTaskAsync.
        private static async Task<TaskEventArgs> RunStepAsync(TUpdaterManager manager, TUpdaterSteps step, TaskProgressEventHandler onProgress = null)
        {
            // No RunContinuationsAsynchronously here, unlike Program; the test then continues on
            // the thread that raised the event.
            TaskCompletionSource<TaskEventArgs> completion = new();
            await manager.DoTaskAsync(step, (sender, e) => completion.TrySetResult(e), onProgress);
            // WhenAny returns whichever finishes first, so a step that never completes fails the
            // test after 30 seconds instead of hanging it.
            Assert.Same(completion.Task, await Task.WhenAny(completion.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            // The task is known to be completed here, so Result does not block.
            return completion.Task.Result;
        }

        private static async Task<TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs> DownloadAndApplyAsync(TUpdaterManager manager, TaskProgressEventHandler onApplyProgress = null)
        {
            TaskEventArgs download = await RunStepAsync(manager, TUpdaterSteps.DownloadUpdate);
            // The cast throws if the download ended with arguments of another type, which makes
            // the failure visible at this point.
            manager.CurrentTempFilePath = ((TaskDownloadUpdateFile.TaskDownloadUpdateFileEventArgs)download).UpdateFile;
            return (TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs)await RunStepAsync(manager, TUpdaterSteps.ApplyUpdate, onApplyProgress);
        }

        [Fact]
        public async Task DownloadScriptFile_FindsTheChainOfPackagesToTheFinalVersion()
        {
            TUpdaterManager manager = await CheckForUpdatesAsync();

            Assert.True(manager.IsUpdateAvailable);
            // From 1.0 the script leads through 1.1 to the final 1.2, in that order.
            Assert.Equal(["1.1", "1.2"], manager.AvailableUpdates);
            manager.TargetVersion = manager.FinalVersion;
            Assert.Equal(2, manager.NbUpdateToTargetVersion);
        }

        [Fact]
        public async Task DownloadReadmeFile_SavesTheFinalVersionReleaseNotes()
        {
            // The release notes fetched are those of the final version, so only r1.2.rtf is
            // published.
            File.WriteAllText(Path.Combine(_server.Folder, "r1.2.rtf"), @"{\rtf1 Notes 1.2}");
            TUpdaterManager manager = await CheckForUpdatesAsync();

            TaskEventArgs result = await RunStepAsync(manager, TUpdaterSteps.DownloadReadmeFile);

            string readme = ((TaskDownloadReadmeFile.TaskDownloadReadmeFileEventArgs)result).ReadmeFile;
            Assert.Equal(@"{\rtf1 Notes 1.2}", File.ReadAllText(readme));
            File.Delete(readme);
        }

        [Fact]
        public async Task DownloadUpdate_DownloadsThePackageAndReportsProgress()
        {
            _server.WriteZip("u1.1.zip", ("test_appli.txt", "1.1"));
            // The raw bytes are kept to compare the downloaded copy byte for byte.
            byte[] package = File.ReadAllBytes(Path.Combine(_server.Folder, "u1.1.zip"));
            TUpdaterManager manager = await CheckForUpdatesAsync();
            List<TaskProgressChangedEventArgs> progress = [];

            TaskEventArgs result = await RunStepAsync(manager, TUpdaterSteps.DownloadUpdate, (sender, e) => progress.Add(e));

            string updateFile = ((TaskDownloadUpdateFile.TaskDownloadUpdateFileEventArgs)result).UpdateFile;
            Assert.Equal(package, File.ReadAllBytes(updateFile));
            // The last progress event must report the whole package as received out of the full
            // size.
            Assert.Equal(package.Length, progress.Last().BytesReceived);
            Assert.Equal(package.Length, progress.Last().TotalBytesToReceive);
            File.Delete(updateFile);
        }

        [Fact]
        public async Task ApplyUpdate_CopiesThePackageOverTheApplicationAndRecordsItsVersion()
        {
            File.WriteAllText(Path.Combine(_appPath, "test_appli.txt"), "1.0");
            // The second entry checks that folders inside the package are created under the
            // application folder.
            _server.WriteZip("u1.1.zip", ("test_appli.txt", "1.1"), ("test_dossier/module.txt", "module 1.1"));
            TUpdaterManager manager = await CheckForUpdatesAsync();

            TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs applied = await DownloadAndApplyAsync(manager);

            Assert.Equal(EnumTUpdaterTaskStatus.Success, applied.Status);
            Assert.Equal("1.1", File.ReadAllText(Path.Combine(_appPath, "test_appli.txt")));
            // After a successful install, no backup of a replaced file is left next to it.
            Assert.False(File.Exists(Path.Combine(_appPath, "test_appli.txt.bak")));
            Assert.Equal("module 1.1", File.ReadAllText(Path.Combine(_appPath, "test_dossier", "module.txt")));
            Assert.Equal("1.1", applied.UpdatedVersion);
            manager.UpdateVersion(applied.UpdatedVersion);
            // A fresh VersionFile read shows that the new version was written to version.xml, not
            // just kept in memory.
            Assert.Equal("1.1", new VersionFile(Path.Combine(_appPath, "version.xml")).Version);
        }

        [Fact]
        public void StartApplication_LaunchesTheConfiguredApplicationWithItsArguments()
        {
            string script = Path.Combine(_appPath, "test_appli.sh");
            string output = Path.Combine(_appPath, "test_appli_args.txt");
            // The script writes its arguments to a file, which lets the test see what the launched
            // process received.
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + output + "\n");
            // Making the script executable needs a Unix-like host with chmod.
            Process.Start("chmod", "+x " + script).WaitForExit();
            TUpdaterManager manager = TUpdaterManager.GetNewTUpdaterManager();

            manager.StartApplication(["un", "deux"]);

            // The process runs on its own, so the test polls for up to 100 × 100 ms, about 10
            // seconds.
            for (int i = 0; i < 100 && !File.Exists(output); i++)
                Thread.Sleep(100);
            // Gives the shell time to finish writing after the file first appears.
            Thread.Sleep(100);
            Assert.Equal("un deux", File.ReadAllText(output).Trim());

            File.Delete(script);
            // With the configured script gone, the launch throws with the localized launch error
            // as its user message.
            TUpdaterException missing = Assert.Throws<TUpdaterException>(() => manager.StartApplication([]));
            Assert.Equal(Langue.ERR_LAUNCHAPP, missing.UserMessage);
        }

        [Fact]
        public void Customizer_GivesEveryProgramAnIconAndItsLogo()
        {
            // Every value of the enum must have an icon.
            foreach (ProgramName program in Enum.GetValues(typeof(ProgramName)))
                Assert.NotNull(TUpdaterCustomizer.GetIconForProgram(program));

            // Les logos vides se distinguent par leur largeur.
            Assert.Equal(32, TUpdaterCustomizer.GetLogoForProgram(ProgramName.AMRetain).Width);
            Assert.Equal(48, TUpdaterCustomizer.GetLogoForProgram(ProgramName.AM2017).Width);
            Assert.Equal(16, TUpdaterCustomizer.GetLogoForProgram(ProgramName.Talren).Width);
        }

        [Theory]
        [InlineData(-5L, "0 octet")]
        [InlineData(512L, "512 octet(s)")]
        [InlineData(2048L, "2 Ko")]
        [InlineData(2L * 1024 * 1024, "2 Mo")]
        [InlineData(3L * 1024 * 1024 * 1024, "3 Go")]
        public void NormalizeFileSize_PicksTheUnitByThreshold(long size, string expected)
        {
            Assert.Equal(expected, Tools.NormalizeFileSize(size));
        }

        [Fact]
        public async Task Initialize_LeavesUpdatingOffWhenDisabledOrServerSilent_AndFailsWithoutVersionFile()
        {
            WriteSetup(_server.Url, "N");
            TUpdaterManager disabled = TUpdaterManager.GetNewTUpdaterManager();
            await disabled.InitializeAsync();
            Assert.False(disabled.IsEnabled);

            // Nothing listens on port 1, so the server cannot be reached; initialization leaves
            // updating off instead of throwing.
            WriteSetup("http://127.0.0.1:1", "O");
            TUpdaterManager silent = TUpdaterManager.GetNewTUpdaterManager();
            await silent.InitializeAsync();
            Assert.False(silent.IsEnabled);

            WriteSetup(_server.Url, "O");
            // Without a version file, initialization throws with the version-loading message.
            File.Delete(Path.Combine(_appPath, "version.xml"));
            TUpdaterManager noVersion = TUpdaterManager.GetNewTUpdaterManager();
            TUpdaterException error = await Assert.ThrowsAsync<TUpdaterException>(noVersion.InitializeAsync);
            Assert.Equal(Langue.ERR_LOAD_VERSION, error.UserMessage);
        }

        [Fact]
        public async Task AvailableUpdates_FailsOnAScriptWhosePackagesLoop()
        {
            // Packages 1.0→1.1 and 1.1→1.0 loop without reaching 2.0, so AvailableUpdates must
            // throw with the script error.
            WriteScript("2.0", ("1.0", "1.1"), ("1.1", "1.0"));
            TUpdaterManager manager = await CheckForUpdatesAsync();

            TUpdaterException error = Assert.Throws<TUpdaterException>(() => manager.AvailableUpdates);
            Assert.Equal(Langue.ERR_SCRIPT, error.UserMessage);
        }

        [Fact]
        public async Task DownloadUpdate_ReportsAnErrorAndLeavesNoTempFileWhenThePackageIsMissing()
        {
            TUpdaterManager manager = await CheckForUpdatesAsync();
            // A snapshot of the temp folder lets the test check afterwards that the failed
            // download left no file behind.
            string[] tempFiles = Directory.GetFiles(Path.GetTempPath());

            // No u1.1.zip was published, so the server answers 404.
            TaskEventArgs result = await RunStepAsync(manager, TUpdaterSteps.DownloadUpdate);

            Assert.Equal(EnumTUpdaterTaskStatus.Error, result.Status);
            Assert.StartsWith(Langue.ERR_MAJ_IMPOSSIBLE, result.UserMessage);
            Assert.Empty(Directory.GetFiles(Path.GetTempPath()).Except(tempFiles));
        }

        [Fact]
        public async Task ApplyUpdate_RefusesAnEntryOutsideTheTarget()
        {
            // The entry name climbs out of the extraction folder with "../".
            _server.WriteZip("u1.1.zip", ("../test_evil.txt", "evil"));
            TUpdaterManager manager = await CheckForUpdatesAsync();

            TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs applied = await DownloadAndApplyAsync(manager);

            Assert.Equal(EnumTUpdaterTaskStatus.Error, applied.Status);
            Assert.Equal(Langue.ERR_UNZIP, applied.UserMessage);
            // The entry must not have been written next to the extraction folder in the temp
            // directory.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "test_evil.txt")));
        }

        [Fact]
        public async Task ApplyUpdate_RestoresBackedUpFilesUnderTheirOwnNameWhenItFailsPartWay()
        {
            string replaced = Path.Combine(_appPath, "test_dossier", "a.txt");
            // A folder named test_blocker that holds a child cannot be replaced by the package's
            // file of that name, so the install fails after a.txt has already been replaced.
            Directory.CreateDirectory(Path.Combine(_appPath, "test_blocker", "test_blocker"));
            Directory.CreateDirectory(Path.GetDirectoryName(replaced));
            File.WriteAllText(replaced, "ancien");
            _server.WriteZip("u1.1.zip", ("test_dossier/a.txt", "nouveau"), ("test_blocker", "bloque"));
            TUpdaterManager manager = await CheckForUpdatesAsync();

            TaskApplyUpdateFile.TaskApplyUpdateFileEventArgs applied = await DownloadAndApplyAsync(manager);

            Assert.Equal(EnumTUpdaterTaskStatus.Error, applied.Status);
            Assert.Equal("ancien", File.ReadAllText(replaced));
            // The folder must hold only the restored file, with no backup left under another name.
            Assert.Equal([replaced], Directory.GetFiles(Path.GetDirectoryName(replaced)));

            // Fichier verrouillé une fois remplacé : la sauvegarde non restaurée reste sur le disque.
            FileStream locked = null;
            // The handler opens the replaced file once apply progress passes 10; ??= makes it open
            // only once, and the read-only share blocks its restoration.
            applied = await DownloadAndApplyAsync(await CheckForUpdatesAsync(),
                (sender, e) => locked ??= e.BytesReceived > 10 ? new FileStream(replaced, FileMode.Open, FileAccess.Read, FileShare.Read) : null);
            // Releasing the handle here lets Dispose clean up the folder.
            locked?.Dispose();
            Assert.Equal(EnumTUpdaterTaskStatus.Error, applied.Status);
            Assert.Equal("ancien", File.ReadAllText(replaced + ".bak"));
        }

        [Fact]
        public void ErrorUserMessage_AddsTheErrorMessageOnlyWhenThereIsOne()
        {
            // The detail is appended after a line break.
            Assert.Equal("Utilisateur\nDétail", new TUpdaterException("Utilisateur", "Détail").ErrorUserMessage);
            // An empty detail adds nothing, not even the line break.
            Assert.Equal("Utilisateur", new TUpdaterException("Utilisateur", string.Empty).ErrorUserMessage);
        }
    }
}
