using Inventor;
using System;
using System.Windows.Forms;

namespace Solrelia.InventorAddIn
{
    /// <summary>
    /// Base for the add-in's ribbon buttons. The constructor registers the definition through
    /// Global.Globals.InventorApplication, so that must be set before any subclass is created.
    /// </summary>
    internal abstract class Button
    {
        private string m_iconFolder;
        private ButtonDefinition m_buttonDef;
        private ButtonDefinitionSink_OnExecuteEventHandler ButtonDefinition_OnExecuteEventDelegate;

        protected abstract void ButtonDefinition_OnExecute(NameValueMap context);

        public ButtonDefinition ButtonDefinition => m_buttonDef;

        protected Button(string displayName, string internalName, CommandTypesEnum cmdType, string clientId,
                         string description, string tooltip, string iconName16x16, string iconName32x32)
        {
            // icons are read from the Resources folder beside the add-in
            m_iconFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Button).Assembly.Location), "Resources");
            m_buttonDef = Global.Globals.InventorApplication.CommandManager.ControlDefinitions.AddButtonDefinition(displayName, internalName, cmdType, clientId, description, tooltip,
                                                                                                                   LoadIcon(iconName16x16), LoadIcon(iconName32x32));
            // Kept in a field so the delegate subscribed to OnExecute stays referenced for as long
            // as the button exists.
            ButtonDefinition_OnExecuteEventDelegate = new ButtonDefinitionSink_OnExecuteEventHandler(ButtonDefinition_OnExecute);
            m_buttonDef.OnExecute += ButtonDefinition_OnExecuteEventDelegate;
        }

        // Icon from the icon folder, or none where no name is given
        private stdole.IPictureDisp LoadIcon(string iconName)
        {
            // A null name throws here, so subclasses pass an empty string for no icon. A named
            // file that is missing makes Image.FromFile throw out of the constructor.
            if (iconName.Length == 0)
            {
                return null;
            }
            return ConvertImage.ConvertToIPictureDisp(System.Drawing.Image.FromFile(System.IO.Path.Combine(m_iconFolder, iconName)));
        }

        /// <summary>
        /// This code creates a proper stdole.IPictureDisp type object that can be passed in where Inventor is expecting
        /// a stdole.StdPicture for IPictureDisp properties like ButtonDefinition.Icon and Command.Icon.
        /// </summary>
        private class ConvertImage : AxHost
        {
            /// <summary>
            /// AxHost is subclassed only to reach its protected static picture converters. This
            /// constructor is never called, and the base only needs a class id.
            /// </summary>
            private ConvertImage()
                : base("59EE46BA-677D-4d20-BF10-8D8067CB8B32")
            {

            }

            /// <summary>
            /// This method takes a System.Drawing.Image as input and returns a stdole.IPictureDisp result.        
            /// </summary>
            public static stdole.IPictureDisp ConvertToIPictureDisp(System.Drawing.Image image)
            {
                // A failed conversion gives null, which leaves the button without that icon.
                try
                {
                    return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// This method takes a stdole.IPictureDisp as input and returns a System.Drawing.Image result.        
            /// </summary>
            public static System.Drawing.Image ConvertToImage(stdole.IPictureDisp iPict)
            {
                try
                {
                    return GetPictureFromIPicture(iPict);
                }
                catch (Exception)
                {
                    return null;
                }
            }

        }
    }
}
