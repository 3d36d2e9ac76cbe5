using Inventor;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Solrelia.InventorAddIn
{
    /// <summary>
    /// Keep in step with the two client id constants below, which hold the same GUID.
    /// </summary>
    [GuidAttribute("f2f1d161-e088-43b7-bea2-ece5320491dc")]
    public class StandardAddInServer : ApplicationAddInServer
    {
        private static Inventor.Application m_inventorApp;
        private const string m_simpleAddInClientId = "f2f1d161-e088-43b7-bea2-ece5320491dc";
        /// <summary>
        /// Braced form of the class GUID, passed as the client id to the button definition and to
        /// both ribbon panels.
        /// </summary>
        private const string m_addInClientId = "{f2f1d161-e088-43b7-bea2-ece5320491dc}";

        private UserInterfaceEvents m_uiEvents = default!;
        private Button m_tvpBtn = default!;
        private List<Button> m_tsButtons = default!;
        private UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler uiEvents_OnResetRibbonInterfaceEventDelegate;

        public StandardAddInServer()
        {
        }

        #region ApplicationAddInServer Members

        /// <summary>
        /// Globals are filled before any button is created, because Button's constructor reads
        /// Global.Globals.InventorApplication. The commands also read the exe path and temp folder
        /// from Globals.
        /// </summary>
        public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // keep the Inventor application object
            m_inventorApp = addInSiteObject.Application;
            Global.Globals.InventorApplication = m_inventorApp;

            // Team Study installation, temp folder and diagnostics from the environment
            Global.Globals.ts_inst = Environment.GetEnvironmentVariable("TS_inst");
            Global.Globals.TempDirectory = System.IO.Path.GetTempPath();    // ends with a separator
            // Without TS_inst the exe path is not assigned here. The File.Exists checks in the
            // commands then report the exe as missing.
            if (Global.Globals.ts_inst != null)
            {
                Global.Globals.UploadTdpExe = System.IO.Path.Combine(Global.Globals.ts_inst, "bin", "UploadTdpToServer.exe");
            }
            // Only the presence of TS_TDP_Diagnostics counts, not its value.
            Global.Globals.DiagnosticsOn = Environment.GetEnvironmentVariable("TS_TDP_Diagnostics") != null;

            // create the main log file, if diagnostics are turned on
            Global.LogHandler.MainLogFile = Global.Globals.TempDirectory + "inventor_tdp_addin.log";
            if (Global.Globals.DiagnosticsOn)
            {
                // File.Create truncates an existing file, so each activation with diagnostics on
                // starts a fresh main log.
                using (System.IO.File.Create(Global.LogHandler.MainLogFile)) { }
            }
            Global.LogHandler.LogInfo($"Solrelia add-in activated, UploadTdpToServer.exe set to \"{Global.Globals.UploadTdpExe}\"");

            // create the buttons
            m_tvpBtn = new SolreliaButtons.UploadTDPButton("Upload TDP", "solreliaUploadTDP", CommandTypesEnum.kNonShapeEditCmdType, m_addInClientId,
                                                           "Upload the active document with its referenced files as a TDP file to Team Study.",
                                                           "Upload TDP to Team Study", "UploadTDP16.png", "UploadTDP32.png");
            // Every button in this list goes onto both ribbon panels, and null entries are skipped
            // there.
            m_tsButtons = new List<Button> { m_tvpBtn };

            // recreate the buttons when the ribbon is reset
            m_uiEvents = m_inventorApp.UserInterfaceManager.UserInterfaceEvents;
            uiEvents_OnResetRibbonInterfaceEventDelegate = new UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(uiEvents_OnResetRibbonInterface);
            m_uiEvents.OnResetRibbonInterface += uiEvents_OnResetRibbonInterfaceEventDelegate;

            // Panels and buttons are added only on a first-time load. A ribbon reset re-adds them
            // through the handler subscribed above.
            if (firstTime)
            {
                AddUserInterfaceButtons();
            }
        }

        /// <summary>
        /// Detaches from the ribbon events before the application object is released. A failure to
        /// detach is ignored so that shutdown carries on. The forced collection then runs
        /// finalizers of COM wrappers still pending.
        /// </summary>
        public void Deactivate()
        {
            try
            {
                // release reference to user interface events and remove handler
                m_uiEvents.OnResetRibbonInterface -= uiEvents_OnResetRibbonInterfaceEventDelegate;
            }
            catch (Exception) { }
            uiEvents_OnResetRibbonInterfaceEventDelegate = null;
            m_uiEvents = null;

            // empty commands
            m_tsButtons.Clear();

            // release objects
            Marshal.ReleaseComObject(m_inventorApp);
            m_inventorApp = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void uiEvents_OnResetRibbonInterface(Inventor.NameValueMap context)
        {
            // Recreate the user interface elements added to the various Inventor user interface objects
            AddUserInterfaceButtons();
        }

        /// <summary>
        /// Create buttons at runtime and add to Inventor's UI
        /// </summary>
        private void AddUserInterfaceButtons()
        {
            // Buttons go on the Tools tab of the Part and Assembly ribbons only, the same two
            // document types that GetReferenceFiles accepts.
            Ribbon partRibbon = m_inventorApp.UserInterfaceManager.Ribbons["Part"];
            Ribbon assemRibbon = m_inventorApp.UserInterfaceManager.Ribbons["Assembly"];
            RibbonTab partTab = partRibbon.RibbonTabs["id_TabTools"];
            RibbonTab assemTab = assemRibbon.RibbonTabs["id_TabTools"];
            RibbonPanel partPanel = null;
            RibbonPanel assemPanel = null;
            string panelName = "Solrelia";
            string internalName = "solreliaPanel";

            // A lookup that throws leaves the panel null, and it is created below. This way a
            // ribbon reset reuses an existing panel instead of adding a second one.
            try
            {
                partPanel = partTab.RibbonPanels[internalName];
            }
            catch (Exception){ }

            try
            {
                assemPanel = assemTab.RibbonPanels[internalName];
            }
            catch (Exception){ }

            if (partPanel == null)
            {
                partPanel = partTab.RibbonPanels.Add(panelName, internalName, m_addInClientId, "", false);
            }
            if (assemPanel == null)
            {
                assemPanel = assemTab.RibbonPanels.Add(panelName, internalName, m_addInClientId, "", false);
            }

            for (int i = 0; i < m_tsButtons.Count; i++)
            {
                if (m_tsButtons[i] != null)
                {
                    partPanel.CommandControls.AddButton(m_tsButtons[i].ButtonDefinition, true, true, "", false);
                    assemPanel.CommandControls.AddButton(m_tsButtons[i].ButtonDefinition, true, true, "", false);
                }
            }
        }

        public void ExecuteCommand(int commandID)
        {
            // Note:this method is now obsolete, you should use the 
            // ControlDefinition functionality for implementing commands.
        }

        /// <summary>
        /// This function is basically designed for macro recording
        /// Optional unless you need macro recording then add 
        /// [ComVisible(true)]
        /// right above the class declaration
        /// </summary>
        public object Automation
        {
            get
            {
                // This property is provided to allow the AddIn to expose an API 
                // of its own to other programs. Typically, this  would be done by
                // implementing the AddIn's API interface in a class and returning 
                // that class object through this property.

                return null;
            }
        }

        #endregion
    }
}
