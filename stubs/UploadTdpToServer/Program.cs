// Stand-in for Team Study's UploadTdpToServer.exe and its server, which cannot be had here.
// The server is a folder on this machine, and the server URL is its path. Its plain-text files, # starting a comment line:
//   users.txt     email|password
//   projects.txt  id|name|description|member emails, comma separated (a project named after its member's email is that user's own)
//   configs.txt   id|name|description
//   formats.txt   an output format name a line
//   uploads/<Common | email | project id>/  the TDP files that arrive, each with <file>.txt naming its config and output formats
// A TDP file is a zip archive of the folder, whose entry tdp_root.txt names the root file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UploadTdpToServer
{
    internal static class Program
    {
        private const string m_rootEntry = "tdp_root.txt";

        private static int Main(string[] args)
        {
            try
            {
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "getprojects":
                    case "getconfigs":
                    case "getformats":
                        return GetList(args);
                    case "createtdp":
                        return CreateTdp(args);
                    case "uploadtdp":
                        return UploadTdp(args);
                }
                Console.Error.WriteLine("Usage: UploadTdpToServer getprojects|getconfigs|getformats|createtdp|uploadtdp ...");
                return 2;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        // Rows of one of the server's files, fields split on '|'
        private static List<string[]> Rows(string server, string file)
        {
            return File.ReadAllLines(Path.Combine(server, file)).Where(line => line.Trim().Length > 0 && !line.StartsWith("#")).Select(line => line.Split('|')).ToList();
        }

        private static bool IsMember(string[] project, string email)
        {
            return project[3].Split(',').Contains(email);
        }

        private static bool LoginKnown(string server, string email, string password)
        {
            if (server.Length > 0 && Directory.Exists(server) && Rows(server, "users.txt").Any(user => user[0] == email && user[1] == password))
            {
                return true;
            }
            Console.Error.WriteLine("Server and/or login details not recognised.");
            return false;
        }

        // getprojects|getconfigs|getformats <server> <email> <password> /SaveAsFile <file>
        private static int GetList(string[] args)
        {
            string server = args[1];
            string email = args[2];
            if (!LoginKnown(server, email, args[3]))
            {
                return 1;
            }

            List<string> lines = new List<string>();
            if (args[0] == "getformats")
            {
                lines.AddRange(Rows(server, "formats.txt").Select(format => $"<Name>{format[0]}</Name>"));
            }
            else
            {
                IEnumerable<string[]> rows = args[0] == "getprojects" ? Rows(server, "projects.txt").Where(project => IsMember(project, email)) : Rows(server, "configs.txt");
                foreach (string[] row in rows)
                {
                    lines.Add($"<Name>{row[1]}</Name>");
                    lines.Add($"<Description>{row[2]}</Description>");
                    lines.Add($"<Id>{row[0]}</Id>");
                }
            }
            File.WriteAllLines(args[Array.IndexOf(args, "/SaveAsFile") + 1], lines);
            return 0;
        }

        // createtdp <tdp file> <root folder> rootfile <root file> [deleterootfolder]
        private static int CreateTdp(string[] args)
        {
            string tdpFile = args[1];
            string rootFolder = Path.GetFullPath(args[2]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string rootFile = Path.GetFullPath(args[Array.IndexOf(args, "rootfile") + 1]);
            if (!rootFile.StartsWith(rootFolder) || !File.Exists(rootFile))
            {
                Console.Error.WriteLine($"Root file {rootFile} not found in {rootFolder}");
                return 1;
            }

            File.Delete(tdpFile);
            ZipFile.CreateFromDirectory(rootFolder, tdpFile);
            using (ZipArchive tdp = ZipFile.Open(tdpFile, ZipArchiveMode.Update))
            using (StreamWriter writer = new StreamWriter(tdp.CreateEntry(m_rootEntry).Open()))
            {
                writer.Write(rootFile.Substring(rootFolder.Length).Replace(Path.DirectorySeparatorChar, '/'));
            }

            if (args.Contains("deleterootfolder"))
            {
                Directory.Delete(rootFolder, recursive: true);
            }
            return 0;
        }

        // uploadtdp <tdp file> <server> [<email>] [<password>] (Common | Self | Project <id>) [deletetdp] [/Config <name>] [/Output <format>]...
        private static int UploadTdp(string[] args)
        {
            string tdpFile = args[1];
            string server = args[2];
            int place = Array.FindIndex(args, 3, arg => arg == "Common" || arg == "Self" || arg == "Project");
            if (place < 0)
            {
                Console.Error.WriteLine("No place on the server given: Common, Self or Project <id>.");
                return 1;
            }
            string email = place > 3 ? args[3] : "";
            if (!LoginKnown(server, email, place > 4 ? args[4] : ""))
            {
                return 1;
            }

            string folder = args[place] == "Common" ? "Common" : email;
            if (args[place] == "Project")
            {
                folder = args[place + 1];
                if (!Rows(server, "projects.txt").Any(project => project[0] == folder && IsMember(project, email)))
                {
                    Console.Error.WriteLine($"No project {folder} for {email}.");
                    return 1;
                }
            }

            // store the TDP with its settings
            string target = Path.Combine(server, "uploads", folder);
            Directory.CreateDirectory(target);
            string stored = Path.Combine(target, Path.GetFileName(tdpFile));
            File.Copy(tdpFile, stored, overwrite: true);
            List<string> settings = new List<string>();
            for (int i = place; i < args.Length - 1; i++)
            {
                if (args[i] == "/Config" || args[i] == "/Output")
                {
                    settings.Add($"{args[i].Substring(1)}: {args[i + 1]}");
                }
            }
            File.WriteAllLines(stored + ".txt", settings);

            if (args.Contains("deletetdp"))
            {
                File.Delete(tdpFile);
            }
            Console.WriteLine("TDP stored at " + stored);
            return 0;
        }
    }
}
