/*
 * Shows a modal form that collects server credentials, a project, a configuration and output
 * formats, then packages the active host document's referenced files and uploads them. On load and
 * on refresh it runs an external command-line tool three times, for projects, configs and formats.
 * Each run writes a tag-per-line text file into the temp directory, and those files are parsed
 * into index-aligned name, description and Id lists that back the three list boxes. The upload
 * button checks the login again by rerunning two of those commands, builds the user option struct
 * from the current selections, and drives the copy, package and upload steps, recording the
 * outcome in DialogResult. Every close deletes the temp files, clears the lists and logs how the
 * dialog ended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Solrelia.InventorAddIn
{
    public class UploadTDPDialog : System.Windows.Forms.Form
    {
        // Team Study installation path and temporary directory
        string ts_inst;
        /// <summary>
        /// Base folder for every temp file and for the upload log. Paths are formed by plain
        /// concatenation, so this value must already end with a directory separator.
        /// </summary>
        string temp_dir;

        // Connection variables obtained from environment variables
        string m_server;
        string m_email;
        string m_password;

        // data file names
        string m_projectFile;
        string m_configFile;
        string m_formatFile;

        // logging file
        string m_uploadLogName;
        string m_uploadLogFile;
        
        // data arrays and counting variables
        int m_numProjects;
        /// <summary>
        /// Entry counts used to fill the list boxes. After a successful populate, the project and
        /// config counts are at least 1 because of the placeholder entries, while the format count
        /// can be 0.
        /// </summary>
        int m_numConfigs;
        int m_numFormats;
        /// <summary>
        /// Within each group, the Id, name and description lists are index-aligned: entry i of each
        /// describes the same item. The list boxes are filled in that same order, so one list box
        /// index selects across all three lists.
        /// </summary>
        List<string> m_projectIdList;
        List<string> m_projectNameList;
        List<string> m_projectDescList;
        List<string> m_configIdList;
        List<string> m_configNameList;
        List<string> m_configDescList;
        List<string> m_outputFormatList;

        // variables relating to the current session of Inventor
        private Inventor.Application m_inventorApp;

        // struct instance containing the settings the user selects in the dialog
        private UserOptionStructs.UserTVPOptionStruct m_userOptions;
        /// <summary>
        /// Holds the struct's default value until uploadButton_Click gets past its selection and
        /// login checks; that handler also passes this property to the upload step.
        /// </summary>
        public UserOptionStructs.UserTVPOptionStruct UserTVPOptions
        {
            get { return m_userOptions; }
        }

        /// <summary>
        /// Only builds the controls; temp paths, credentials and list contents are all set up in
        /// the Load handler.
        /// </summary>
        public UploadTDPDialog()
        {
            InitializeComponent();
        }

        // function to read information from the project/config files produced upon calling UploadTdpLib
        // this method relies on the format the UploadTdpLib uses when writing
        private List<string> ReadXML(string xmlFile, string tag)
        {
            // Parses line by line rather than as XML: for each line holding the open tag, it takes
            // the text between the first open tag and the first close tag, so each value must sit
            // on one line. A missing file gives an empty list. Example: with tag Name, the line '
            // <Name>Alpha</Name>' gives beg = 2 + 6 = 8 and end = 13, so the value is 'Alpha'.
            List<string> rtn = new List<string>();
            int beg, end;

            string open = "<" + tag + ">";
            string close = "</" + tag + ">";

            if (File.Exists(xmlFile))
            {
                string[] lines = File.ReadAllLines(xmlFile);
                foreach (string line in lines)
                {

                    if (line.Contains(open))
                    {
                        // get tag value from line
                        beg = line.IndexOf(open) + open.Length;
                        // The close tag must follow the open tag on the same line; otherwise end
                        // is -1 and Substring throws, which the project and config populate
                        // methods catch and report.
                        end = line.IndexOf(close);
                        rtn.Add(line.Substring(beg, end - beg));
                    }
                }
            } // end if

            return rtn;
        }

        // function to produce list of project names, descriptions and IDs from the project file
        private void PopulateProjectList()
        {
            // Rebuilds the three project lists from the file the getprojects command wrote. Any
            // exception is logged to the upload log and shown in a message box, and the lists and
            // count stay in whatever state they had reached.
            try
            {
                List<string> rtnNames;
                List<string> rtnDescs;
                List<string> rtnIds;

                rtnNames = ReadXML(m_projectFile, "Name");
                rtnDescs = ReadXML(m_projectFile, "Description");
                rtnIds = ReadXML(m_projectFile, "Id");

                // Cleared before refilling so that a refresh replaces entries rather than
                // appending to them; the count resets with the lists.
                m_projectIdList.Clear();
                m_projectNameList.Clear();
                m_projectDescList.Clear();
                m_numProjects = 0;

                // all lists should contain the same number of entries
                if (rtnNames.Count == rtnDescs.Count &&
                    rtnNames.Count == rtnIds.Count &&
                    rtnNames.Count > 0)
                {
                    // Values are paired by index only when all three tag counts agree and are
                    // non-zero.
                    m_numProjects = rtnNames.Count;
                    for (int i = 0; i < rtnNames.Count; i++)
                    {
                        m_projectDescList.Add(rtnDescs[i]);
                        m_projectIdList.Add(rtnIds[i]);
                        // An entry whose name equals the login email is shown as Self; its Id and
                        // description are kept unchanged.
                        if (rtnNames[i] == m_email)
                        {
                            m_projectNameList.Add("Self");
                        }
                        else
                        {
                            m_projectNameList.Add(rtnNames[i]);
                        }
                    }
                }
                else // there maybe be no projects if the logon details are invalid
                {
                    // Fallback for a missing, empty or mismatched file: one placeholder entry with
                    // an empty Id, so the list box always has an index 0 to select. Example: 3
                    // names but 2 Ids give this single N/A entry.
                    m_numProjects = 1;
                    m_projectNameList.Add("N/A");
                    m_projectDescList.Add("No project found.");
                    m_projectIdList.Add("");
                }
            }
            catch (Exception ex)
            {
                Global.LogHandler.LogError(m_uploadLogFile, "Error retrieving project list.\n\t" + ex.ToString());
                System.Windows.Forms.MessageBox.Show("Error retrieving project list. See progress file for details.");
            }
        }

        // function to produce list of config names, descriptions and IDs from the config file
        private void PopulateConfigList()
        {
            // Same pattern as the project list, read from the getconfigs output. Here only the
            // name and description counts are compared before pairing, and the fallback entry is
            // Default with an empty Id.
            try
            {
                List<string> rtnNames;
                List<string> rtnDescs;
                List<string> rtnIds;

                rtnNames = ReadXML(m_configFile, "Name");
                rtnDescs = ReadXML(m_configFile, "Description");
                rtnIds = ReadXML(m_configFile, "Id");

                m_configIdList.Clear();
                m_configNameList.Clear();
                m_configDescList.Clear();
                m_numConfigs = 0;

                // all lists should contain the same number of entries
                if (rtnNames.Count == rtnDescs.Count && rtnNames.Count > 0)
                {
                    m_numConfigs = rtnNames.Count;
                    for (int i = 0; i < rtnNames.Count; i++)
                    {
                        m_configNameList.Add(rtnNames[i]);
                        m_configDescList.Add(rtnDescs[i]);
                        m_configIdList.Add(rtnIds[i]);
                    }
                }
                else // there maybe be no configs if the logon details are invalid
                {
                    m_numConfigs = 1;
                    m_configNameList.Add("Default");
                    m_configDescList.Add("Translate with default arguments.");
                    m_configIdList.Add("");
                }
            }
            catch (Exception ex)
            {
                Global.LogHandler.LogError(m_uploadLogFile, "Error retrieving config list.\n\t" + ex.ToString());
                System.Windows.Forms.MessageBox.Show("Error retrieving config list. See progress file for details.");
            }
        }

        // function to produce list of output formats from the format file
        private void PopulateFormatList()
        {
            // Replaces the list object instead of clearing it, and adds no placeholder. When the
            // file is missing the count is 0, which is why callers guard the format selection with
            // m_numFormats > 0. Exceptions from ReadXML propagate to the caller.
            m_outputFormatList = ReadXML(m_formatFile, "Name");
            m_numFormats = m_outputFormatList.Count;
        }

        // function to run the 'getprojects' command in the team study exe
        private void RunProjectCmd()
        {
            // Runs the external tool synchronously with the getprojects verb and the current
            // credentials, asking it to save its result to m_projectFile. The form thread blocks
            // in WaitForExit until the tool ends.
            Global.LogHandler.LogInfo(m_uploadLogFile, "Running 'getprojects' command...");

            string tdplibcmd = Global.Globals.UploadTdpExe;

            // Removing the previous output first means any file present afterwards was written by
            // this run; uploadButton_Click relies on this when it treats a missing file as a
            // rejected login.
            if (File.Exists(m_projectFile))
            {
                File.Delete(m_projectFile);
            }

            string[] tdplibargs = { "getprojects", m_server, m_email, m_password, "/SaveAsFile", m_projectFile };

            // run command to get the project list
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = tdplibcmd,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                // Each argument goes through EncloseInQuotes and is appended after a leading
                // space, in the fixed order: verb, server, email, password, save flag, output
                // path.
                foreach (string arg in tdplibargs)
                {
                    process.StartInfo.Arguments += " " + Commands.UploadTDPCommands.EncloseInQuotes(arg);
                }
                process.Start();
                process.WaitForExit();
            }
            catch (Exception)
            {
                // Only failures to start or wait on the process land here. The tool's exit code is
                // not read, so its outcome shows only through whether the output file exists.
                Global.LogHandler.LogError(m_uploadLogFile, "Error during execution of 'getprojects' command.");
            }
        }

        // function to run the 'getconfigs' command in the team study exe
        private void RunConfigCmd()
        {
            // Same flow as RunProjectCmd, using the getconfigs verb and m_configFile.
            Global.LogHandler.LogInfo(m_uploadLogFile, "Running 'getconfigs' command...");

            string tdplibcmd = Global.Globals.UploadTdpExe;

            if (File.Exists(m_configFile))
            {
                File.Delete(m_configFile);
            }

            // set arguments
            string[] tdplibargs = { "getconfigs", m_server, m_email, m_password, "/SaveAsFile", m_configFile };

            // run command to get the config list
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = tdplibcmd,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                foreach (string arg in tdplibargs)
                {
                    process.StartInfo.Arguments += " " + Commands.UploadTDPCommands.EncloseInQuotes(arg);
                }
                process.Start();
                process.WaitForExit();
            }
            catch (Exception)
            {
                Global.LogHandler.LogError(m_uploadLogFile, "Error during execution of 'getconfigs' command.");
            }
        }

        // function to run the 'getformats' command in the team study exe
        private void RunFormatCmd()
        {
            // Same flow as RunProjectCmd, using the getformats verb and m_formatFile.
            Global.LogHandler.LogInfo(m_uploadLogFile, "Running 'getformats' command...");

            string tdplibcmd = Global.Globals.UploadTdpExe;

            if (File.Exists(m_formatFile))
            {
                File.Delete(m_formatFile);
            }

            // set arguments
            string[] tdplibargs = { "getformats", m_server, m_email, m_password, "/SaveAsFile", m_formatFile };

            // run command to get the output format list
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = tdplibcmd,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                };
                foreach (string arg in tdplibargs)
                {
                    process.StartInfo.Arguments += " " + Commands.UploadTDPCommands.EncloseInQuotes(arg);
                }
                process.Start();
                process.WaitForExit();
            }
            catch (Exception)
            {
                Global.LogHandler.LogError(m_uploadLogFile, "Error during execution of 'getformats' command.");
            }
        }

        private void UploadTDPDialog_Load(object sender, EventArgs e)
        {
            // Order matters here: the temp paths must be set before anything logs to
            // m_uploadLogFile, the credentials before the text boxes show them, and the lists must
            // exist before the Populate calls clear or index them.
            m_inventorApp = Global.Globals.InventorApplication;
            ts_inst = Global.Globals.ts_inst;
            temp_dir = Global.Globals.TempDirectory;

            // set the other temp file names
            m_projectFile = temp_dir + "inventor_tvp_projects.txt";
            m_configFile = temp_dir + "inventor_tvp_configs.txt";
            m_formatFile = temp_dir + "inventor_tvp_formats.txt";

            // set the log file paths
            m_uploadLogName = "inventor_tdp_upload.log";
            m_uploadLogFile = temp_dir + m_uploadLogName;
            Global.LogHandler.UploadTDPLogFile = m_uploadLogFile;

            // create the log file, if diagnostics are turned on
            if (Global.Globals.DiagnosticsOn)
            {
                try
                {
                    // File.Create makes an empty file, truncating any log left from an earlier
                    // run; the using block closes the handle at once so the file is not held open.
                    using (File.Create(m_uploadLogFile)) { }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to create a log file for the upload process:\n\n" + ex.ToString());
                }
            }
            Global.LogHandler.LogInfo($"TDP upload log file set to \"{m_uploadLogFile}\"");

            // grab connection variables from the environment variables
            m_server = Environment.GetEnvironmentVariable("TS_TDP_ServerUrl");
            m_email = Environment.GetEnvironmentVariable("TS_TDP_UserEmail");
            m_password = Environment.GetEnvironmentVariable("TS_TDP_UserPassword");

            if (m_server == null)
            {
                Global.LogHandler.LogInfo(m_uploadLogFile, "TD_TDP_ServerUrl not set.");
                m_server = "";
            }
            if (m_email == null)
            {
                Global.LogHandler.LogInfo(m_uploadLogFile, "TD_TDP_UserEmail not set.");
                m_email = "";
            }
            if (m_password == null)
            {
                Global.LogHandler.LogInfo(m_uploadLogFile, "TD_TDP_UserPassword not set.");
                m_password = "";
            }

            // set textbox values to the above
            serverTextBox.Text = m_server;
            emailTextBox.Text = m_email;
            passwordTextBox.Text = m_password;
            logDirTextBox.Text= temp_dir;
            

            // initialise lists
            m_projectIdList = new List<string>();
            m_projectNameList = new List<string>();
            m_projectDescList = new List<string>();
            m_configIdList = new List<string>();
            m_configNameList = new List<string>();
            m_configDescList = new List<string>();
            m_outputFormatList = new List<string>();

            // run get project/config commands and read them into lists
            RunProjectCmd();
            RunConfigCmd();
            RunFormatCmd();
            PopulateProjectList();
            PopulateConfigList();
            PopulateFormatList();

            // add projects and configs to their list boxes
            for (int i = 0; i < m_numProjects; i++)
            {
                projectListBox.Items.Add(m_projectNameList[i]);
            }
            for (int i = 0; i < m_numConfigs; i++)
            {
                configListBox.Items.Add(m_configNameList[i]);
            }
            for (int i = 0; i < m_numFormats; i++)
            {
                formatListBox.Items.Add(m_outputFormatList[i]);
            }
            try
            {
                // Selecting index 0 raises SelectedIndexChanged, which fills the description and
                // selected-name boxes; the try covers the out-of-range case when a list box is
                // empty. The format box is multi-select, so index 0 only pre-selects the first
                // format.
                projectListBox.SelectedIndex = 0;
                configListBox.SelectedIndex = 0;
                if (m_numFormats > 0)
                {
                    formatListBox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Global.LogHandler.LogWarning($"Exception thrown when setting selected indices to 0:\n{ex}");
            }

            Global.LogHandler.LogInfo(m_uploadLogFile, "TDP upload dialog loaded.");
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Reads only the credential text boxes; with an empty server URL it restores the
            // button text and does nothing else.
            refreshButton.Text = "Please wait...";

            // update server login only, not config/project directory
            m_server = serverTextBox.Text;
            m_email = emailTextBox.Text;
            m_password = passwordTextBox.Text;

            if (m_server.Length == 0)
            {
                refreshButton.Text = "Refresh";
                return;
            }

            // run commands to refresh the project, config and format lists
            RunProjectCmd();
            RunConfigCmd();
            RunFormatCmd();
            PopulateProjectList();
            PopulateConfigList();
            PopulateFormatList();

            // clear ListBoxes and descriptions
            projectListBox.Items.Clear();
            configListBox.Items.Clear();
            formatListBox.Items.Clear();
            projectDescTextBox.Text = "";
            configDescTextBox.Text = "";

            // add projects and configs to their list boxes
            for (int i = 0; i < m_numProjects; i++)
            {
                projectListBox.Items.Add(m_projectNameList[i]);
            }
            for (int i = 0; i < m_numConfigs; i++)
            {
                configListBox.Items.Add(m_configNameList[i]);
            }
            for (int i = 0; i < m_numFormats; i++)
            {
                formatListBox.Items.Add(m_outputFormatList[i]);
            }

            // Unlike the Load handler, these assignments are not wrapped in a try; they rely on
            // the project and config placeholders keeping each list non-empty.
            projectListBox.SelectedIndex = 0;
            configListBox.SelectedIndex = 0;
            if (m_numFormats > 0)
            {
                formatListBox.SelectedIndex = 0;
            }

            refreshButton.Text = "Refresh";
        }

        private void projectListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int sel_index;

            try
            {
                // The selected index maps straight into the index-aligned lists because
                // projectListBox was filled from m_projectNameList in order.
                sel_index = projectListBox.SelectedIndex;
            }
            catch (Exception)
            {
                // this situation shouldn't be hit but Team Study can have a habit of returning nothing
                sel_index = 0;
            }

            // clearing the list box leaves nothing selected
            if (sel_index == -1)
            {
                return;
            }

            // Shows the stored description and the displayed name, which is Self for the login's
            // own entry.
            projectDescTextBox.Text = m_projectDescList[sel_index];
            selectedProjectTextBox.Text = m_projectNameList[sel_index];
        }

        private void configListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int sel_index;

            try
            {
                // Same index mapping as the project handler, using the config lists.
                sel_index = configListBox.SelectedIndex;
            }
            catch (Exception)
            {
                // this situation shouldn't be hit but Team Study can have a habit of returning nothing
                sel_index = 0;
            }

            // clearing the list box leaves nothing selected
            if (sel_index == -1)
            {
                return;
            }

            configDescTextBox.Text = m_configDescList[sel_index];
            selectedConfigTextBox.Text = m_configNameList[sel_index];
        }

        private void logDirBrowseButton_Click(object sender, EventArgs e)
        {
            // A new browser is created on each click, so a cancelled dialog leaves SelectedPath
            // empty and the box falls back to temp_dir.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.ShowDialog();

            if (folderBrowserDialog.SelectedPath.Length > 0)
            {
                logDirTextBox.Text = folderBrowserDialog.SelectedPath;
            }
            else
            {
                logDirTextBox.Text = temp_dir;
            }
        }

        private void uploadButton_Click(object sender, EventArgs e)
        {
            uploadButton.Text = "Please wait...";

            // implement log directory for this instance of the dialog, even if log directory hasn't been wanted
            if (logDirCheckbox.Checked == true && Global.Globals.DiagnosticsOn == false)
            {
                Global.Globals.DiagnosticsOn = true; // also continue logging for commands called after this
                // Creates the log only if it is missing, so entries already written during load
                // are kept, unlike the truncating create in the Load handler.
                if (!File.Exists(m_uploadLogFile))
                {
                    using (File.Create(m_uploadLogFile)) { }
                }
            }
            Global.LogHandler.LogInfo(m_uploadLogFile, "Upload started.");

            // name the directories for storing localised files and reference files
            string ipjName;
            string refDir;

            // convert display name to the temp folder where referenced files should be stored
            ipjName = m_inventorApp.ActiveDocument.DisplayName;
            // Strips only the last extension, and only when the dot is not the first character.
            // Example: 'Assembly.v2.ipj' has its last dot at index 11, giving 'Assembly.v2', the
            // tdp name 'Assembly.v2.tdp' and refDir temp_dir + 'Assembly.v2'. A name like '.ipj'
            // is kept whole.
            if (ipjName.LastIndexOf('.') > 0)
            {
                ipjName = ipjName.Substring(0, ipjName.LastIndexOf('.'));
            }
            string tdpName = ipjName + ".tdp";
            refDir = temp_dir + ipjName;

            // Packages go into a fixed subfolder of the temp directory, while referenced files go
            // into a folder named after the document.
            string tdpDir = temp_dir + "Solrelia_TDP" + Path.DirectorySeparatorChar;
            string tdpFile = tdpDir + tdpName;

            // ensure tdp directory is created ready for tdp generation and IPJ localisation
            System.IO.Directory.CreateDirectory(tdpDir);

            Global.LogHandler.LogInfo(m_uploadLogFile, "Reference files will be copied to " + refDir);
            Global.LogHandler.LogInfo(m_uploadLogFile, "TDP file directory set to " + tdpDir);
            Global.LogHandler.LogInfo(m_uploadLogFile, "TDP file name set to " + tdpName);

            // update server login only, not config/project directory
            m_server = serverTextBox.Text;
            m_email = emailTextBox.Text;
            m_password = passwordTextBox.Text;

            try
            {
                // The early returns leave the form open and reset the button, so the user can
                // correct the selection or the login.
                if (projectListBox.SelectedIndex == -1 || configListBox.SelectedIndex == -1)
                {
                    uploadButton.Text = "Upload";
                    MessageBox.Show("A project and configuration must be selected.");
                    return;
                }

                // rerun project, config and format commands to ensure current directories are stored if connection information changed
                if (File.Exists(m_projectFile))
                {
                    File.Delete(m_projectFile);
                }
                if (File.Exists(m_configFile))
                {
                    File.Delete(m_configFile);
                }
                if (File.Exists(m_formatFile))
                {
                    File.Delete(m_formatFile);
                }
                // The project and config commands are rerun only as a login test: both output
                // files must appear, and they are then deleted without being parsed. The Ids used
                // below therefore still come from the lists loaded by the last Load or Refresh.
                // The format file is deleted but not regenerated, so m_outputFormatList also keeps
                // its earlier contents.
                RunProjectCmd();
                RunConfigCmd();
                if (!File.Exists(m_projectFile) || !File.Exists(m_configFile))
                {
                    uploadButton.Text = "Upload";
                    MessageBox.Show("Server and/or login details not recognised.");
                    return;
                }
                File.Delete(m_projectFile);
                File.Delete(m_configFile);

                // get log directory from textbox and prepare the structure for outputformats
                string logDirectory = logDirTextBox.Text;
                
                // ensure the log directory has a entry to separate the dir from any log file name
                if (!logDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // Example: 'C:\logs' becomes 'C:\logs\' so the log name can be appended
                    // directly when the log is copied.
                    logDirectory = logDirectory + Path.DirectorySeparatorChar;
                }

                // Each list is indexed by its list box's current selection, which the check above
                // guarantees is not -1.
                m_userOptions = new UserOptionStructs.UserTVPOptionStruct
                {
                    server = m_server,
                    email = m_email,
                    password = m_password,
                    projectId = m_projectIdList[projectListBox.SelectedIndex],
                    projectName = m_projectNameList[projectListBox.SelectedIndex],
                    configId = m_configIdList[configListBox.SelectedIndex],
                    configName = m_configNameList[configListBox.SelectedIndex],
                    logDirectory = logDirectory,
                    usingLogDirectory = logDirCheckbox.Checked,
                    outputFormats = new List<string>()
                };
                // SelectedIndices is a non-generic collection of ints, hence the Cast. Each index
                // picks the matching entry of m_outputFormatList, and an empty selection gives an
                // empty list.
                int[] selectedIndices = formatListBox.SelectedIndices.Cast<int>().ToArray();
                foreach (int i in selectedIndices)
                {
                    m_userOptions.outputFormats.Add(m_outputFormatList[i]);
                }

                // Collect references and create TDP
                List<string> referencedFiles = Commands.UploadTDPCommands.GetReferenceFiles(m_inventorApp);

                // start with ok dialog result, as any errors should set the result to be unsuccessful (also already assume ipj file is opened)
                this.DialogResult = System.Windows.Forms.DialogResult.OK;

                // Copy referenced files and localise them
                if (Commands.UploadTDPCommands.CopyFiles(referencedFiles, refDir) != 0)
                {
                    // Each step returns 0 on success. The else-if chain stops at the first
                    // non-zero result, so later steps never run after a failed earlier one, and
                    // DialogResult switches from OK to Abort.
                    this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                }
                // Create TDP file
                else if (Commands.UploadTDPCommands.CreateTDPFile(refDir, tdpFile) != 0)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                }
                // Upload TDP
                else if (Commands.UploadTDPCommands.UploadTDPFile(tdpFile, this.UserTVPOptions) != 0)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                }

                // Attempt to copy log file into log file directory
                if (logDirCheckbox.Checked)
                {
                    // The log copy runs whatever the upload outcome and overwrites any earlier
                    // copy of the same name. A failure here only adds a warning and leaves
                    // DialogResult unchanged.
                    if (System.IO.Directory.Exists(logDirectory))
                    {
                        try
                        {
                            System.IO.File.Copy(m_uploadLogFile, logDirectory + m_uploadLogName, true);
                        }
                        catch (Exception) { Global.LogHandler.LogWarning("Unable to move upload log file to specified directory."); }
                    }
                    else
                    {
                        Global.LogHandler.LogWarning("Selected log directory could not be found.");
                    }
                }

                // empty the form lists to avoid fail-safe saving
                m_projectIdList.Clear();
                m_projectNameList.Clear();
                m_projectDescList.Clear();
                m_configIdList.Clear();
                m_configNameList.Clear();
                m_configDescList.Clear();
                m_outputFormatList.Clear();

            }
            catch (Exception)
            {
                // Any exception in the steps above marks the upload as failed and stores a message
                // in UploadTDPCommands.ErrorMessage as well as logging it.
                this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                Commands.UploadTDPCommands.ErrorMessage = "Error occurred during file upload.";
                Global.LogHandler.LogError(m_uploadLogFile, Commands.UploadTDPCommands.ErrorMessage);
            }

            // Reached on success, after a failed step and after an exception, but not after the
            // early returns. It raises FormClosing, which does the temp-file cleanup and the final
            // logging.
            this.Close();
        }

        private void UploadTDPDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs on every close, whether from Close in the upload handler or from the user, and
            // deletes whichever temp output files still exist.
            if (File.Exists(m_projectFile))
            {
                File.Delete(m_projectFile);
            }
            if (File.Exists(m_configFile))
            {
                File.Delete(m_configFile);
            }
            if (File.Exists(m_formatFile))
            {
                File.Delete(m_formatFile);
            }

            // ensure the configs and projects lists are empty incase dialog was closed rather than upload result being achieved
            m_projectIdList.Clear();
            m_projectNameList.Clear();
            m_projectDescList.Clear();
            m_configIdList.Clear();
            m_configNameList.Clear();
            m_configDescList.Clear();
            m_outputFormatList.Clear();

            // provide more details for logging
            string text = "Upload TDP dialog closed";
            // A modal form closed from its title bar gets DialogResult Cancel, which is logged as
            // closed by the user. OK and Abort come from uploadButton_Click, and any other value
            // falls to the default arm.
            switch (this.DialogResult)
            {
                case System.Windows.Forms.DialogResult.OK:
                    text = text + " - upload successful";
                    break;
                case System.Windows.Forms.DialogResult.Cancel:
                    text = text + " by the user";
                    break;
                case System.Windows.Forms.DialogResult.Abort:
                    text = text + " - upload unsuccessful";
                    break;
                default:
                    text = text + " - reason unknown";
                    break;
            }
            // The same text goes to both the general log and the upload log.
            Global.LogHandler.LogInfo(text);
            Global.LogHandler.LogInfo(m_uploadLogFile, text);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and the field has been set;
            // base.Dispose then releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		/// <summary>
		/// Builds the layout: a two-column table holds the connection group (server, email, masked
		/// password, Refresh) on the left and the selected settings group (log directory, selected
		/// project and config, Upload) on the right. Below it sits a three-column table of project,
		/// config and format groups. The format list uses MultiSimple, so each click toggles a
		/// format, and the Load, FormClosing, button and selection handlers are attached here.
		/// </summary>
		private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Solrelia.InventorAddIn.UploadTDPDialog));
			this.directorySearcher1 = new System.DirectoryServices.DirectorySearcher();
			this.settingsTable = new System.Windows.Forms.TableLayoutPanel();
			this.selectedGroupBox = new System.Windows.Forms.GroupBox();
			this.uploadButton = new System.Windows.Forms.Button();
			this.logDirBrowseButton = new System.Windows.Forms.Button();
			this.logDirCheckbox = new System.Windows.Forms.CheckBox();
			this.selectedConfigTextBox = new System.Windows.Forms.TextBox();
			this.selectedProjectTextBox = new System.Windows.Forms.TextBox();
			this.logDirTextBox = new System.Windows.Forms.TextBox();
			this.configLabel = new System.Windows.Forms.Label();
			this.projectLabel = new System.Windows.Forms.Label();
			this.logDirLabel = new System.Windows.Forms.Label();
			this.connectionGroupBox = new System.Windows.Forms.GroupBox();
			this.refreshButton = new System.Windows.Forms.Button();
			this.serverTextBox = new System.Windows.Forms.TextBox();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.serverLabel = new System.Windows.Forms.Label();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.emailLabel = new System.Windows.Forms.Label();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.listsTable = new System.Windows.Forms.TableLayoutPanel();
			this.formatGroupBox = new System.Windows.Forms.GroupBox();
			this.formatListBox = new System.Windows.Forms.ListBox();
			this.configGroupBox = new System.Windows.Forms.GroupBox();
			this.configDescLabel = new System.Windows.Forms.Label();
			this.configDescTextBox = new System.Windows.Forms.TextBox();
			this.configListBox = new System.Windows.Forms.ListBox();
			this.projectGroupBox = new System.Windows.Forms.GroupBox();
			this.projectDescLabel = new System.Windows.Forms.Label();
			this.projectDescTextBox = new System.Windows.Forms.TextBox();
			this.projectListBox = new System.Windows.Forms.ListBox();
			this.settingsTable.SuspendLayout();
			this.selectedGroupBox.SuspendLayout();
			this.connectionGroupBox.SuspendLayout();
			this.listsTable.SuspendLayout();
			this.formatGroupBox.SuspendLayout();
			this.configGroupBox.SuspendLayout();
			this.projectGroupBox.SuspendLayout();
			this.SuspendLayout();
			this.directorySearcher1.ClientTimeout = System.TimeSpan.Parse("-00:00:01");
			this.directorySearcher1.ServerPageTimeLimit = System.TimeSpan.Parse("-00:00:01");
			this.directorySearcher1.ServerTimeLimit = System.TimeSpan.Parse("-00:00:01");
			this.settingsTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.settingsTable.ColumnCount = 2;
			this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.settingsTable.Controls.Add(this.selectedGroupBox, 1, 0);
			this.settingsTable.Controls.Add(this.connectionGroupBox, 0, 0);
			this.settingsTable.Location = new System.Drawing.Point(12, 12);
			this.settingsTable.Name = "settingsTable";
			this.settingsTable.RowCount = 1;
			this.settingsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.settingsTable.Size = new System.Drawing.Size(1025, 250);
			this.settingsTable.TabIndex = 3;
			this.selectedGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.selectedGroupBox.Controls.Add(this.uploadButton);
			this.selectedGroupBox.Controls.Add(this.logDirBrowseButton);
			this.selectedGroupBox.Controls.Add(this.logDirCheckbox);
			this.selectedGroupBox.Controls.Add(this.selectedConfigTextBox);
			this.selectedGroupBox.Controls.Add(this.selectedProjectTextBox);
			this.selectedGroupBox.Controls.Add(this.logDirTextBox);
			this.selectedGroupBox.Controls.Add(this.configLabel);
			this.selectedGroupBox.Controls.Add(this.projectLabel);
			this.selectedGroupBox.Controls.Add(this.logDirLabel);
			this.selectedGroupBox.Location = new System.Drawing.Point(516, 4);
			this.selectedGroupBox.Margin = new System.Windows.Forms.Padding(4);
			this.selectedGroupBox.Name = "selectedGroupBox";
			this.selectedGroupBox.Padding = new System.Windows.Forms.Padding(4);
			this.selectedGroupBox.Size = new System.Drawing.Size(505, 242);
			this.selectedGroupBox.TabIndex = 2;
			this.selectedGroupBox.TabStop = false;
			this.selectedGroupBox.Text = "Selected Settings";
			this.uploadButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.uploadButton.Location = new System.Drawing.Point(178, 196);
			this.uploadButton.Margin = new System.Windows.Forms.Padding(4);
			this.uploadButton.Name = "uploadButton";
			this.uploadButton.Size = new System.Drawing.Size(144, 30);
			this.uploadButton.TabIndex = 7;
			this.uploadButton.Text = "Upload";
			this.uploadButton.UseVisualStyleBackColor = true;
			this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
			this.logDirBrowseButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.logDirBrowseButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.logDirBrowseButton.Location = new System.Drawing.Point(398, 31);
			this.logDirBrowseButton.Margin = new System.Windows.Forms.Padding(4);
			this.logDirBrowseButton.Name = "logDirBrowseButton";
			this.logDirBrowseButton.Size = new System.Drawing.Size(99, 31);
			this.logDirBrowseButton.TabIndex = 12;
			this.logDirBrowseButton.Text = "Browse...";
			this.logDirBrowseButton.UseVisualStyleBackColor = true;
			this.logDirBrowseButton.Click += new System.EventHandler(this.logDirBrowseButton_Click);
			this.logDirCheckbox.AutoSize = true;
			this.logDirCheckbox.Location = new System.Drawing.Point(140, 66);
			this.logDirCheckbox.Margin = new System.Windows.Forms.Padding(4);
			this.logDirCheckbox.Name = "logDirCheckbox";
			this.logDirCheckbox.Size = new System.Drawing.Size(144, 21);
			this.logDirCheckbox.TabIndex = 11;
			this.logDirCheckbox.Text = "Use Log Directory";
			this.logDirCheckbox.UseVisualStyleBackColor = true;
			this.selectedConfigTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.selectedConfigTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.selectedConfigTextBox.Location = new System.Drawing.Point(140, 138);
			this.selectedConfigTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.selectedConfigTextBox.Name = "selectedConfigTextBox";
			this.selectedConfigTextBox.ReadOnly = true;
			this.selectedConfigTextBox.Size = new System.Drawing.Size(357, 28);
			this.selectedConfigTextBox.TabIndex = 10;
			this.selectedProjectTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.selectedProjectTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.selectedProjectTextBox.Location = new System.Drawing.Point(140, 97);
			this.selectedProjectTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.selectedProjectTextBox.Name = "selectedProjectTextBox";
			this.selectedProjectTextBox.ReadOnly = true;
			this.selectedProjectTextBox.Size = new System.Drawing.Size(357, 28);
			this.selectedProjectTextBox.TabIndex = 9;
			this.logDirTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.logDirTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.logDirTextBox.Location = new System.Drawing.Point(140, 33);
			this.logDirTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.logDirTextBox.Name = "logDirTextBox";
			this.logDirTextBox.Size = new System.Drawing.Size(250, 28);
			this.logDirTextBox.TabIndex = 6;
			this.configLabel.AutoSize = true;
			this.configLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.configLabel.Location = new System.Drawing.Point(8, 144);
			this.configLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.configLabel.Name = "configLabel";
			this.configLabel.Size = new System.Drawing.Size(107, 19);
			this.configLabel.TabIndex = 8;
			this.configLabel.Text = "Configuration";
			this.configLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.projectLabel.AutoSize = true;
			this.projectLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.projectLabel.Location = new System.Drawing.Point(8, 103);
			this.projectLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.projectLabel.Name = "projectLabel";
			this.projectLabel.Size = new System.Drawing.Size(60, 19);
			this.projectLabel.TabIndex = 7;
			this.projectLabel.Text = "Project";
			this.projectLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.logDirLabel.AutoSize = true;
			this.logDirLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.logDirLabel.Location = new System.Drawing.Point(8, 33);
			this.logDirLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.logDirLabel.Name = "logDirLabel";
			this.logDirLabel.Size = new System.Drawing.Size(109, 19);
			this.logDirLabel.TabIndex = 6;
			this.logDirLabel.Text = "Log Directory";
			this.logDirLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.connectionGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.connectionGroupBox.Controls.Add(this.refreshButton);
			this.connectionGroupBox.Controls.Add(this.serverTextBox);
			this.connectionGroupBox.Controls.Add(this.passwordTextBox);
			this.connectionGroupBox.Controls.Add(this.serverLabel);
			this.connectionGroupBox.Controls.Add(this.passwordLabel);
			this.connectionGroupBox.Controls.Add(this.emailLabel);
			this.connectionGroupBox.Controls.Add(this.emailTextBox);
			this.connectionGroupBox.Location = new System.Drawing.Point(4, 4);
			this.connectionGroupBox.Margin = new System.Windows.Forms.Padding(4);
			this.connectionGroupBox.Name = "connectionGroupBox";
			this.connectionGroupBox.Padding = new System.Windows.Forms.Padding(4);
			this.connectionGroupBox.Size = new System.Drawing.Size(504, 242);
			this.connectionGroupBox.TabIndex = 1;
			this.connectionGroupBox.TabStop = false;
			this.connectionGroupBox.Text = "Connection Settings";
			this.refreshButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.refreshButton.Location = new System.Drawing.Point(181, 196);
			this.refreshButton.Margin = new System.Windows.Forms.Padding(4);
			this.refreshButton.Name = "refreshButton";
			this.refreshButton.Size = new System.Drawing.Size(144, 30);
			this.refreshButton.TabIndex = 6;
			this.refreshButton.Text = "Refresh";
			this.refreshButton.UseVisualStyleBackColor = true;
			this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
			this.serverTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.serverTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.serverTextBox.Location = new System.Drawing.Point(128, 32);
			this.serverTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.serverTextBox.Name = "serverTextBox";
			this.serverTextBox.Size = new System.Drawing.Size(368, 28);
			this.serverTextBox.TabIndex = 5;
			this.passwordTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.passwordTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.passwordTextBox.Location = new System.Drawing.Point(128, 138);
			this.passwordTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.Size = new System.Drawing.Size(368, 28);
			this.passwordTextBox.TabIndex = 4;
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.serverLabel.AutoSize = true;
			this.serverLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.serverLabel.Location = new System.Drawing.Point(8, 33);
			this.serverLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.serverLabel.Name = "serverLabel";
			this.serverLabel.Size = new System.Drawing.Size(93, 19);
			this.serverLabel.TabIndex = 3;
			this.serverLabel.Text = "Server URL";
			this.serverLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.passwordLabel.Location = new System.Drawing.Point(8, 139);
			this.passwordLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(80, 19);
			this.passwordLabel.TabIndex = 2;
			this.passwordLabel.Text = "Password";
			this.emailLabel.AutoSize = true;
			this.emailLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.emailLabel.Location = new System.Drawing.Point(8, 86);
			this.emailLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(49, 19);
			this.emailLabel.TabIndex = 1;
			this.emailLabel.Text = "Email";
			this.emailLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.emailTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.emailTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.emailTextBox.Location = new System.Drawing.Point(128, 85);
			this.emailTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.emailTextBox.Name = "emailTextBox";
			this.emailTextBox.Size = new System.Drawing.Size(368, 28);
			this.emailTextBox.TabIndex = 0;
			this.listsTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.listsTable.ColumnCount = 3;
			this.listsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.listsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.listsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.4F));
			this.listsTable.Controls.Add(this.formatGroupBox, 2, 0);
			this.listsTable.Controls.Add(this.configGroupBox, 1, 0);
			this.listsTable.Controls.Add(this.projectGroupBox, 0, 0);
			this.listsTable.Location = new System.Drawing.Point(12, 268);
			this.listsTable.Name = "listsTable";
			this.listsTable.RowCount = 1;
			this.listsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.listsTable.Size = new System.Drawing.Size(1025, 397);
			this.listsTable.TabIndex = 2;
			this.formatGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.formatGroupBox.Controls.Add(this.formatListBox);
			this.formatGroupBox.Location = new System.Drawing.Point(686, 4);
			this.formatGroupBox.Margin = new System.Windows.Forms.Padding(4);
			this.formatGroupBox.Name = "formatGroupBox";
			this.formatGroupBox.Padding = new System.Windows.Forms.Padding(4);
			this.formatGroupBox.Size = new System.Drawing.Size(335, 389);
			this.formatGroupBox.TabIndex = 3;
			this.formatGroupBox.TabStop = false;
			this.formatGroupBox.Text = "Output Formats";
			this.formatListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.formatListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.formatListBox.FormattingEnabled = true;
			this.formatListBox.ItemHeight = 22;
			this.formatListBox.Location = new System.Drawing.Point(8, 33);
			this.formatListBox.Margin = new System.Windows.Forms.Padding(4);
			this.formatListBox.Name = "formatListBox";
			this.formatListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.formatListBox.Size = new System.Drawing.Size(319, 334);
			this.formatListBox.TabIndex = 0;
			this.configGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.configGroupBox.Controls.Add(this.configDescLabel);
			this.configGroupBox.Controls.Add(this.configDescTextBox);
			this.configGroupBox.Controls.Add(this.configListBox);
			this.configGroupBox.Location = new System.Drawing.Point(345, 4);
			this.configGroupBox.Margin = new System.Windows.Forms.Padding(4);
			this.configGroupBox.Name = "configGroupBox";
			this.configGroupBox.Padding = new System.Windows.Forms.Padding(4);
			this.configGroupBox.Size = new System.Drawing.Size(333, 389);
			this.configGroupBox.TabIndex = 2;
			this.configGroupBox.TabStop = false;
			this.configGroupBox.Text = "Configurations";
			this.configDescLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.configDescLabel.AutoSize = true;
			this.configDescLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.configDescLabel.Location = new System.Drawing.Point(8, 252);
			this.configDescLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.configDescLabel.Name = "configDescLabel";
			this.configDescLabel.Size = new System.Drawing.Size(82, 17);
			this.configDescLabel.TabIndex = 8;
			this.configDescLabel.Text = "Description";
			this.configDescLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.configDescTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.configDescTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.configDescTextBox.Location = new System.Drawing.Point(8, 274);
			this.configDescTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.configDescTextBox.Multiline = true;
			this.configDescTextBox.Name = "configDescTextBox";
			this.configDescTextBox.ReadOnly = true;
			this.configDescTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.configDescTextBox.Size = new System.Drawing.Size(317, 93);
			this.configDescTextBox.TabIndex = 8;
			this.configListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.configListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.configListBox.FormattingEnabled = true;
			this.configListBox.ItemHeight = 22;
			this.configListBox.Location = new System.Drawing.Point(8, 33);
			this.configListBox.Margin = new System.Windows.Forms.Padding(4);
			this.configListBox.Name = "configListBox";
			this.configListBox.Size = new System.Drawing.Size(317, 202);
			this.configListBox.TabIndex = 0;
			this.configListBox.SelectedIndexChanged += new System.EventHandler(this.configListBox_SelectedIndexChanged);
			this.projectGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.projectGroupBox.Controls.Add(this.projectDescLabel);
			this.projectGroupBox.Controls.Add(this.projectDescTextBox);
			this.projectGroupBox.Controls.Add(this.projectListBox);
			this.projectGroupBox.Location = new System.Drawing.Point(4, 4);
			this.projectGroupBox.Margin = new System.Windows.Forms.Padding(4);
			this.projectGroupBox.Name = "projectGroupBox";
			this.projectGroupBox.Padding = new System.Windows.Forms.Padding(4);
			this.projectGroupBox.Size = new System.Drawing.Size(333, 389);
			this.projectGroupBox.TabIndex = 1;
			this.projectGroupBox.TabStop = false;
			this.projectGroupBox.Text = "Projects";
			this.projectDescLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.projectDescLabel.AutoSize = true;
			this.projectDescLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.projectDescLabel.Location = new System.Drawing.Point(8, 252);
			this.projectDescLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.projectDescLabel.Name = "projectDescLabel";
			this.projectDescLabel.Size = new System.Drawing.Size(82, 17);
			this.projectDescLabel.TabIndex = 7;
			this.projectDescLabel.Text = "Description";
			this.projectDescLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.projectDescTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.projectDescTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.projectDescTextBox.Location = new System.Drawing.Point(8, 274);
			this.projectDescTextBox.Margin = new System.Windows.Forms.Padding(4);
			this.projectDescTextBox.Multiline = true;
			this.projectDescTextBox.Name = "projectDescTextBox";
			this.projectDescTextBox.ReadOnly = true;
			this.projectDescTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.projectDescTextBox.Size = new System.Drawing.Size(317, 93);
			this.projectDescTextBox.TabIndex = 7;
			this.projectListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.projectListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.projectListBox.FormattingEnabled = true;
			this.projectListBox.ItemHeight = 22;
			this.projectListBox.Location = new System.Drawing.Point(8, 33);
			this.projectListBox.Margin = new System.Windows.Forms.Padding(4);
			this.projectListBox.Name = "projectListBox";
			this.projectListBox.Size = new System.Drawing.Size(317, 202);
			this.projectListBox.TabIndex = 0;
			this.projectListBox.SelectedIndexChanged += new System.EventHandler(this.projectListBox_SelectedIndexChanged);
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1049, 677);
			this.Controls.Add(this.settingsTable);
			this.Controls.Add(this.listsTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "UploadTDPDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DaltaRia";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UploadTDPDialog_FormClosing);
			this.Load += new System.EventHandler(this.UploadTDPDialog_Load);
			this.settingsTable.ResumeLayout(false);
			this.selectedGroupBox.ResumeLayout(false);
			this.selectedGroupBox.PerformLayout();
			this.connectionGroupBox.ResumeLayout(false);
			this.connectionGroupBox.PerformLayout();
			this.listsTable.ResumeLayout(false);
			this.formatGroupBox.ResumeLayout(false);
			this.configGroupBox.ResumeLayout(false);
			this.configGroupBox.PerformLayout();
			this.projectGroupBox.ResumeLayout(false);
			this.projectGroupBox.PerformLayout();
			this.ResumeLayout(false);

        }

        private IContainer components;

        private DirectorySearcher directorySearcher1;

        private TableLayoutPanel settingsTable;

        private GroupBox selectedGroupBox;

        private System.Windows.Forms.Button uploadButton;

        private System.Windows.Forms.Button logDirBrowseButton;

        private CheckBox logDirCheckbox;

        private TextBox selectedConfigTextBox;

        private TextBox selectedProjectTextBox;

        private TextBox logDirTextBox;

        private Label configLabel;

        private Label projectLabel;

        private Label logDirLabel;

        private GroupBox connectionGroupBox;

        private System.Windows.Forms.Button refreshButton;

        private TextBox serverTextBox;

        private TextBox passwordTextBox;

        private Label serverLabel;

        private Label passwordLabel;

        private Label emailLabel;

        private TextBox emailTextBox;

        private TableLayoutPanel listsTable;

        private GroupBox formatGroupBox;

        /// <summary>
        /// Multi-select; its indices are mapped onto m_outputFormatList when the upload options are
        /// built.
        /// </summary>
        private ListBox formatListBox;

        private GroupBox configGroupBox;

        private Label configDescLabel;

        private TextBox configDescTextBox;

        /// <summary>
        /// Single-select; its index addresses the three config lists, from which it was filled in
        /// the same order.
        /// </summary>
        private ListBox configListBox;

        private GroupBox projectGroupBox;

        private Label projectDescLabel;

        private TextBox projectDescTextBox;

        /// <summary>
        /// Single-select; its index addresses the three project lists, from which it was filled in
        /// the same order.
        /// </summary>
        private ListBox projectListBox;
    }
}
