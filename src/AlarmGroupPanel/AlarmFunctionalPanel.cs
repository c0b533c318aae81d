/*
 * Builds an editable matrix with alarm conditions as rows and alarm groups as columns from
 * parameter-manager configurations, and binds every label and checkbox to kernel data through the
 * Linker. SetKernel fixes the order of the steps: fetch the parameters manager brick, read the
 * AlarmGroup configurations, create the controls, then register the links. Linking must come last
 * because it indexes the label and checkbox arrays that the build step fills. Incoming
 * notifications are moved onto the UI thread and then set label text, label colour (red or black)
 * or checkbox state. A checkbox the user toggles writes its value back through its linked
 * attribute. Row 0 and column 0 of the table hold the header labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Exchanges;

using GUILibraryInterfaces.Common.Factory;
using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace AlarmGroupPanel
{
    public class AlarmFunctionalPanel : FunctionalPanel
    {

        #region constants

        /// <summary>
        /// Relative path that gets kernel.DomainId put in front of it; see
        /// parameterManagerBrickPath.
        /// </summary>
        private const string _ParameterManagerBrickPath_withoutDriveName = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        //configuration paths
        private const string _AlarmGroup_Configuration_Path = "MDL#DeviceParameters|CFG#AlarmGroup";
        /// <summary>
        /// These three names are looked up as sub-configurations under the AlarmGroup
        /// configuration. For AlarmGroup{0} the numbers start at _GROUPNAME_FIRSTNUMBER.
        /// </summary>
        private const string _AlarmGroupTrigger_Path = "AlarmGroupTrigger";
        private const string _AlarmConditionTrigger_Path = "AlarmConditionTrigger";
        private const string _AlarmGroupN_Path = "AlarmGroup{0}";
        //
        private const string _Attribute_LongLabel = "LongLabel";
        /// <summary>
        /// A parameter's RegisterBit attribute path is linked both to a label's foreground colour
        /// and to a checkbox's checked state.
        /// </summary>
        private const string _Attribute_RegisterBit = "RegisterBit";
        //
        private const string _Attribute_Prefix = "ATB#";
        //parameters management
        private const int _GROUPNAME_FIRSTNUMBER = 1;
        /// <summary>
        /// Index of the header row and header column; data cells start one past it.
        /// </summary>
        private const int _TABLE_FIRSTINDEX = 0;

        #endregion

        #region attributes
        //designer components
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The table sits inside the flow panel and starts hidden; CreateHMIFromConfiguration shows
        /// it only after every control has been added.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel AlarmTableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel AlarmflowLayoutPanel;

        //Kernel Interface
        private delegate void NotificationLinkedDataHasChangedDelegate(object objectId, object newValue);

        //required bricks
        private ParametersManagerBrick pm;

        //required configurations
        private IConfiguration AlarmGroup_Configuration;
        private IConfiguration AlarmGroup_GroupTrigger;
        private IConfiguration AlarmGroup_ConditionTrigger;
        /// <summary>
        /// Entry k supplies, in order, the parameters for checkbox column k.
        /// </summary>
        private List<IConfiguration> AlarmGroup_AlarmGroup;//all the alarm groups should be taken into account, variable number of alarms and groups
        //
        private Label[] conditionLabels; 
        /// <summary>
        /// conditionLabels and GroupLabels hold the header labels. checkBoxes is indexed
        /// [condition, group], so element [i, j] sits in table cell column j+1, row i+1.
        /// </summary>
        private Label[] GroupLabels;
        private CheckBox[,] checkBoxes;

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

        #region Private methods

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AlarmTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.AlarmflowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AlarmflowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // AlarmTableLayoutPanel
            // 
            this.AlarmTableLayoutPanel.AutoScroll = true;
            this.AlarmTableLayoutPanel.AutoSize = true;
            this.AlarmTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AlarmTableLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
            this.AlarmTableLayoutPanel.ColumnCount = 1;
            this.AlarmTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AlarmTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AlarmTableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.AlarmTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.AlarmTableLayoutPanel.Name = "AlarmTableLayoutPanel";
            this.AlarmTableLayoutPanel.RowCount = 1;
            this.AlarmTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AlarmTableLayoutPanel.Size = new System.Drawing.Size(6, 6);
            this.AlarmTableLayoutPanel.TabIndex = 0;
            this.AlarmTableLayoutPanel.Visible = false;
            // 
            // AlarmflowLayoutPanel
            // 
            this.AlarmflowLayoutPanel.AutoScroll = true;
            this.AlarmflowLayoutPanel.AutoSize = true;
            this.AlarmflowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AlarmflowLayoutPanel.Controls.Add(this.AlarmTableLayoutPanel);
            this.AlarmflowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AlarmflowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.AlarmflowLayoutPanel.Name = "AlarmflowLayoutPanel";
            this.AlarmflowLayoutPanel.Size = new System.Drawing.Size(12, 12);
            this.AlarmflowLayoutPanel.TabIndex = 1;

            // 
            // AlarmFunctionalPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.AlarmflowLayoutPanel);
            this.DoubleBuffered = true;
            this.Name = "AlarmFunctionalPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.Size = new System.Drawing.Size(12, 12);
            this.AlarmflowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region accessors

        //obtention of path of Parameter Manager
        private string parameterManagerBrickPath
        {
            get
            {
                // An empty path is returned when no kernel is set. Otherwise, for a DomainId "D",
                // the result is "D#DEV#Drive#DeviceModule.CD.ParameterModel".
                string ret = string.Empty;
                if (this.kernel != null)
                {
                    ret = new StringBuilder(kernel.DomainId).Append(_ParameterManagerBrickPath_withoutDriveName).ToString();
                }
                return ret;
            }
        }

        //number of alarms :(deduced from number of rows of the alarm table layout panel)
        private int nbAlarmConditions
        {
            get
            {
                // The header row is excluded. A table with RowCount 5 therefore holds 4
                // conditions, and the setter adds the header row back.
                return AlarmTableLayoutPanel.RowCount - 1;
            }
            set
            {
                AlarmTableLayoutPanel.RowCount = value + 1;
            }
        }

        //number of groups (deduced from number of columns of the alarm table layout panel)
        private int nbAlarmGroups
        {
            get
            {
                // Same header offset as for rows: ColumnCount 3 means 2 alarm groups.
                return AlarmTableLayoutPanel.ColumnCount - 1;
            }
            set
            {
                AlarmTableLayoutPanel.ColumnCount = value + 1;
            }
        }
        #endregion

        #endregion  

        #region constructors
        /// <summary>
        /// Default Constructor 
        /// </summary>
        public AlarmFunctionalPanel()
        {
            //
            // Default constructor
            //
            this.InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }
        #endregion
        #region Virtual methods redefinition

        public override void SetKernel(IKernel kernel)
        {
            //
            //call parent    
            //
            base.SetKernel(kernel);
            // Layout of both the panel and the table is suspended while many controls are added,
            // and runs once at PerformLayout.
            SuspendLayout();
            this.AlarmTableLayoutPanel.SuspendLayout();
            //
            // process: 
            // retrieve A9 brick
            RetrievePM();
            // retrieve configurations
            RetrieveAllAlarmConfigurations();
            // The boolean results of building and linking are not checked here.
            CreateHMIFromConfiguration();
            LinkAlarmInterface(true);//hmi has been created before
            //
            // end of process
            AlarmTableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// Invoke is synchronous, so a caller on another thread waits until the UI thread has
        /// applied the value.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            //bring the new value onto the panel's thread
            if (this.InvokeRequired)
            {
                this.Invoke(new NotificationLinkedDataHasChangedDelegate(this.ThreadSafeNotificationLinkedDataHasChanged), objectId, newValue);
            }
            else
            {
                this.ThreadSafeNotificationLinkedDataHasChanged(objectId, newValue);
            }
        }

        #endregion Virtual methods redefinition
        #region data management
        // retrieve A9 brick
        private void RetrievePM()
        {
            // This uses this.kernel directly and must only run after base.SetKernel has stored a
            // kernel.
            this.pm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parameterManagerBrickPath);
        }

        // retrieve configurations
        private void RetrieveAllAlarmConfigurations()
        {
            // The element must be an IConfiguration. Otherwise the 'as' cast gives null and the
            // next line throws.
            AlarmGroup_Configuration = this.pm.GetElement(_AlarmGroup_Configuration_Path) as IConfiguration;
            AlarmGroup_GroupTrigger = AlarmGroup_Configuration.GetSubConfiguration(_AlarmGroupTrigger_Path);
            AlarmGroup_ConditionTrigger = AlarmGroup_Configuration.GetSubConfiguration(_AlarmConditionTrigger_Path);
            AlarmGroup_AlarmGroup = new List<IConfiguration>();
            //variable number of groups : get an alarm group as long as exists
            int groupNumber = _GROUPNAME_FIRSTNUMBER;
            IConfiguration alarmGroup;
            // Groups are read as numbered sub-configurations until the first missing number. With
            // AlarmGroup1 and AlarmGroup2 present and AlarmGroup3 absent, the list holds two
            // groups, and an AlarmGroup4 would not be read.
            while ((alarmGroup = AlarmGroup_Configuration.GetSubConfiguration(string.Format(_AlarmGroupN_Path, groupNumber))) != null)
            {
                AlarmGroup_AlarmGroup.Add(alarmGroup);
                groupNumber++;
            }

        }


        /// <summary>
        /// Returns false if any step throws. Controls added before the exception stay in the table,
        /// and the table stays hidden.
        /// </summary>
        private bool CreateHMIFromConfiguration()
        {
            bool functionCorrect = true;
            try
            {
                // number of alarm conditions deduced from length of XmlLabel Collection in condition trigger
                nbAlarmConditions = AlarmGroup_ConditionTrigger.GetParameters().Count;
                // The column count comes from the group trigger's parameters, not from the number
                // of AlarmGroupN configurations found.
                nbAlarmGroups = AlarmGroup_GroupTrigger.GetParameters().Count;
                //Grid: labels for row names (01)
                AlarmTableLayoutPanel.RowStyles[_TABLE_FIRSTINDEX].SizeType = SizeType.Absolute;
                // The header row and each condition row get a fixed height of 20 pixels.
                AlarmTableLayoutPanel.RowStyles[_TABLE_FIRSTINDEX].Height = 20;
                conditionLabels = new Label[nbAlarmConditions];
                for (int i = 0; i < nbAlarmConditions; i++)
                {
                    AlarmTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
                    conditionLabels[i] = new Label();
                    // Controls.Add takes (column, row), so condition labels go down column 0
                    // starting at row 1.
                    this.AlarmTableLayoutPanel.Controls.Add(conditionLabels[i], _TABLE_FIRSTINDEX, i + 1);
                    conditionLabels[i].AutoSize = true;
                }
                AlarmTableLayoutPanel.ColumnStyles[_TABLE_FIRSTINDEX].SizeType = SizeType.Absolute;
                // The header column is a fixed 200 pixels wide, and each group column gets 100.
                AlarmTableLayoutPanel.ColumnStyles[_TABLE_FIRSTINDEX].Width = 200;
                // Grid : labels for column names (01)
                GroupLabels = new Label[nbAlarmGroups];
                for (int j = 0; j < nbAlarmGroups; j++)
                {
                    AlarmTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
                    GroupLabels[j] = new Label();
                    this.AlarmTableLayoutPanel.Controls.Add(GroupLabels[j], j + 1, _TABLE_FIRSTINDEX);
                    GroupLabels[j].AutoSize = true;
                    GroupLabels[j].Anchor = AnchorStyles.Top;
                }
                // For example, 3 conditions and 2 groups give 6 checkboxes, placed in columns 1 to
                // 2 and rows 1 to 3.
                checkBoxes = new CheckBox[nbAlarmConditions, nbAlarmGroups];
                for (int j = 0; j < nbAlarmGroups; j++)
                {
                    for (int i = 0; i < nbAlarmConditions; i++)
                    {
                        checkBoxes[i, j] = new CheckBox();
                        this.AlarmTableLayoutPanel.Controls.Add(checkBoxes[i, j], j + 1, i + 1);
                        checkBoxes[i, j].AutoSize = true;
                        checkBoxes[i, j].Anchor = AnchorStyles.Top;
                        // WinForms raises CheckStateChanged for changes made in code as well.
                        // Values applied from notifications are therefore sent back through the
                        // same handler.
                        checkBoxes[i, j].CheckStateChanged += new EventHandler(AlarmFunctionalPanel_CheckStateChanged);
                    }
                }
                this.AlarmTableLayoutPanel.Visible = true;
            }
            catch (Exception)
            {
                functionCorrect = false;// lacking elements
            }
            return functionCorrect;
        }

        /// <summary>
        /// A checkbox the Linker has no attribute for does nothing. Only CheckState.Checked sends
        /// true, so Indeterminate sends false.
        /// </summary>
        protected void AlarmFunctionalPanel_CheckStateChanged(object sender, EventArgs e)
        {
            //send the checkbox value to kernel when it has been modified
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                //get back the checkbox linked attribute from parent widget linker
                IAttribute linkedAttribute = this.Linker.GetLinkedAttribute(cb);
                if (linkedAttribute != null)
                {
                    //set the new value
                    linkedAttribute.ChangeFrom(sender, cb.CheckState == CheckState.Checked);
                }
            }

        }

        /// <summary>
        /// All three linking steps always run, because each result is stored separately. The method
        /// returns true only if all three succeed. Passing false unregisters the same links.
        /// </summary>
        public bool LinkAlarmInterface(bool linkState)
        {
            bool functionCorrect = true;
            // Group header labels bind to the group trigger parameters, and condition labels bind
            // to the condition trigger parameters, in enumeration order.
            bool functionGroupLabelsCorrect = LinkAlarmInterface_Labels(linkState, AlarmGroup_GroupTrigger.GetParameters(), GroupLabels);
            bool functionConditionLabelsCorrect = LinkAlarmInterface_Labels(linkState, AlarmGroup_ConditionTrigger.GetParameters(), conditionLabels);
            bool functionCheckboxCorrect = LinkAlarmInterface_AllCheckboxes(linkState);
            //
            if (functionGroupLabelsCorrect && functionConditionLabelsCorrect && functionCheckboxCorrect)
            {
                functionCorrect = true;
            }
            else
            {
                functionCorrect = false;
            }
            return functionCorrect;
        }

        /// <summary>
        /// Parameters are paired with labels by position. If there are more parameters than labels,
        /// the index overruns and the exception makes this return false. Links registered before
        /// that point stay in place.
        /// </summary>
        protected bool LinkAlarmInterface_Labels(bool linkState, IEnumerable<IParameter> parameterList, Label[] labelTable)
        {
            bool functionCorrect = true;
            int index = 0;
            try
            {
                foreach (IParameter Param in parameterList)
                {
                    // Identifier is a struct, so in unlink mode a value rebuilt with the same
                    // label and property is equal by its fields to the one registered earlier.
                    Identifier nameId = new Identifier(labelTable[index], Identifier.TypeOfProperty.TEXT);
                    Identifier colorId = new Identifier(labelTable[index], Identifier.TypeOfProperty.COLOR_FG);
                    if (linkState)
                    {
                        //Text
                        // get longlid attribute
                        IExtendedAttribute longLabel = Param.GetAttribute(_Attribute_LongLabel);
                        // The label text follows the parameter's LongLabel attribute, located
                        // under the parameter's PMId.
                        this.Linker.RegisterLink(nameId, ElementPath._ConcatenatePaths(Param.PMId, longLabel.Path));
                        //Color : get bit number attribute
                        string regBitPath = ElementPath._ConcatenatePaths(Param.Path, _Attribute_Prefix + _Attribute_RegisterBit);
                        IExtendedAttribute regBit = Param.GetAttribute(_Attribute_RegisterBit);
                        this.Linker.RegisterLink(colorId, ElementPath._ConcatenatePaths(Param.PMId, regBitPath));
                    }
                    else
                    {
                        this.Linker.UnRegisterLink(nameId);
                        this.Linker.UnRegisterLink(colorId);
                    }
                    index++;
                }
            }
            catch (Exception)
            {
                functionCorrect = false; //other exceptions possible
            }
            return functionCorrect;
        }

        /// <summary>
        /// Because of the &amp;&amp; short-circuit, once a column fails the remaining columns are
        /// neither linked nor unlinked.
        /// </summary>
        protected bool LinkAlarmInterface_AllCheckboxes(bool linkState)
        {
            bool functionCorrect = true;
            int index = 0;
            foreach (IConfiguration groupConf in AlarmGroup_AlarmGroup)
            {
                functionCorrect = functionCorrect && LinkAlarmInterface_CheckboxColumn(linkState, groupConf.GetParameters(), checkBoxes, index);
                index++;
            }
            return functionCorrect;
        }
        protected bool LinkAlarmInterface_CheckboxColumn(bool linkState, IEnumerable<IParameter> parameterList, CheckBox[,] CheckboxTable2Dim, int columnIndex)
        {
            bool functionCorrect = true;
            //link checkbox
            try
            {
                // loop on labels and checkbox
                IEnumerator<IParameter> pListItem = parameterList.GetEnumerator();
                // The loop stops at whichever runs out first. With 4 rows and 3 parameters, row 3
                // of the column stays unlinked.
                for (int rowCounter = 0; rowCounter < CheckboxTable2Dim.GetLength(0) && pListItem.MoveNext(); rowCounter++)
                {
                    IParameter Param = pListItem.Current;
                    if (linkState)
                    {
                        // get checkvalue of corresponding checkbox
                        string valuePath = ElementPath._ConcatenatePaths(Param.Path, _Attribute_Prefix + _Attribute_RegisterBit);
                        IAttribute valueBit = Param.GetAttribute(_Attribute_RegisterBit);
                        // The checkbox itself is the link key, which is why the CheckStateChanged
                        // handler can find the attribute from the sender.
                        this.Linker.RegisterLink(CheckboxTable2Dim[rowCounter, columnIndex], ElementPath._ConcatenatePaths(Param.PMId, valuePath));
                    }
                    else
                    {
                        this.Linker.UnRegisterLink(CheckboxTable2Dim[rowCounter, columnIndex]);
                    }
                }
            }
            catch (Exception)
            {
                functionCorrect = false;
            }
            return functionCorrect;
        }
        // get value when it has been changed
        protected virtual void ThreadSafeNotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            try
            {
                if ((objectId != null) && (newValue != null))
                {
                    if (objectId is Identifier)
                    {
                        Identifier objectIdentifier = (Identifier)objectId;
                        // A linked control that is not a Label gives null here, and the
                        // assignments below then throw into the empty catch.
                        Label linkedLabel = objectIdentifier.Control as Label;
                        switch (objectIdentifier.Property)
                        {
                            case Identifier.TypeOfProperty.TEXT://new text
                                // A newValue that is not a string sets the text to null.
                                linkedLabel.Text = newValue as string;
                                break;
                            case Identifier.TypeOfProperty.COLOR_FG:
                                // Convert.ToBoolean treats any nonzero number as true. For
                                // example, 1 gives red and 0 gives black.
                                bool activeColor = Convert.ToBoolean(newValue);
                                if (activeColor)
                                {
                                    linkedLabel.ForeColor = Color.Red;
                                }
                                else
                                {
                                    linkedLabel.ForeColor = Color.Black;
                                }
                                break;

                        }
                    }
                    else if (objectId is CheckBox)
                    {
                        CheckBox linkedCheckbox = (CheckBox)objectId;
                        // Setting Checked raises CheckStateChanged, which sends the value back
                        // through the linked attribute.
                        linkedCheckbox.Checked = Convert.ToBoolean(newValue);
                    }

                }
            }
            catch (Exception)
            {
            }
        }


        #endregion
    }
}
