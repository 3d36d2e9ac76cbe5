/*
 * Carries the user's upload choices; UploadTDPFile reads server, email, password, projectName,
 * projectId, configName and outputFormats.
 */
namespace Solrelia.InventorAddIn.UserOptionStructs
{
    public struct UserTVPOptionStruct
    {
        public string server;
        public string email;
        public string password;
        public string projectId;
        public string projectName;
        public string configId;
        public string configName;

        public string logDirectory;
        public bool usingLogDirectory;

        public List<string> outputFormats;
    }
}
