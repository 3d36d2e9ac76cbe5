/*
 * Drives the Upload TDP dialog end to end against the copied sample server and checks what lands
 * under its uploads folder: the entries of each stored TDP archive and the Config and Output lines
 * written beside it. Other tests cover the dialog's lists, description texts and Refresh, a
 * refused login, both logs, and direct calls into UploadTDPCommands with their return codes and
 * ErrorMessage texts. Entries returns a TDP's entry names sorted, so the asserts do not depend on
 * archive order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Solrelia.InventorAddIn.Commands;
using Solrelia.InventorAddIn.Global;
using Xunit;

namespace Solrelia.InventorAddIn.Tests
{
    public class UploadTdpTests : AddInHost
    {
        private string Uploads => Path.Combine(Server, "uploads");

        private static string[] Entries(string tdpFile)
        {
            using (ZipArchive tdp = ZipFile.OpenRead(tdpFile))
            {
                return tdp.Entries.Select(entry => entry.FullName).OrderBy(name => name).ToArray();
            }
        }

        [Fact]
        public void DialogOpensWithTheConnectionFromTheEnvironmentAndTheUsersLists()
        {
            Activate(Bracket());
            string[] connection = null;
            string[][] lists = null;
            ClickUploadTdp(dialog =>
            {
                connection = new[] { Text(dialog, "serverTextBox"), Text(dialog, "emailTextBox"), Text(dialog, "passwordTextBox") };
                lists = new[] { Items(dialog, "projectListBox"), Items(dialog, "configListBox"), Items(dialog, "formatListBox") };
            });
            Assert.Equal(new[] { Server, "alice@example.com", "alice-pass" }, connection);
            // Self and Common come first, then the projects whose member list in the copied
            // projects.txt holds the login's email.
            Assert.Equal(new[] { "Self", "Common", "Gearbox" }, lists[0]);
            Assert.Equal(new[] { "Default", "Tessellated", "Fine" }, lists[1]);
            Assert.Equal(new[] { "STEP", "JT", "PDF" }, lists[2]);
        }

        [Fact]
        public void RefreshReloadsTheListsForOtherSettingsAndLeavesThemWithNoServer()
        {
            Activate(Bracket());
            string[] afterRefresh = null;
            string[] afterEmptyServer = null;
            ClickUploadTdp(dialog =>
            {
                Control<TextBox>(dialog, "emailTextBox").Text = "bob@example.com";
                Control<TextBox>(dialog, "passwordTextBox").Text = "bob-pass";
                // Refresh reads the edited login, so the other user's extra project appears after
                // Gearbox.
                Click(dialog, "refreshButton");
                afterRefresh = Items(dialog, "projectListBox");
                Control<TextBox>(dialog, "serverTextBox").Text = "";
                // With an empty server the login is refused, and the lists stay as the last
                // Refresh left them.
                Click(dialog, "refreshButton");
                afterEmptyServer = Items(dialog, "projectListBox");
            });
            Assert.Equal(new[] { "Self", "Common", "Gearbox", "Pump housing" }, afterRefresh);
            Assert.Equal(afterRefresh, afterEmptyServer);
        }

        [Fact]
        public void ChoosingAProjectAndConfigShowsTheirDescriptionsAndSelection()
        {
            Activate(Bracket());
            string[] shown = null;
            Exception deselected = null;
            ClickUploadTdp(dialog =>
            {
                // Index 2 is the first real project, Gearbox, after Self and Common; index 2 of
                // the configs is Fine.
                Control<ListBox>(dialog, "projectListBox").SelectedIndex = 2;
                Control<ListBox>(dialog, "configListBox").SelectedIndex = 2;
                shown = new[] { "projectDescTextBox", "selectedProjectTextBox", "configDescTextBox", "selectedConfigTextBox" }.Select(name => Text(dialog, name)).ToArray();
                // as Refresh's Items.Clear() does on Windows, leave nothing selected
                deselected = Record.Exception(() =>
                {
                    Control<ListBox>(dialog, "projectListBox").SelectedIndex = -1;
                    Control<ListBox>(dialog, "configListBox").SelectedIndex = -1;
                });
            });
            Assert.Equal(new[] { "Gearbox redesign for the 2027 range", "Gearbox", "Translate with fine tolerances for manufacturing.", "Fine" }, shown);
            // Null means clearing both selections to -1 threw nothing in the dialog.
            Assert.Null(deselected);
        }

        [Fact]
        public void UploadOfAPartStoresItForSelfAndRemovesTheLocalTdp()
        {
            Activate(Bracket());
            List<string> messages = ClickUploadTdp(dialog =>
            {
                // Adds PDF to the formats already chosen; STEP comes preselected, hence two Output
                // lines.
                Control<ListBox>(dialog, "formatListBox").SetSelected(2, true);
                Click(dialog, "uploadButton");
            });
            Assert.Equal(new[] { "TDP file sent to server." }, messages);
            string stored = Path.Combine(Uploads, "alice@example.com", "Bracket.tdp");
            Assert.Equal(new[] { "Bracket.ipt", "tdp_root.txt" }, Entries(stored));
            // No config was picked, so the preselected Default is sent.
            Assert.Equal(new[] { "Config: Default", "Output: STEP", "Output: PDF" }, System.IO.File.ReadAllLines(stored + ".txt"));
            // Without TS_TDP_KEEP both the local TDP under Solrelia_TDP and the copied Bracket
            // folder are gone after the upload.
            Assert.False(System.IO.File.Exists(Path.Combine(m_work, "Solrelia_TDP", "Bracket.tdp")));
            Assert.False(Directory.Exists(Path.Combine(m_work, "Bracket")));
        }

        [Fact]
        public void UploadOfAnAssemblyKeepsItsSubfoldersAndGoesToTheChosenProject()
        {
            // Keeps the local TDP, which the last assert of this test checks.
            Environment.SetEnvironmentVariable("TS_TDP_KEEP", "1");
            Activate(Gearbox());
            List<string> messages = ClickUploadTdp(dialog =>
            {
                Control<ListBox>(dialog, "projectListBox").SelectedIndex = 2;
                Control<ListBox>(dialog, "configListBox").SelectedIndex = 1;
                // Drops the preselected STEP, so JT is the only format sent.
                Control<ListBox>(dialog, "formatListBox").ClearSelected();
                Control<ListBox>(dialog, "formatListBox").SetSelected(1, true);
                Click(dialog, "uploadButton");
            });
            Assert.Equal(new[] { "TDP file sent to server." }, messages);
            // A project upload is filed under the project's id, here 17 for Gearbox, not under its
            // name.
            string stored = Path.Combine(Uploads, "17", "Gearbox.tdp");
            // The part files keep their Parts subfolder in the archive beside the root
            // Gearbox.iam.
            Assert.Equal(new[] { "Gearbox.iam", "Parts/Gear.ipt", "Parts/Shaft.ipt", "tdp_root.txt" }, Entries(stored));
            using (ZipArchive tdp = ZipFile.OpenRead(stored))
            using (StreamReader root = new StreamReader(tdp.GetEntry("tdp_root.txt").Open()))
            {
                // The root entry holds the root file's path relative to the archived folder.
                Assert.Equal("Gearbox.iam", root.ReadToEnd());
            }
            Assert.Equal(new[] { "Config: Tessellated", "Output: JT" }, System.IO.File.ReadAllLines(stored + ".txt"));
            Assert.True(System.IO.File.Exists(Path.Combine(m_work, "Solrelia_TDP", "Gearbox.tdp")));
        }

        [Fact]
        public void UploadWithNoConfigsOnTheServerSendsTheDefaultConfig()
        {
            // An empty configs.txt leaves the config list empty when the dialog opens.
            System.IO.File.WriteAllText(Path.Combine(Server, "configs.txt"), "");
            Activate(Bracket());
            List<string> messages = ClickUploadTdp(dialog => Click(dialog, "uploadButton"));
            Assert.Equal(new[] { "TDP file sent to server." }, messages);
            // Default is still sent as the config, with the preselected STEP.
            Assert.Equal(new[] { "Config: Default", "Output: STEP" }, System.IO.File.ReadAllLines(Path.Combine(Uploads, "alice@example.com", "Bracket.tdp.txt")));
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndNothingIsStored()
        {
            Activate(Bracket());
            List<string> messages = ClickUploadTdp(dialog =>
            {
                Control<TextBox>(dialog, "passwordTextBox").Text = "wrong";
                // The uploader's login check fails before it creates any folder, so its error text
                // is the only message box and uploads never appears.
                Click(dialog, "uploadButton");
            });
            Assert.Equal(new[] { "Server and/or login details not recognised." }, messages);
            Assert.False(Directory.Exists(Uploads));
        }

        [Fact]
        public void UseLogDirectoryPutsTheUploadLogInThatFolder()
        {
            Activate(Bracket());
            string logDir = Directory.CreateDirectory(Path.Combine(m_work, "logs")).FullName;
            ClickUploadTdp(dialog =>
            {
                // Ticking the box and naming a folder sends the upload log there rather than into
                // the work folder.
                Control<CheckBox>(dialog, "logDirCheckbox").Checked = true;
                Control<TextBox>(dialog, "logDirTextBox").Text = logDir;
                Click(dialog, "uploadButton");
            });
            Assert.Contains("INFO : Upload completed.", System.IO.File.ReadAllText(Path.Combine(logDir, "inventor_tdp_upload.log")));
        }

        [Fact]
        public void DiagnosticsWriteTheMainAndUploadLogs()
        {
            // Turns on diagnostics, which also writes the main log at LogHandler.MainLogFile.
            Environment.SetEnvironmentVariable("TS_TDP_Diagnostics", "1");
            Activate(Bracket());
            ClickUploadTdp(dialog => Click(dialog, "uploadButton"));
            Assert.Contains("INFO : Launching Upload TDP dialog.", System.IO.File.ReadAllText(LogHandler.MainLogFile));
            // With no log folder chosen, the upload log goes into the temp directory, here the
            // work folder.
            Assert.Contains("INFO : Upload completed.", System.IO.File.ReadAllText(Path.Combine(m_work, "inventor_tdp_upload.log")));
        }

        [Fact]
        public void CopyFilesCopiesIntoTheTargetAndRemovesItWhenAFileFails()
        {
            Activate(Gearbox());
            string target = Path.Combine(m_work, "copy");
            List<string> parts = new List<string> { Sample("Gearbox/Parts/Shaft.ipt"), Sample("Gearbox/Parts/Gear.ipt") };
            // 0 means every file was copied; they land flat in the target by file name.
            Assert.Equal(0, UploadTDPCommands.CopyFiles(parts, target));
            Assert.Equal(new[] { "Gear.ipt", "Shaft.ipt" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(name => name));

            // A missing file between the two makes CopyFiles return 2 and remove the whole target
            // folder rather than leave a partial copy.
            parts.Insert(1, Sample("Gearbox/Parts/Missing.ipt"));
            Assert.Equal(2, UploadTDPCommands.CopyFiles(parts, target));
            Assert.Equal("Failed to copy files.", UploadTDPCommands.ErrorMessage);
            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void CreateAndUploadReturnErrorsForAMissingFolderFileOrUploaderOrARefusedLogin()
        {
            Activate(Bracket());
            // Gathers the open Bracket document's files before the direct create and upload calls
            // below.
            UploadTDPCommands.GetReferenceFiles(m_inventorApp);
            string folder = Directory.CreateDirectory(Path.Combine(m_work, "Bracket")).FullName;
            string tdpFile = Path.Combine(m_work, "Bracket.tdp");
            UserOptionStructs.UserTVPOptionStruct options = new UserOptionStructs.UserTVPOptionStruct { server = Server, email = "", password = "", outputFormats = new List<string>() };

            // A root folder that does not exist is refused before anything is zipped, so tdpFile
            // is still missing for the upload check after it.
            Assert.Equal(1, UploadTDPCommands.CreateTDPFile(Path.Combine(m_work, "none"), tdpFile));
            Assert.Equal("TDP root folder does not exist.", UploadTDPCommands.ErrorMessage);
            Assert.Equal(1, UploadTDPCommands.UploadTDPFile(tdpFile, options));
            Assert.Equal("TDP file does not exist.", UploadTDPCommands.ErrorMessage);

            // An empty file now exists, so the upload gets past the file check and fails in the
            // upload itself with the blank login details.
            System.IO.File.WriteAllText(tdpFile, "");
            Assert.Equal(1, UploadTDPCommands.UploadTDPFile(tdpFile, options));
            Assert.Equal("Failed to upload TDP file.", UploadTDPCommands.ErrorMessage);

            // Pointing UploadTdpExe at a path where no uploader exists makes both calls stop with
            // the not-found message, even with a real folder.
            Globals.UploadTdpExe = Path.Combine(m_work, "UploadTdpToServer.exe");
            Assert.Equal(1, UploadTDPCommands.CreateTDPFile(folder, tdpFile));
            Assert.Equal("UploadTdpToServer.exe not found.", UploadTDPCommands.ErrorMessage);
            Assert.Equal(1, UploadTDPCommands.UploadTDPFile(tdpFile, options));
            Assert.Equal("UploadTdpToServer.exe not found.", UploadTDPCommands.ErrorMessage);
        }
    }
}
