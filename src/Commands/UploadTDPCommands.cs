/*
 * Packages the active Inventor part or assembly into a TDP file and sends it to a server through
 * an external uploader program. The steps run in order: GetReferenceFiles, then CopyFiles into a
 * staging folder, then CreateTDPFile, then UploadTDPFile. The static m_tdpRootFile ties them
 * together: the first step sets it, the second rewrites it to the staged copy, and the third
 * passes it to the uploader. CopyFiles, CreateTDPFile and UploadTDPFile signal failure with a
 * nonzero return and set ErrorMessage. Both uploader calls build a quoted argument string and
 * block until the process exits.
 */
using Solrelia.InventorAddIn.Global;
using Inventor;
using System.Diagnostics;

namespace Solrelia.InventorAddIn.Commands
{
    public static class UploadTDPCommands
    {
        /// <summary>
        /// Full path of the package's root document, which is the part or the top assembly.
        /// GetReferenceFiles sets it, CopyFiles replaces it with the copied path, and CreateTDPFile
        /// requires it to be non-null. It is shared across calls, so a value from an earlier run
        /// stays until something overwrites it.
        /// </summary>
        private static string m_tdpRootFile;

        /// <summary>
        /// Holds the text of the last failure. Only the failure paths of these methods set it, and
        /// success does not clear it. The upload button shows it when the dialog ends with Abort.
        /// </summary>
        public static string ErrorMessage
        {
            get; set;
        }

        /// <summary>
        /// Returns the files that make up the active document: the part alone, or every document
        /// the assembly references followed by the assembly itself, so the root is the last entry.
        /// Any other document type returns an empty list and leaves m_tdpRootFile unchanged. An
        /// exception part-way is only logged, and whatever was collected so far is returned.
        /// </summary>
        public static List<string> GetReferenceFiles(Inventor.Application invApp)
        {
            List<string> result = [];
            DocumentTypeEnum docType = invApp.ActiveDocumentType;

            LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Retrieving reference files...");

            try
            {
                if (docType == Inventor.DocumentTypeEnum.kPartDocumentObject)
                {
                    PartDocument partDoc = (PartDocument)invApp.ActiveDocument;
                    result.Add(partDoc.FullFileName);
                    m_tdpRootFile = partDoc.FullFileName;
                }
                else if (docType == Inventor.DocumentTypeEnum.kAssemblyDocumentObject)
                {
                    AssemblyDocument assemblyDoc = (AssemblyDocument)invApp.ActiveDocument;
                    foreach (Document item in assemblyDoc.AllReferencedDocuments)
                    {
                        result.Add(item.FullFileName);
                    }

                    result.Add(assemblyDoc.FullFileName);
                    m_tdpRootFile = assemblyDoc.FullFileName;
                }
            }
            catch (System.Exception refFilesException)
            {
                LogHandler.LogError(LogHandler.UploadTDPLogFile, "Failed to retrieve all referenced files.");
            }

            return result;
        }

        /// <summary>
        /// Copies files under targetFolder, keeping their folder layout relative to the deepest
        /// folder they share, and returns how many were not copied (0 on success). If any copy
        /// fails, the whole targetFolder is deleted, including anything already in it, and
        /// ErrorMessage is set. An empty list copies nothing and returns 0.
        /// </summary>
        public static int CopyFiles(List<string> files, string targetFolder)
        {
            LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Copying reference files...");
            LogHandler.LogInfo(LogHandler.UploadTDPLogFile, $"Number of reference files: {files.Count}");

            int numCopied = 0;


            try
            {
                // Guarantee folder path ends with backslash
                if (!targetFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    // Target paths below are built by plain string concatenation, so the separator
                    // must be present; for example, C:\tdp becomes C:\tdp\.
                    targetFolder += System.IO.Path.DirectorySeparatorChar;
                }

                if (files.Count == 1)
                {
                    // A single file is copied flat into targetFolder under its own file name. It
                    // becomes the root file whatever m_tdpRootFile held before.
                    string targetFilePath = targetFolder + files[0].Substring(files[0].LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                    m_tdpRootFile = targetFilePath;
                    System.IO.Directory.CreateDirectory(targetFolder);
                    System.IO.File.Copy(files[0], targetFilePath, overwrite: true);
                    numCopied++;
                }
                else if (files.Count > 1)
                {
                    // Find common folder structure, make relative to that and create structure under TDP root folder
                    int minLength = files[0].Length;
                    // After a mismatch, minLength is cut back to the last directory separator
                    // matched so far, which is where the relative part of every path starts.
                    // Example: C:\a\b\x.ipt and C:\a\c\y.ipt first differ at index 5 ('b' against
                    // 'c'). The last matching separator was at index 4, so minLength becomes 4 and
                    // the relative paths are b\x.ipt and c\y.ipt.
                    int commonLastTokenIndex = 0;
                    // Each path is compared with files[0]. Because minLength carries over, later
                    // paths are only scanned over the prefix still shared by all earlier ones.
                    for (int fIndex = 1; fIndex < files.Count; fIndex++)
                    {
                        minLength = Math.Min(minLength, files[fIndex].Length);
                        for (int i = 0; i < minLength; i++)
                        {
                            // If we have found a mismatch...
                            if (files[fIndex][i] != files[0][i])
                            {
                                // ...truncate the minLength value and update the index at which we reached it
                                minLength = commonLastTokenIndex;
                                break;
                            }
                            if (files[fIndex][i] == System.IO.Path.DirectorySeparatorChar)
                            {   // Last match, otherwise we might just stay by chance at a '\' but end up being a different folder or file
                                commonLastTokenIndex = i;
                            }
                        }
                    }

                    // Each file goes to targetFolder plus its path after the common prefix. For
                    // example, C:\a\b\x.ipt with minLength 4 goes to targetFolder plus b\x.ipt.
                    // When the source path exactly equals m_tdpRootFile, the root is moved to that
                    // target.
                    foreach (string filePath in files)
                    {
                        // File directory
                        string fileParent = System.IO.Directory.GetParent(filePath).FullName;

                        // File parent directory without the common part
                        string relativeDir;
                        // A file directly in the common folder has a parent no longer than
                        // minLength, so relativeDir stays null. The directory created below is
                        // then targetFolder itself, because string concatenation treats null as
                        // empty.
                        if (fileParent.Length > minLength)
                            relativeDir = fileParent.Substring(minLength + 1);
                        else
                            relativeDir = null;

                        // Full path for the file in the TDP folder
                        string targetFilePath = targetFolder + filePath.Substring(minLength + 1);

                        // Check if this is the root file marked for this TDP file
                        if (filePath == m_tdpRootFile)
                        {
                            // Update the root file to the new one, as the previous one will be deleted
                            m_tdpRootFile = targetFilePath;
                        }

                        // A failed copy ends the loop at once. The remaining files count as not
                        // copied and trigger the cleanup below.
                        try
                        {
                            System.IO.Directory.CreateDirectory(targetFolder + relativeDir);
                            System.IO.File.Copy(filePath, targetFilePath, overwrite: true);
                            numCopied++;
                        }
                        catch(System.Exception)
                        {
                            break;
                        }
                    }// for
                }//else if
            }
            catch (System.Exception copyFileException)
            {
                LogHandler.LogError(LogHandler.UploadTDPLogFile, $"Error whilst copying files:\n\t{copyFileException}");
            }

            // Any shortfall, whether from a caught exception or an early break, removes the partly
            // built folder along with everything in it.
            int numNotCopied = files.Count - numCopied;
            if (numNotCopied != 0)
            {
                // Delete target folder if it exists
                if (System.IO.Directory.Exists(targetFolder))
                    System.IO.Directory.Delete(targetFolder, recursive: true);

                // Log error message
                ErrorMessage = "Failed to copy files.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                LogHandler.LogError(LogHandler.UploadTDPLogFile, $"Files copied: {numCopied}/{files.Count}");
            }

            return numNotCopied;
        }

        /// <summary>
        /// Runs the uploader with createtdp to pack tdpRootFolder into tdpFullPath, naming the
        /// staged m_tdpRootFile as root. Returns 1 with ErrorMessage set when the root file is
        /// unset, the folder or uploader program is missing, or starting the process throws;
        /// otherwise returns 0.
        /// </summary>
        public static int CreateTDPFile(string tdpRootFolder, string tdpFullPath)
        {
            LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Creating TDP file...");

            if(m_tdpRootFile == null)
            {
                ErrorMessage = "No root file marked for the TDP file.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                return 1;
            }

            if (!System.IO.Directory.Exists(tdpRootFolder))
            {
                ErrorMessage = "TDP root folder does not exist.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, $"{ErrorMessage} - {tdpRootFolder}");
                return 1;
            }

            try
            {
                List<string> argList = [];

                // Get path to UploadTdpServer
                string uploaderExe = Globals.UploadTdpExe;

                LogHandler.LogInfo(LogHandler.UploadTDPLogFile, $"Validating exe - {uploaderExe}");

                // Check if uploader exe exists
                if (!System.IO.File.Exists(uploaderExe))
                {
                    ErrorMessage = "UploadTdpToServer.exe not found.";
                    LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                    return 1;
                }

                // Create command string
                argList.Add("createtdp");
                // After the createtdp command come the output path, the folder to pack, the
                // rootfile keyword with the root path, and the deleterootfolder flag.
                argList.Add(tdpFullPath);
                argList.Add(tdpRootFolder);
                argList.Add("rootfile");
                argList.Add(m_tdpRootFile);
                argList.Add("deleterootfolder");

                // Log arguments
                LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Creating TDP file with the following arguments:");
                for (int argIndex = 0; argIndex < argList.Count; argIndex++)
                {
                    LogHandler.Log(LogHandler.UploadTDPLogFile, $"\targ[{argIndex}]: {argList[argIndex]}");
                }

                try
                {
                    // Set up and execute process
                    Process uploadProcess = new()
                    {
                        StartInfo =
                        {
                            FileName = uploaderExe,
                            WindowStyle = ProcessWindowStyle.Hidden,
                        }
                    };
                    // Each argument is quoted and prefixed with a space, so Arguments begins with
                    // a space. A null entry becomes an empty quoted pair.
                    foreach (string arg in argList)
                    {
                        uploadProcess.StartInfo.Arguments += " " + EncloseInQuotes(arg ?? string.Empty);
                    }

                    uploadProcess.Start();
                    // Blocks the calling thread until the uploader exits, so the check for
                    // tdpFullPath below runs only after packing has finished.
                    uploadProcess.WaitForExit();
                }
                catch(System.Exception errorException)
                {
                    LogHandler.LogError(LogHandler.UploadTDPLogFile, "Error in executing createtdp command.");
                    // Rethrown so the outer catch sets ErrorMessage and returns 1.
                    throw;
                }

                if (System.IO.File.Exists(tdpFullPath))
                {
                    LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "TDP file created successfully.");
                }
                else
                {
                    LogHandler.LogError(LogHandler.UploadTDPLogFile, "TDP file was not created.");
                }
            }
            catch(System.Exception createTdpException)
            {
                ErrorMessage = "Failed to create TDP file.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Runs the uploader with uploadtdp to send tdpFile to userOptions.server, returning 0 on
        /// success or 1 with ErrorMessage set. A nonzero exit code from the uploader counts as
        /// failure. email, password and outputFormats must not be null: reading their Length or
        /// Count inside the try throws, which ends in the failure return.
        /// </summary>
        public static int UploadTDPFile(string tdpFile,
                                        UserOptionStructs.UserTVPOptionStruct userOptions)
        {
            LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Uploading TDP file...");

            // Check that file exists
            if (!System.IO.File.Exists(tdpFile))
            {
                ErrorMessage = "TDP file does not exist.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, $"{ErrorMessage} - {tdpFile}");
                return 1;
            }

            try
            {
                List<string> argList = [];
                // Position of the password in argList, used so the argument log can mask it; -1
                // means no password was added.
                int passwordIndex = -1;

                // Get default target folder from env variable
                string defaultFolder = Environment.GetEnvironmentVariable("TS_TDP_Folder");
                // TS_TDP_Folder names the destination used when no project name is given.
                if (defaultFolder is null)
                    defaultFolder = "Self";             // Default to To Self

                // Get path to UploadTdpServer
                string uploaderExe = Globals.UploadTdpExe;

                LogHandler.LogInfo(LogHandler.UploadTDPLogFile, $"Validating exe - {uploaderExe}");

                // Check if uploader exe exists
                if (!System.IO.File.Exists(uploaderExe))
                {
                    ErrorMessage = "UploadTdpToServer.exe not found.";
                    LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                    return 1;
                }

                // Command
                argList.Add("uploadtdp");

                // Email and password are positional and are added only when non-empty, so every
                // argument after them shifts by one or two places.
                argList.Add(tdpFile);
                argList.Add(userOptions.server);
                if (userOptions.email.Length > 0)
                {
                    argList.Add(userOptions.email);
                }

                if (userOptions.password.Length > 0)
                {
                    passwordIndex = argList.Count;
                    argList.Add(userOptions.password);
                }

                if (userOptions.projectName is not null && userOptions.projectName.Length > 0)
                {
                    // Common and Self are sent as destination names. Any other project name is not
                    // sent: the keyword Project and projectId take its place.
                    if ((userOptions.projectName == "Common") || (userOptions.projectName == "Self"))
                    {
                        argList.Add(userOptions.projectName);
                    }
                    else
                    {
                        argList.Add("Project");
                        argList.Add(userOptions.projectId);
                    }
                }
                else
                {
                    argList.Add(defaultFolder);
                }

                // If we don't want to keep the TDP file, add 'delete' option
                if (Environment.GetEnvironmentVariable("TS_TDP_KEEP") == null)
                {
                    // Only whether TS_TDP_KEEP is defined matters, not its value.
                    argList.Add("deletetdp");
                }

                // Config
                if (userOptions.configName is not null && (userOptions.configName.Length > 0))
                {
                    argList.Add("/Config");
                    argList.Add(userOptions.configName);
                }

                // Output format
                for (int i = 0; i < userOptions.outputFormats.Count; i++)
                {
                    // Each format gets its own switch, so two formats yield /Output f1 /Output f2.
                    argList.Add("/Output");
                    argList.Add(userOptions.outputFormats[i]);
                }

                LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Uploading with the following arguments:");

                for (int argIndex = 0; argIndex < argList.Count; argIndex++)
                {
                    string logArg = argIndex == passwordIndex ? "********" : argList[argIndex];
                    LogHandler.Log(LogHandler.UploadTDPLogFile, $"\targ[{argIndex}]: {logArg}");
                }

                try
                {
                    Process uploadProcess = new()
                    {
                        StartInfo =
                        {
                            FileName = uploaderExe,
                            WindowStyle = ProcessWindowStyle.Hidden,
                        }
                    };
                    foreach (string arg in argList)
                    {
                        uploadProcess.StartInfo.Arguments += " " + EncloseInQuotes(arg ?? string.Empty);
                    }

                    uploadProcess.Start();
                    uploadProcess.WaitForExit();

                    // a refused upload (bad server or login) exits with an error code
                    if (uploadProcess.ExitCode != 0)
                    {
                        throw new System.Exception($"uploadtdp exited with code {uploadProcess.ExitCode}.");
                    }
                }
                catch(System.Exception uploadException)
                {
                    LogHandler.LogError(LogHandler.UploadTDPLogFile, "Error in executing uploadtdp command.");
                    throw;
                }
                LogHandler.LogInfo(LogHandler.UploadTDPLogFile, "Upload completed.");
            }
            catch(System.Exception uploadTdpException)
            {
                ErrorMessage = "Failed to upload TDP file.";
                LogHandler.LogError(LogHandler.UploadTDPLogFile, ErrorMessage);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Wraps a value in double quotes unless it already starts or ends with one, adding only
        /// the missing side. An empty value becomes a pair of quotes. Example: my file.ipt gains a
        /// quote at each end, while a value that already has both is returned unchanged.
        /// </summary>
        internal static string EncloseInQuotes(string str)
        {
            string result = str;
            if (result.Length == 0)
            {
                return "\"\"";
            }
            if (!result.StartsWith("\""))
            {
                result = "\"" + result;
            }
            if (!result.EndsWith("\""))
            {
                result += "\"";
            }
            return result;
        }
    }
}
