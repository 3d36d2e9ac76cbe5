/*
 * Gives each test a fresh temporary work folder holding a copy of the sample server files, points
 * the upload environment variables at that copy with a fixed test login, and deletes the folder on
 * Dispose. A test opens a sample document and activates the add-in through Activate, then presses
 * Upload TDP with ClickUploadTdp, whose timer hands the dialog to the test's callback while
 * recording and closing every other form. Parallel runs are turned off so tests cannot overwrite
 * one another's process-wide environment variables and Globals settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Inventor;
using Solrelia.InventorAddIn.Global;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solrelia.InventorAddIn.Tests
{
    // Does Inventor's part for the tests: the stand-in with a document open, the add-in activated, and a copy of the sample server
    public abstract class AddInHost : IDisposable
    {
        /// <summary>
        /// Found once per test run by climbing from the folder of the test binaries to the first
        /// folder holding Solrelia.slnx; the stubs and samples are read from there.
        /// </summary>
        protected static readonly string m_repo = FindRepo();
        /// <summary>
        /// A new GUID for each test class instance, so each test's server copy, temp files and logs
        /// sit apart and all go with Dispose.
        /// </summary>
        protected readonly string m_work = Path.Combine(Path.GetTempPath(), "solrelia-test-" + Guid.NewGuid().ToString("N"));
        protected readonly Inventor.Application m_inventorApp = new Inventor.Application();

        protected string Server => Path.Combine(m_work, "server");

        protected AddInHost()
        {
            Directory.CreateDirectory(Server);
            foreach (string file in Directory.GetFiles(Path.Combine(m_repo, "stubs", "TeamStudyServer")))
            {
                System.IO.File.Copy(file, Path.Combine(Server, Path.GetFileName(file)));
            }
            Environment.SetEnvironmentVariable("TS_inst", Path.Combine(m_repo, "stubs", "UploadTdpToServer"));
            Environment.SetEnvironmentVariable("TS_TDP_ServerUrl", Server);
            Environment.SetEnvironmentVariable("TS_TDP_UserEmail", "alice@example.com");
            Environment.SetEnvironmentVariable("TS_TDP_UserPassword", "alice-pass");
            // Cleared so that a KEEP or Diagnostics value set by an earlier test does not carry
            // into this one.
            Environment.SetEnvironmentVariable("TS_TDP_KEEP", null);
            Environment.SetEnvironmentVariable("TS_TDP_Diagnostics", null);
        }

        public void Dispose()
        {
            Directory.Delete(m_work, recursive: true);
        }

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(Path.Combine(dir, "Solrelia.slnx")))
            {
                // Trimmed first because BaseDirectory ends with a separator, so each pass moves up
                // exactly one folder.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        protected static string Sample(string name) => Path.Combine(m_repo, "stubs", "samples", name);

        protected static PartDocument Bracket() => new PartDocument(Sample("Bracket.ipt"));

        protected static AssemblyDocument Gearbox()
        {
            AssemblyDocument gearbox = new AssemblyDocument(Sample("Gearbox/Gearbox.iam"));
            gearbox.AllReferencedDocuments.Add(new PartDocument(Sample("Gearbox/Parts/Shaft.ipt")));
            gearbox.AllReferencedDocuments.Add(new PartDocument(Sample("Gearbox/Parts/Gear.ipt")));
            return gearbox;
        }

        // Opens the document and activates the add-in as Inventor does; each test keeps its temp files in its own folder
        protected void Activate(Document document)
        {
            m_inventorApp.ActiveDocument = document;
            new StandardAddInServer().Activate(new ApplicationAddInSite(m_inventorApp), true);
            // Pointed at the work folder, so the TDP, the copied folder and the logs the commands
            // write land where Dispose removes them.
            Globals.TempDirectory = m_work + Path.DirectorySeparatorChar;
        }

        protected RibbonPanels Panels(string ribbon) => m_inventorApp.UserInterfaceManager.Ribbons[ribbon].RibbonTabs["id_TabTools"].RibbonPanels;

        // Clicks Upload TDP on the Solrelia panel; `user` works the dialog once it shows, which is then closed if still open.
        // Returns the texts of the message boxes shown, each answered with OK.
        protected List<string> ClickUploadTdp(Action<Form> user)
        {
            List<string> messages = new List<string>();
            bool shown = false;
            // A Windows Forms timer ticks on the UI thread's message loop, so it still fires while
            // Execute below has not returned and a dialog's message loop is running.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Snapshot with ToList, since closing a form changes OpenForms while it is being
                // walked.
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(form is UploadTDPDialog))
                    {
                        // Any form other than the dialog is taken for a message box, whose text is
                        // read from its private msgbox_text field.
                        messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.Close();
                    }
                    else if (!shown)
                    {
                        // run by the message loop, so that the timer still answers the message boxes it shows
                        shown = true;
                        form.BeginInvoke(new Action(() =>
                        {
                            user(form);
                            form.Close();
                        }));
                    }
                }
            };
            timer.Start();
            string ribbon = m_inventorApp.ActiveDocument is AssemblyDocument ? "Assembly" : "Part";
            Panels(ribbon)["solreliaPanel"].CommandControls.Single().ControlDefinition.Execute();
            timer.Stop();
            // Fails the test if no tick saw the dialog before Execute returned.
            Assert.True(shown, "The Upload TDP dialog did not open.");
            return messages;
        }

        /// <summary>
        /// Searches nested controls too; Single throws when the name matches no control or several,
        /// and the cast throws on a control of another type.
        /// </summary>
        protected static T Control<T>(Form dialog, string name) where T : Control => (T)dialog.Controls.Find(name, true).Single();

        protected static string Text(Form dialog, string name) => Control<TextBox>(dialog, name).Text;

        protected static string[] Items(Form dialog, string name) => Control<ListBox>(dialog, name).Items.Cast<string>().ToArray();

        protected static void Click(Form dialog, string name) => Control<System.Windows.Forms.Button>(dialog, name).PerformClick();
    }
}
