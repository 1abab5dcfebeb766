namespace ZALVITIA.UI.Forms
{
    partial class ProjectMaintenance
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectMaintenance));
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.tlbProjectMaintenance = new DevExpress.XtraBars.Bar();
            this.iSave = new DevExpress.XtraBars.BarButtonItem();
            this.iCancel = new DevExpress.XtraBars.BarButtonItem();
            this.iRun = new DevExpress.XtraBars.BarButtonItem();
            this.staMain = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.dxErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.grpProjectSettings = new DevExpress.XtraEditors.GroupControl();
            this.cmdTestProjectSettings = new DevExpress.XtraEditors.SimpleButton();
            this.lblDestinationFolder = new DevExpress.XtraEditors.LabelControl();
            this.txtDestinationFolder = new DevExpress.XtraEditors.TextEdit();
            this.lblProjectPK = new DevExpress.XtraEditors.LabelControl();
            this.txtProjectPK = new DevExpress.XtraEditors.TextEdit();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.txtDescription = new DevExpress.XtraEditors.TextEdit();
            this.grpDatabaseSettings = new DevExpress.XtraEditors.GroupControl();
            this.lblConnectionString = new DevExpress.XtraEditors.LabelControl();
            this.txtConnectionString = new DevExpress.XtraEditors.TextEdit();
            this.lblDatabaseTypeFK = new DevExpress.XtraEditors.LabelControl();
            this.lblDatabaseName = new DevExpress.XtraEditors.LabelControl();
            this.txtDatabaseName = new DevExpress.XtraEditors.TextEdit();
            this.cmdTestDatabaseSettings = new DevExpress.XtraEditors.SimpleButton();
            this.cboDatabaseTypeFK = new DevExpress.XtraEditors.LookUpEdit();
            this.grpClassSettings = new DevExpress.XtraEditors.GroupControl();
            this.txtNamespace = new DevExpress.XtraEditors.TextEdit();
            this.spnMigrationNo = new DevExpress.XtraEditors.SpinEdit();
            this.lblNamespace = new DevExpress.XtraEditors.LabelControl();
            this.lblMigrationNo = new DevExpress.XtraEditors.LabelControl();
            this.lblProfile = new DevExpress.XtraEditors.LabelControl();
            this.txtClassName = new DevExpress.XtraEditors.TextEdit();
            this.txtProfile = new DevExpress.XtraEditors.TextEdit();
            this.lblClassName = new DevExpress.XtraEditors.LabelControl();
            this.lblTags = new DevExpress.XtraEditors.LabelControl();
            this.txtTags = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpProjectSettings)).BeginInit();
            this.grpProjectSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDestinationFolder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPK.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDatabaseSettings)).BeginInit();
            this.grpDatabaseSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnectionString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDatabaseName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDatabaseTypeFK.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpClassSettings)).BeginInit();
            this.grpClassSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNamespace.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMigrationNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClassName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProfile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTags.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.tlbProjectMaintenance,
            this.staMain});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.iSave,
            this.iCancel,
            this.iRun});
            this.barManager.MaxItemId = 3;
            this.barManager.StatusBar = this.staMain;
            // 
            // tlbProjectMaintenance
            // 
            this.tlbProjectMaintenance.BarName = "Project Maintenance Toolbar";
            this.tlbProjectMaintenance.DockCol = 0;
            this.tlbProjectMaintenance.DockRow = 0;
            this.tlbProjectMaintenance.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.tlbProjectMaintenance.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.iSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.iCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.iRun)});
            this.tlbProjectMaintenance.OptionsBar.AllowQuickCustomization = false;
            this.tlbProjectMaintenance.Text = "Project Maintenance Toolbar";
            // 
            // iSave
            // 
            this.iSave.Caption = "Save and Close";
            this.iSave.Id = 0;
            this.iSave.ImageIndex = 2;
            this.iSave.ImageIndexDisabled = 5;
            this.iSave.Name = "iSave";
            this.iSave.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.iSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iSave_ItemClick);
            // 
            // iCancel
            // 
            this.iCancel.Caption = "Cancel and Close";
            this.iCancel.Id = 1;
            this.iCancel.ImageIndex = 0;
            this.iCancel.ImageIndexDisabled = 3;
            this.iCancel.Name = "iCancel";
            this.iCancel.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.iCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iCancel_ItemClick);
            // 
            // iRun
            // 
            this.iRun.Caption = "Run";
            this.iRun.Id = 2;
            this.iRun.ImageIndex = 1;
            this.iRun.ImageIndexDisabled = 4;
            this.iRun.Name = "iRun";
            this.iRun.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.iRun.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iRun_ItemClick);
            // 
            // staMain
            // 
            this.staMain.BarName = "Status bar";
            this.staMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.staMain.DockCol = 0;
            this.staMain.DockRow = 0;
            this.staMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.staMain.OptionsBar.AllowQuickCustomization = false;
            this.staMain.OptionsBar.DrawDragBorder = false;
            this.staMain.OptionsBar.UseWholeRow = true;
            this.staMain.Text = "Status Bar";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(864, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 388);
            this.barDockControlBottom.Size = new System.Drawing.Size(864, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 357);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(864, 31);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 357);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "cancel.png");
            this.imageList.Images.SetKeyName(1, "ok.png");
            this.imageList.Images.SetKeyName(2, "save.png");
            this.imageList.Images.SetKeyName(3, "cancel.png");
            this.imageList.Images.SetKeyName(4, "ok.png");
            this.imageList.Images.SetKeyName(5, "save.png");
            // 
            // dxErrorProvider
            // 
            this.dxErrorProvider.ContainerControl = this;
            // 
            // grpProjectSettings
            // 
            this.grpProjectSettings.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grpProjectSettings.AppearanceCaption.Options.UseFont = true;
            this.grpProjectSettings.Controls.Add(this.cmdTestProjectSettings);
            this.grpProjectSettings.Controls.Add(this.lblDestinationFolder);
            this.grpProjectSettings.Controls.Add(this.txtDestinationFolder);
            this.grpProjectSettings.Controls.Add(this.lblProjectPK);
            this.grpProjectSettings.Controls.Add(this.txtProjectPK);
            this.grpProjectSettings.Controls.Add(this.lblDescription);
            this.grpProjectSettings.Controls.Add(this.txtDescription);
            this.grpProjectSettings.Location = new System.Drawing.Point(5, 35);
            this.grpProjectSettings.Name = "grpProjectSettings";
            this.grpProjectSettings.Size = new System.Drawing.Size(855, 99);
            this.grpProjectSettings.TabIndex = 0;
            this.grpProjectSettings.Text = "Project Settings";
            // 
            // cmdTestProjectSettings
            // 
            this.cmdTestProjectSettings.Location = new System.Drawing.Point(775, 60);
            this.cmdTestProjectSettings.Name = "cmdTestProjectSettings";
            this.cmdTestProjectSettings.Size = new System.Drawing.Size(75, 23);
            this.cmdTestProjectSettings.TabIndex = 6;
            this.cmdTestProjectSettings.Text = "Test";
            this.cmdTestProjectSettings.Click += new System.EventHandler(this.cmdTestProjectSettings_Click);
            // 
            // lblDestinationFolder
            // 
            this.lblDestinationFolder.Location = new System.Drawing.Point(10, 66);
            this.lblDestinationFolder.Name = "lblDestinationFolder";
            this.lblDestinationFolder.Size = new System.Drawing.Size(87, 13);
            this.lblDestinationFolder.TabIndex = 4;
            this.lblDestinationFolder.Text = "Destination Folder";
            // 
            // txtDestinationFolder
            // 
            this.txtDestinationFolder.Location = new System.Drawing.Point(110, 63);
            this.txtDestinationFolder.Name = "txtDestinationFolder";
            this.txtDestinationFolder.Properties.MaxLength = 100;
            this.txtDestinationFolder.Size = new System.Drawing.Size(655, 20);
            this.txtDestinationFolder.TabIndex = 5;
            // 
            // lblProjectPK
            // 
            this.lblProjectPK.Location = new System.Drawing.Point(10, 40);
            this.lblProjectPK.Name = "lblProjectPK";
            this.lblProjectPK.Size = new System.Drawing.Size(49, 13);
            this.lblProjectPK.TabIndex = 0;
            this.lblProjectPK.Text = "Project PK";
            // 
            // txtProjectPK
            // 
            this.txtProjectPK.Enabled = false;
            this.txtProjectPK.Location = new System.Drawing.Point(110, 37);
            this.txtProjectPK.Name = "txtProjectPK";
            this.txtProjectPK.Properties.ReadOnly = true;
            this.txtProjectPK.Size = new System.Drawing.Size(100, 20);
            this.txtProjectPK.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(282, 40);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(53, 13);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Description";
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(341, 37);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Properties.MaxLength = 100;
            this.txtDescription.Size = new System.Drawing.Size(424, 20);
            this.txtDescription.TabIndex = 3;
            // 
            // grpDatabaseSettings
            // 
            this.grpDatabaseSettings.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grpDatabaseSettings.AppearanceCaption.Options.UseFont = true;
            this.grpDatabaseSettings.Controls.Add(this.lblConnectionString);
            this.grpDatabaseSettings.Controls.Add(this.txtConnectionString);
            this.grpDatabaseSettings.Controls.Add(this.lblDatabaseTypeFK);
            this.grpDatabaseSettings.Controls.Add(this.lblDatabaseName);
            this.grpDatabaseSettings.Controls.Add(this.txtDatabaseName);
            this.grpDatabaseSettings.Controls.Add(this.cmdTestDatabaseSettings);
            this.grpDatabaseSettings.Controls.Add(this.cboDatabaseTypeFK);
            this.grpDatabaseSettings.Location = new System.Drawing.Point(5, 140);
            this.grpDatabaseSettings.Name = "grpDatabaseSettings";
            this.grpDatabaseSettings.Size = new System.Drawing.Size(855, 99);
            this.grpDatabaseSettings.TabIndex = 1;
            this.grpDatabaseSettings.Text = "Database Settings";
            // 
            // lblConnectionString
            // 
            this.lblConnectionString.Location = new System.Drawing.Point(10, 66);
            this.lblConnectionString.Name = "lblConnectionString";
            this.lblConnectionString.Size = new System.Drawing.Size(85, 13);
            this.lblConnectionString.TabIndex = 4;
            this.lblConnectionString.Text = "Connection String";
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Location = new System.Drawing.Point(110, 63);
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.Properties.MaxLength = 100;
            this.txtConnectionString.Size = new System.Drawing.Size(655, 20);
            this.txtConnectionString.TabIndex = 5;
            // 
            // lblDatabaseTypeFK
            // 
            this.lblDatabaseTypeFK.Location = new System.Drawing.Point(10, 40);
            this.lblDatabaseTypeFK.Name = "lblDatabaseTypeFK";
            this.lblDatabaseTypeFK.Size = new System.Drawing.Size(73, 13);
            this.lblDatabaseTypeFK.TabIndex = 0;
            this.lblDatabaseTypeFK.Text = "Database Type";
            // 
            // lblDatabaseName
            // 
            this.lblDatabaseName.Location = new System.Drawing.Point(440, 40);
            this.lblDatabaseName.Name = "lblDatabaseName";
            this.lblDatabaseName.Size = new System.Drawing.Size(76, 13);
            this.lblDatabaseName.TabIndex = 2;
            this.lblDatabaseName.Text = "Database Name";
            // 
            // txtDatabaseName
            // 
            this.txtDatabaseName.Location = new System.Drawing.Point(522, 37);
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.Properties.MaxLength = 100;
            this.txtDatabaseName.Size = new System.Drawing.Size(243, 20);
            this.txtDatabaseName.TabIndex = 3;
            this.txtDatabaseName.ToolTip = "Get value from the DiscountASP.NET MS SQL Database Manager.";
            // 
            // cmdTestDatabaseSettings
            // 
            this.cmdTestDatabaseSettings.Location = new System.Drawing.Point(775, 60);
            this.cmdTestDatabaseSettings.Name = "cmdTestDatabaseSettings";
            this.cmdTestDatabaseSettings.Size = new System.Drawing.Size(75, 23);
            this.cmdTestDatabaseSettings.TabIndex = 6;
            this.cmdTestDatabaseSettings.Text = "Test";
            this.cmdTestDatabaseSettings.Click += new System.EventHandler(this.cmdTestDatabaseSettings_Click);
            // 
            // cboDatabaseTypeFK
            // 
            this.cboDatabaseTypeFK.Location = new System.Drawing.Point(110, 37);
            this.cboDatabaseTypeFK.Name = "cboDatabaseTypeFK";
            this.cboDatabaseTypeFK.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.cboDatabaseTypeFK.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboDatabaseTypeFK.Properties.NullText = "";
            this.cboDatabaseTypeFK.Properties.PopupSizeable = false;
            this.cboDatabaseTypeFK.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.cboDatabaseTypeFK.Size = new System.Drawing.Size(225, 20);
            this.cboDatabaseTypeFK.TabIndex = 1;
            // 
            // grpClassSettings
            // 
            this.grpClassSettings.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.grpClassSettings.AppearanceCaption.Options.UseFont = true;
            this.grpClassSettings.Controls.Add(this.txtNamespace);
            this.grpClassSettings.Controls.Add(this.spnMigrationNo);
            this.grpClassSettings.Controls.Add(this.lblNamespace);
            this.grpClassSettings.Controls.Add(this.lblMigrationNo);
            this.grpClassSettings.Controls.Add(this.lblProfile);
            this.grpClassSettings.Controls.Add(this.txtClassName);
            this.grpClassSettings.Controls.Add(this.txtProfile);
            this.grpClassSettings.Controls.Add(this.lblClassName);
            this.grpClassSettings.Controls.Add(this.lblTags);
            this.grpClassSettings.Controls.Add(this.txtTags);
            this.grpClassSettings.Location = new System.Drawing.Point(5, 245);
            this.grpClassSettings.Name = "grpClassSettings";
            this.grpClassSettings.Size = new System.Drawing.Size(855, 125);
            this.grpClassSettings.TabIndex = 2;
            this.grpClassSettings.Text = "Class Settings";
            // 
            // txtNamespace
            // 
            this.txtNamespace.Location = new System.Drawing.Point(110, 37);
            this.txtNamespace.Name = "txtNamespace";
            this.txtNamespace.Properties.MaxLength = 100;
            this.txtNamespace.Size = new System.Drawing.Size(275, 20);
            this.txtNamespace.TabIndex = 1;
            // 
            // spnMigrationNo
            // 
            this.spnMigrationNo.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spnMigrationNo.Location = new System.Drawing.Point(490, 37);
            this.spnMigrationNo.Name = "spnMigrationNo";
            this.spnMigrationNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spnMigrationNo.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.spnMigrationNo.Properties.IsFloatValue = false;
            this.spnMigrationNo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.spnMigrationNo.Size = new System.Drawing.Size(275, 20);
            this.spnMigrationNo.TabIndex = 3;
            // 
            // lblNamespace
            // 
            this.lblNamespace.Location = new System.Drawing.Point(10, 40);
            this.lblNamespace.Name = "lblNamespace";
            this.lblNamespace.Size = new System.Drawing.Size(55, 13);
            this.lblNamespace.TabIndex = 0;
            this.lblNamespace.Text = "Namespace";
            // 
            // lblMigrationNo
            // 
            this.lblMigrationNo.Location = new System.Drawing.Point(424, 40);
            this.lblMigrationNo.Name = "lblMigrationNo";
            this.lblMigrationNo.Size = new System.Drawing.Size(60, 13);
            this.lblMigrationNo.TabIndex = 2;
            this.lblMigrationNo.Text = "Migration No";
            // 
            // lblProfile
            // 
            this.lblProfile.Location = new System.Drawing.Point(10, 66);
            this.lblProfile.Name = "lblProfile";
            this.lblProfile.Size = new System.Drawing.Size(30, 13);
            this.lblProfile.TabIndex = 4;
            this.lblProfile.Text = "Profile";
            // 
            // txtClassName
            // 
            this.txtClassName.Location = new System.Drawing.Point(490, 63);
            this.txtClassName.Name = "txtClassName";
            this.txtClassName.Properties.MaxLength = 100;
            this.txtClassName.Size = new System.Drawing.Size(275, 20);
            this.txtClassName.TabIndex = 7;
            // 
            // txtProfile
            // 
            this.txtProfile.Location = new System.Drawing.Point(110, 63);
            this.txtProfile.Name = "txtProfile";
            this.txtProfile.Properties.MaxLength = 100;
            this.txtProfile.Size = new System.Drawing.Size(275, 20);
            this.txtProfile.TabIndex = 5;
            // 
            // lblClassName
            // 
            this.lblClassName.Location = new System.Drawing.Point(429, 66);
            this.lblClassName.Name = "lblClassName";
            this.lblClassName.Size = new System.Drawing.Size(55, 13);
            this.lblClassName.TabIndex = 6;
            this.lblClassName.Text = "Class Name";
            // 
            // lblTags
            // 
            this.lblTags.Location = new System.Drawing.Point(10, 92);
            this.lblTags.Name = "lblTags";
            this.lblTags.Size = new System.Drawing.Size(23, 13);
            this.lblTags.TabIndex = 8;
            this.lblTags.Text = "Tags";
            // 
            // txtTags
            // 
            this.txtTags.Location = new System.Drawing.Point(110, 89);
            this.txtTags.Name = "txtTags";
            this.txtTags.Properties.MaxLength = 100;
            this.txtTags.Size = new System.Drawing.Size(655, 20);
            this.txtTags.TabIndex = 9;
            // 
            // ProjectMaintenance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(864, 411);
            this.Controls.Add(this.grpClassSettings);
            this.Controls.Add(this.grpDatabaseSettings);
            this.Controls.Add(this.grpProjectSettings);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProjectMaintenance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project Maintenance";
            this.Shown += new System.EventHandler(this.ProjectMaintenance_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpProjectSettings)).EndInit();
            this.grpProjectSettings.ResumeLayout(false);
            this.grpProjectSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDestinationFolder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProjectPK.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDatabaseSettings)).EndInit();
            this.grpDatabaseSettings.ResumeLayout(false);
            this.grpDatabaseSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnectionString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDatabaseName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDatabaseTypeFK.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpClassSettings)).EndInit();
            this.grpClassSettings.ResumeLayout(false);
            this.grpClassSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNamespace.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMigrationNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClassName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtProfile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTags.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar tlbProjectMaintenance;
        private DevExpress.XtraBars.Bar staMain;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private System.Windows.Forms.ImageList imageList;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;
        private DevExpress.XtraBars.BarButtonItem iSave;
        private DevExpress.XtraBars.BarButtonItem iCancel;
        private DevExpress.XtraBars.BarButtonItem iRun;
        private DevExpress.XtraEditors.GroupControl grpProjectSettings;
        private DevExpress.XtraEditors.SimpleButton cmdTestProjectSettings;
        private DevExpress.XtraEditors.LabelControl lblDestinationFolder;
        private DevExpress.XtraEditors.TextEdit txtDestinationFolder;
        private DevExpress.XtraEditors.LabelControl lblProjectPK;
        private DevExpress.XtraEditors.TextEdit txtProjectPK;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.TextEdit txtDescription;
        private DevExpress.XtraEditors.GroupControl grpDatabaseSettings;
        private DevExpress.XtraEditors.LabelControl lblConnectionString;
        private DevExpress.XtraEditors.TextEdit txtConnectionString;
        private DevExpress.XtraEditors.LabelControl lblDatabaseTypeFK;
        private DevExpress.XtraEditors.LabelControl lblDatabaseName;
        private DevExpress.XtraEditors.TextEdit txtDatabaseName;
        private DevExpress.XtraEditors.SimpleButton cmdTestDatabaseSettings;
        private DevExpress.XtraEditors.LookUpEdit cboDatabaseTypeFK;
        private DevExpress.XtraEditors.GroupControl grpClassSettings;
        private DevExpress.XtraEditors.TextEdit txtNamespace;
        private DevExpress.XtraEditors.SpinEdit spnMigrationNo;
        private DevExpress.XtraEditors.LabelControl lblNamespace;
        private DevExpress.XtraEditors.LabelControl lblMigrationNo;
        private DevExpress.XtraEditors.LabelControl lblProfile;
        private DevExpress.XtraEditors.TextEdit txtClassName;
        private DevExpress.XtraEditors.TextEdit txtProfile;
        private DevExpress.XtraEditors.LabelControl lblClassName;
        private DevExpress.XtraEditors.LabelControl lblTags;
        private DevExpress.XtraEditors.TextEdit txtTags;
    }
}
