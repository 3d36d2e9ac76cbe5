// Does Inventor's part for the add-in, in the Inventor stand-in: opens the document named on the command line
// (a .ipt as a part; a .iam as an assembly whose referenced documents are the further arguments),
// loads the add-in, clicks each button it put on the Solrelia panel of that document's ribbon, then unloads it.
using System;
using System.IO;
using System.Linq;
using Inventor;

namespace InventorHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: InventorHost <part.ipt | assembly.iam [referenced files...]>");
                return 2;
            }

            Inventor.Application inventorApp = new Inventor.Application();
            string fileName = Path.GetFullPath(args[0]);
            if (fileName.EndsWith(".iam", StringComparison.OrdinalIgnoreCase))
            {
                AssemblyDocument assemblyDoc = new AssemblyDocument(fileName);
                assemblyDoc.AllReferencedDocuments.AddRange(args.Skip(1).Select(arg => new PartDocument(Path.GetFullPath(arg))));
                inventorApp.ActiveDocument = assemblyDoc;
            }
            else
            {
                inventorApp.ActiveDocument = new PartDocument(fileName);
            }

            Solrelia.InventorAddIn.StandardAddInServer addIn = new Solrelia.InventorAddIn.StandardAddInServer();
            addIn.Activate(new ApplicationAddInSite(inventorApp), true);

            string ribbon = inventorApp.ActiveDocumentType == DocumentTypeEnum.kAssemblyDocumentObject ? "Assembly" : "Part";
            RibbonPanel panel = inventorApp.UserInterfaceManager.Ribbons[ribbon].RibbonTabs["id_TabTools"].RibbonPanels["solreliaPanel"];
            foreach (CommandControl control in panel.CommandControls)
            {
                Console.WriteLine($"Clicking {panel.DisplayName} > {control.ControlDefinition.DisplayName} on the {ribbon} ribbon.");
                control.ControlDefinition.Execute();
            }

            try
            {
                addIn.Deactivate();
            }
            catch (ArgumentException)
            {
                Console.WriteLine("Deactivate: Marshal.ReleaseComObject refuses the stand-in's Application, which is not a COM object.");
            }
            return 0;
        }
    }
}
