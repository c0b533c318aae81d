// Stand-in for the drive-configuration host's GUIDeviceLibrary: the maker's alarm-group panel, here a
// plain panel that shows an empty grid which can be locked against editing.
using System.Windows.Forms;

using GUILibraryInterfaces.Common.PropertyModel;

namespace GUIDeviceLibrary.AlarmGroup
{
    public class AlarmGroupPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        protected PSGrid psGrid1;

        public AlarmGroupPanel()
        {
            this.psGrid1 = new PSGrid();
            this.psGrid1.Dock = DockStyle.Fill;
            this.Controls.Add(this.psGrid1);
        }

        public PSGrid Grid
        {
            get { return this.psGrid1; }
        }
    }

    public class PSGrid : DataGridView
    {
        public PSGrid()
        {
            this.TableModel = new GridModel(this);
        }

        public PSProperty PSText { get; } = new PSProperty();

        public GridModel TableModel { get; private set; }

        public void SuspendEditing()
        {
            this.EndEdit();
            this.EditMode = DataGridViewEditMode.EditProgrammatically;
        }

        public void ResumeEditing()
        {
            this.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
    }

    // TableModel.Table.TableDescriptor.Appearance.AnyCell of the grid, all one object here
    public class GridModel
    {
        private readonly DataGridView grid;

        public GridModel(DataGridView grid)
        {
            this.grid = grid;
        }

        public GridModel Table => this;

        public GridModel TableDescriptor => this;

        public GridModel Appearance => this;

        public GridModel AnyCell => this;

        public bool ReadOnly
        {
            get { return this.grid.ReadOnly; }
            set { this.grid.ReadOnly = value; }
        }
    }
}
