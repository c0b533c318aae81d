/*
 * Checks that the ATV71 alarm-group panel locks its grid while either device state is true, and
 * that it stops reacting once unloaded. xUnit builds a new instance for each test, so every test
 * gets its own kernel read from ATV71.xml and a panel that already has that kernel. State finds a
 * state's value attribute in the extra-data model, and the test changes it through that attribute.
 * Locked reads the grid's read-only flag and also fails the test if the grid's edit mode does not
 * agree with it.
 */
using System.Windows.Forms;

using ArchitectureLayer.Architecture;

using ParametersManager.Valorizations.Attributes;

using Xunit;

namespace AlarmGroupPanel.Tests
{
    public class ATV71AlarmGroupPanelTests
    {
        private readonly Kernel kernel = new Kernel("ATV71.xml");
        private readonly ATV71AlarmGroupPanel panel = new ATV71AlarmGroupPanel();

        public ATV71AlarmGroupPanelTests()
        {
            this.panel.SetKernel(this.kernel);
        }

        /// <summary>
        /// For "MotorRunning" this resolves
        /// "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value" in the extra-data model of
        /// the kernel's domain.
        /// </summary>
        private IAttribute State(string name)
        {
            return Host.Attribute(this.kernel, Host.ExtraDataModel, "MDL#Environment|CFG#DeviceStates|PRM#" + name + "|ATB#value");
        }

        private bool Locked
        {
            get
            {
                // Read-only and programmatic edit mode are both checked, so a lock that sets only
                // one of them fails the test.
                bool readOnly = this.panel.Grid.TableModel.Table.TableDescriptor.Appearance.AnyCell.ReadOnly;
                Assert.Equal(readOnly, this.panel.Grid.EditMode == DataGridViewEditMode.EditProgrammatically);
                return readOnly;
            }
        }

        [Fact]
        public void GridIsLockedWhileTheMotorRunsOrLocalIsForced()
        {
            using (Host.Show(this.panel))
            {
                Assert.False(this.Locked);
                this.State("MotorRunning").ChangeFrom(this, true);
                Assert.True(this.Locked);
                // Forced local is turned on before the motor stops, so the grid is never released
                // between the two states; it stays locked until both are false.
                this.State("ForcedLocal").ChangeFrom(this, true);
                this.State("MotorRunning").ChangeFrom(this, false);
                Assert.True(this.Locked);
                this.State("ForcedLocal").ChangeFrom(this, false);
                Assert.False(this.Locked);
            }
        }

        [Fact]
        public void UnloadStopsFollowingTheStates()
        {
            using (Host.Show(this.panel))
            {
                // After Unload, a change to a state no longer reaches the grid, so it stays
                // unlocked.
                this.panel.Unload();
                this.State("MotorRunning").ChangeFrom(this, true);
                Assert.False(this.Locked);
            }
        }
    }
}
