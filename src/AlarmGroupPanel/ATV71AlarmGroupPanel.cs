/*
 * Keeps the alarm group grid read-only while the device reports either a forced-local state or a
 * running motor. Two sentinel objects act as link keys: OnLoad registers them with the kernel
 * Linker on paths built from the kernel's DomainId, and Unload removes them again. Each change
 * notification updates one cached flag and then recomputes the lock from both flags together. Both
 * flags start false, so the grid stays editable until a true value arrives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GUILibraryInterfaces.Common.Factory;

using GUIDeviceLibrary.AlarmGroup;



namespace AlarmGroupPanel
{
    public class ATV71AlarmGroupPanel : GUIDeviceLibrary.AlarmGroup.AlarmGroupPanel
    {
        #region Constants

        private const string _PMID_SYSTEMDEVICEMODULE_EXTRADATAPM = "{0}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// The {0} placeholder is filled with kernel.DomainId in OnLoad, which gives a separate
        /// path for each domain.
        /// </summary>
        private const string _ForcedLocalPath = "{0}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#DeviceStates|PRM#ForcedLocal|ATB#value";
        private const string _MotorRunningPath = "{0}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";

        #endregion

        #region Private attributes
        /// <summary>
        /// These hold the last value received for each link; the lock decision needs both, but a
        /// notification carries only one.
        /// </summary>
        private bool forcedLocalValue;
        private bool motorRunningValue;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// These are plain objects used only for their identity: the notification handler tells the
        /// links apart by reference comparison against them.
        /// </summary>
        private object forcedLocalObject = new object();
        private object motorRunningObject = new object();
        private object editingModeObject = new object();
        #endregion

        #region Public operations

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ATV71AlarmGroupPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Protected operations

        /// <summary>
        /// The links are registered before base.OnLoad runs, using kernel.DomainId, so the kernel
        /// must already be set when the panel loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //register link to th kernel
            this.Linker.RegisterLink(this.forcedLocalObject, string.Format(ATV71AlarmGroupPanel._ForcedLocalPath, this.kernel.DomainId));
            this.Linker.RegisterLink(this.motorRunningObject, string.Format(ATV71AlarmGroupPanel._MotorRunningPath, this.kernel.DomainId));
            base.OnLoad(e);
        }
        #endregion

        #region INotification members

        /// <summary>
        /// The Linker is checked for null here, unlike in OnLoad, so Unload can run even when no
        /// Linker is available.
        /// </summary>
        public override void Unload()
        {
            //kernel links unregistring
            if (this.Linker != null)
            {
                this.Linker.UnRegisterLink(this.forcedLocalObject);
                this.Linker.UnRegisterLink(this.motorRunningObject);
            }
            //call parent
            base.Unload();
        }

        /// <summary>
        /// Any other objectId leaves both flags unchanged but still falls through to recompute the
        /// lock. The cast throws if newValue is null or is not a bool.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (objectId == this.motorRunningObject)
            {
                this.motorRunningValue = (bool)newValue;
            }
            else if (objectId == this.forcedLocalObject)
            {
                this.forcedLocalValue = (bool)newValue;
            }

            // Either flag alone locks the grid. For example, motorRunning true with forcedLocal
            // false gives read-only; only false and false unlocks it.
            if (this.motorRunningValue || this.forcedLocalValue)
            {
                // Locking takes two steps: editing is suspended and every cell is marked
                // read-only. The else branch reverses both steps.
                this.Grid.SuspendEditing();
                this.Grid.TableModel.Table.TableDescriptor.Appearance.AnyCell.ReadOnly = true;
            }
            else
            {
                this.Grid.ResumeEditing();
                this.Grid.TableModel.Table.TableDescriptor.Appearance.AnyCell.ReadOnly = false;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            // 
            // ATV71AlarmGroupPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ATV71AlarmGroupPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.Size = new System.Drawing.Size(933, 618);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
