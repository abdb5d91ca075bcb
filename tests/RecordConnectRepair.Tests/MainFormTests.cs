using System.Windows.Forms;
using Xunit;

namespace RecordConnectRepair.Tests
{
    public class MainFormTests
    {
        static Button button(Form form, string name)
        {
            return (Button)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StartsInRepairModeSwitchesModeAndCancelCloses()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Assert.Equal("RecordConnect Repair", form.Text);
                Assert.True(button(form, "repairButton").Visible);
                Assert.Equal("Advanced Mode", button(form, "advancedModeButton").Text);
                Assert.False(button(form, "advancedRepairButton").Visible);
                Assert.False(button(form, "copyInstallButton").Visible);

                button(form, "advancedModeButton").PerformClick();
                Assert.Equal("Repair Mode", button(form, "advancedModeButton").Text);
                Assert.True(button(form, "advancedRepairButton").Visible);
                Assert.True(button(form, "copyInstallButton").Visible);
                Assert.False(button(form, "repairButton").Visible);

                button(form, "advancedModeButton").PerformClick();
                Assert.Equal("Advanced Mode", button(form, "advancedModeButton").Text);
                Assert.True(button(form, "repairButton").Visible);
                Assert.False(button(form, "advancedRepairButton").Visible);

                button(form, "cancelButton").PerformClick();
                Assert.True(form.IsDisposed);
            }
        }
    }
}
