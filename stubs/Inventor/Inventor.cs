// Stand-in for Autodesk Inventor's API (a CAD system that cannot be had here): only the members that
// the add-in and the example call, holding plain state so that what is added can be read back.
using System;
using System.Collections.Generic;

namespace Inventor
{
    public enum CommandTypesEnum
    {
        kNonShapeEditCmdType = 2
    }

    public enum DocumentTypeEnum
    {
        kUnknownDocumentObject = 12289,
        kPartDocumentObject = 12290,
        kAssemblyDocumentObject = 12291
    }

    public delegate void ButtonDefinitionSink_OnExecuteEventHandler(NameValueMap context);
    public delegate void UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(NameValueMap context);

    public interface ApplicationAddInServer
    {
        void Activate(ApplicationAddInSite addInSiteObject, bool firstTime);
        void Deactivate();
        void ExecuteCommand(int commandID);
        object Automation { get; }
    }

    public class ApplicationAddInSite
    {
        public ApplicationAddInSite(Application application)
        {
            Application = application;
        }

        public Application Application { get; }
    }

    /// <summary>
    /// A plain .NET class here, whereas Inventor's Application is a COM object, so
    /// Marshal.ReleaseComObject throws ArgumentException on this one.
    /// </summary>
    public class Application
    {
        public UserInterfaceManager UserInterfaceManager { get; } = new UserInterfaceManager();
        public CommandManager CommandManager { get; } = new CommandManager();
        public Document ActiveDocument { get; set; }

        public DocumentTypeEnum ActiveDocumentType
        {
            get
            {
                if (ActiveDocument is AssemblyDocument)
                {
                    return DocumentTypeEnum.kAssemblyDocumentObject;
                }
                return ActiveDocument is PartDocument ? DocumentTypeEnum.kPartDocumentObject : DocumentTypeEnum.kUnknownDocumentObject;
            }
        }
    }

    public class Document
    {
        public Document(string fullFileName)
        {
            FullFileName = fullFileName;
        }

        public string FullFileName { get; }
        public string DisplayName => System.IO.Path.GetFileName(FullFileName);
    }

    public class PartDocument : Document
    {
        public PartDocument(string fullFileName) : base(fullFileName) { }
    }

    public class AssemblyDocument : Document
    {
        public AssemblyDocument(string fullFileName) : base(fullFileName) { }

        public List<Document> AllReferencedDocuments { get; } = new List<Document>();
    }

    /// <summary>
    /// Empty here, so handlers receive a context with no names or values, unlike Inventor's map,
    /// which has Add, Count and Item.
    /// </summary>
    public class NameValueMap
    {
    }

    public class UserInterfaceManager
    {
        public UserInterfaceEvents UserInterfaceEvents { get; } = new UserInterfaceEvents();

        // Inventor's ribbons for the document types that the add-in uses, each with the Tools tab
        public Dictionary<string, Ribbon> Ribbons { get; } = new Dictionary<string, Ribbon>
        {
            ["Part"] = new Ribbon(),
            ["Assembly"] = new Ribbon()
        };

        // What Inventor does when the user resets the ribbon: remove the add-ins' controls, then tell the add-ins
        public void ResetRibbonInterface()
        {
            foreach (Ribbon ribbon in Ribbons.Values)
            {
                foreach (RibbonTab tab in ribbon.RibbonTabs.Values)
                {
                    foreach (RibbonPanel panel in tab.RibbonPanels)
                    {
                        panel.CommandControls.Clear();
                    }
                }
            }
            UserInterfaceEvents.RaiseResetRibbonInterface();
        }
    }

    public class UserInterfaceEvents
    {
        public event UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler OnResetRibbonInterface;

        internal void RaiseResetRibbonInterface()
        {
            OnResetRibbonInterface?.Invoke(new NameValueMap());
        }
    }

    public class Ribbon
    {
        /// <summary>
        /// Holds only the Tools tab, where Inventor's ribbons hold many tabs, so any other tab name
        /// throws KeyNotFoundException here.
        /// </summary>
        public Dictionary<string, RibbonTab> RibbonTabs { get; } = new Dictionary<string, RibbonTab> { ["id_TabTools"] = new RibbonTab() };
    }

    public class RibbonTab
    {
        public RibbonPanels RibbonPanels { get; } = new RibbonPanels();
    }

    public class RibbonPanels : List<RibbonPanel>
    {
        // Like Inventor, throws for a panel that is not there
        public RibbonPanel this[string internalName] => Find(panel => panel.InternalName == internalName) ?? throw new ArgumentException("No ribbon panel " + internalName);

        /// <summary>
        /// Ignores clientId, targetPanel and insertBeforeTargetPanel and always appends, where
        /// Inventor places the panel next to the target panel.
        /// </summary>
        public RibbonPanel Add(string displayName, string internalName, string clientId, string targetPanel = "", bool insertBeforeTargetPanel = false)
        {
            RibbonPanel panel = new RibbonPanel { DisplayName = displayName, InternalName = internalName };
            Add(panel);
            return panel;
        }
    }

    public class RibbonPanel
    {
        public string DisplayName { get; set; }
        public string InternalName { get; set; }
        public CommandControls CommandControls { get; } = new CommandControls();
    }

    public class CommandControls : List<CommandControl>
    {
        /// <summary>
        /// Ignores the icon, text and target arguments and always appends the button, where
        /// Inventor uses them for the control's look and position.
        /// </summary>
        public CommandControl AddButton(ButtonDefinition buttonDefinition, bool useLargeIcon = false, bool showText = true, string targetControl = "", bool insertBeforeTargetControl = false)
        {
            CommandControl control = new CommandControl { ControlDefinition = buttonDefinition };
            Add(control);
            return control;
        }
    }

    public class CommandControl
    {
        public ButtonDefinition ControlDefinition { get; set; }
    }

    public class CommandManager
    {
        public ControlDefinitions ControlDefinitions { get; } = new ControlDefinitions();
    }

    public class ControlDefinitions : List<ButtonDefinition>
    {
        public ButtonDefinition AddButtonDefinition(string displayName, string internalName, CommandTypesEnum classification, object clientId = null,
                                                    string descriptionText = "", string toolTipText = "", object standardIcon = null, object largeIcon = null)
        {
            ButtonDefinition definition = new ButtonDefinition { DisplayName = displayName, InternalName = internalName };
            Add(definition);
            return definition;
        }
    }

    public class ButtonDefinition
    {
        public string DisplayName { get; set; }
        public string InternalName { get; set; }

        public event ButtonDefinitionSink_OnExecuteEventHandler OnExecute;

        // Runs the command as a click on its control does
        public void Execute()
        {
            OnExecute?.Invoke(new NameValueMap());
        }
    }
}
