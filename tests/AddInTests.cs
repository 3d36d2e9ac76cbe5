/*
 * Checks that activating the add-in puts one Solrelia panel with a single Upload TDP button on
 * both the Part and Assembly ribbons, that a ribbon reset brings the button back without a second
 * panel, and that the button opens the Upload TDP dialog.
 */
using Xunit;

namespace Solrelia.InventorAddIn.Tests
{
    public class AddInTests : AddInHost
    {
        private void AssertOneSolreliaPanelWithUploadTdp()
        {
            foreach (string ribbon in new[] { "Part", "Assembly" })
            {
                Inventor.RibbonPanel panel = Assert.Single(Panels(ribbon), p => p.InternalName == "solreliaPanel");
                Assert.Equal("Solrelia", panel.DisplayName);
                Assert.Equal("Upload TDP", Assert.Single(panel.CommandControls).ControlDefinition.DisplayName);
            }
        }

        [Fact]
        public void ActivatePutsTheSolreliaPanelWithUploadTdpOnBothRibbons()
        {
            Activate(Bracket());
            AssertOneSolreliaPanelWithUploadTdp();
        }

        [Fact]
        public void RibbonResetPutsTheButtonBackWithoutASecondPanel()
        {
            Activate(Bracket());
            m_inventorApp.UserInterfaceManager.ResetRibbonInterface();
            AssertOneSolreliaPanelWithUploadTdp();
        }

        [Fact]
        public void ExecutingTheButtonOpensTheUploadTdpDialog()
        {
            Activate(Gearbox());
            // An empty list means opening and closing the dialog untouched showed no message box.
            Assert.Empty(ClickUploadTdp(dialog => { }));
        }
    }
}
