/*
 * Checks the alarm matrix of AlarmFunctionalPanel: one row per alarm condition and one column per
 * alarm group, plus a header row and a header column. A checkbox sits in each crossing and is
 * bound to the RegisterBit attribute of that condition in that group. The tests drive the kernel's
 * attributes and read the cells, covering the matrix shape, live updates, writes from the
 * checkboxes, and LinkAlarmInterface unlinking and relinking. Each test gets a fresh panel loaded
 * from ATV71.xml.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;

using ParametersManager.Valorizations.Attributes;

using Xunit;

namespace AlarmGroupPanel.Tests
{
    public class AlarmFunctionalPanelTests
    {
        private readonly Kernel kernel = new Kernel("ATV71.xml");
        private readonly AlarmFunctionalPanel panel;

        public AlarmFunctionalPanelTests()
        {
            this.panel = Load(this.kernel);
        }

        private static AlarmFunctionalPanel Load(IKernel kernel)
        {
            AlarmFunctionalPanel panel = new AlarmFunctionalPanel();
            panel.SetKernel(kernel);
            return panel;
        }

        private static TableLayoutPanel Table(AlarmFunctionalPanel panel)
        {
            // The tests expect the matrix to be the first child of the panel's first control.
            return (TableLayoutPanel)panel.Controls[0].Controls[0];
        }

        /// <summary>
        /// Row 0 holds the group headers and column 0 the condition labels, so (1,1) is the first
        /// condition (PTCL) in group 1, and (3,2) is the second condition (FTA) in group 3.
        /// </summary>
        private Control Cell(int column, int row)
        {
            return Table(this.panel).GetControlFromPosition(column, row);
        }

        /// <summary>
        /// Paths are relative to the AlarmGroup configuration of the drive model, e.g.
        /// "CFG#AlarmGroup2|PRM#PTCL|ATB#RegisterBit".
        /// </summary>
        private IAttribute Attribute(string path)
        {
            return Host.Attribute(this.kernel, Host.DriveModel, "MDL#DeviceParameters|CFG#AlarmGroup|" + path);
        }

        [Fact]
        public void MatrixHasARowPerConditionAndAColumnPerGroup()
        {
            // ATV71.xml has 5 conditions and 3 groups, which gives 6 rows, 4 columns and 15
            // checkboxes, with a checkbox at (3,5). TwoGroups.xml has 2 of each, which gives 3
            // rows, 3 columns and 4 checkboxes.
            foreach (var expected in new[] { new { File = "ATV71.xml", Conditions = 5, Groups = 3 }, new { File = "TwoGroups.xml", Conditions = 2, Groups = 2 } })
            {
                TableLayoutPanel table = Table(Load(new Kernel(expected.File)));
                Assert.Equal(expected.Conditions + 1, table.RowCount);
                Assert.Equal(expected.Groups + 1, table.ColumnCount);
                Assert.Equal(expected.Conditions * expected.Groups, table.Controls.OfType<CheckBox>().Count());
                Assert.IsType<CheckBox>(table.GetControlFromPosition(expected.Groups, expected.Conditions));
            }
        }

        [Fact]
        public void ShowsTheLinkedValuesLive()
        {
            Assert.Equal(new[] { "PTC alarm", "Speed threshold reached", "Alarm group 1", "Alarm group 2" },
                new[] { this.Cell(0, 1).Text, this.Cell(0, 2).Text, this.Cell(1, 0).Text, this.Cell(2, 0).Text });
            Assert.Equal(new[] { Color.Black, Color.Red, Color.Red, Color.Black },
                new[] { this.Cell(0, 1).ForeColor, this.Cell(0, 2).ForeColor, this.Cell(1, 0).ForeColor, this.Cell(2, 0).ForeColor });
            Assert.True(((CheckBox)this.Cell(1, 1)).Checked);
            Assert.False(((CheckBox)this.Cell(2, 1)).Checked);

            // After the FTA trigger's RegisterBit is cleared, its label at (0,2) is expected to
            // turn from red to black.
            this.Attribute("CFG#AlarmConditionTrigger|PRM#FTA|ATB#LongLabel").ChangeFrom(this, "Frequency threshold reached");
            this.Attribute("CFG#AlarmConditionTrigger|PRM#FTA|ATB#RegisterBit").ChangeFrom(this, false);
            this.Attribute("CFG#AlarmGroup2|PRM#PTCL|ATB#RegisterBit").ChangeFrom(this, true);
            Assert.Equal("Frequency threshold reached", this.Cell(0, 2).Text);
            Assert.Equal(Color.Black, this.Cell(0, 2).ForeColor);
            Assert.True(((CheckBox)this.Cell(2, 1)).Checked);
        }

        [Fact]
        public void TickingACheckboxWritesItsAttribute()
        {
            IAttribute bit = this.Attribute("CFG#AlarmGroup3|PRM#FTA|ATB#RegisterBit");
            CheckBox box = (CheckBox)this.Cell(3, 2);
            // Setting CheckState raises the box's own change handling, so the bound attribute must
            // follow without any other call.
            box.CheckState = CheckState.Checked;
            Assert.Equal(true, bit.Value);
            box.CheckState = CheckState.Unchecked;
            Assert.Equal(false, bit.Value);
        }

        [Fact]
        public void LinkAlarmInterfaceUnlinksRelinksAndReportsAMissingAttribute()
        {
            // While unlinked, the changes below must not reach the cells, which keep their earlier
            // text and tick.
            Assert.True(this.panel.LinkAlarmInterface(false));
            this.Attribute("CFG#AlarmConditionTrigger|PRM#FTA|ATB#LongLabel").ChangeFrom(this, "Frequency threshold reached");
            this.Attribute("CFG#AlarmGroup1|PRM#PTCL|ATB#RegisterBit").ChangeFrom(this, false);
            Assert.Equal("Speed threshold reached", this.Cell(0, 2).Text);
            Assert.True(((CheckBox)this.Cell(1, 1)).Checked);

            // Relinking shows the values that changed while the panel was unlinked.
            Assert.True(this.panel.LinkAlarmInterface(true));
            Assert.Equal("Frequency threshold reached", this.Cell(0, 2).Text);
            Assert.False(((CheckBox)this.Cell(1, 1)).Checked);

            // TwoGroups.xml lacks an attribute the panel links, so the call reports false instead
            // of throwing.
            Assert.False(Load(new Kernel("TwoGroups.xml")).LinkAlarmInterface(true));
        }
    }
}
