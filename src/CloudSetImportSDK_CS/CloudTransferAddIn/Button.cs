using Inventor;
using System;
using System.Windows.Forms;

namespace Solrelia.InventorAddIn
{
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
            stdole.IPictureDisp standardIcon = null;
            stdole.IPictureDisp largeIcon = null;
            if (iconName16x16.Length > 0)
            {
                standardIcon = ConvertImage.ConvertToIPictureDisp(System.Drawing.Image.FromFile(System.IO.Path.Combine(m_iconFolder, iconName16x16)));
            }
            if (iconName32x32.Length > 0)
            {
                largeIcon = ConvertImage.ConvertToIPictureDisp(System.Drawing.Image.FromFile(System.IO.Path.Combine(m_iconFolder, iconName32x32)));
            }

            m_buttonDef = Global.Globals.InventorApplication.CommandManager.ControlDefinitions.AddButtonDefinition(displayName, internalName, cmdType, clientId,
                                                                                                                   description, tooltip, standardIcon, largeIcon);
            ButtonDefinition_OnExecuteEventDelegate = new ButtonDefinitionSink_OnExecuteEventHandler(ButtonDefinition_OnExecute);
            m_buttonDef.OnExecute += ButtonDefinition_OnExecuteEventDelegate;
        }

        /// <summary>
        /// This code creates a proper stdole.IPictureDisp type object that can be passed in where Inventor is expecting
        /// a stdole.StdPicture for IPictureDisp properties like ButtonDefinition.Icon and Command.Icon.
        /// </summary>
        private class ConvertImage : AxHost
        {
            private ConvertImage()
                : base("59EE46BA-677D-4d20-BF10-8D8067CB8B32")
            {

            }

            /// <summary>
            /// This method takes a System.Drawing.Image as input and returns a stdole.IPictureDisp result.        
            /// </summary>
            public static stdole.IPictureDisp ConvertToIPictureDisp(System.Drawing.Image image)
            {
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
