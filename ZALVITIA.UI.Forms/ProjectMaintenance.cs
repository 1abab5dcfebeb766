/*
 * Edits one project record in a dialog. The constructor loads the project or creates a new one,
 * fills the database-type lookup, binds each editor to a project property, hooks change tracking
 * and points the error provider at the project. Typed values flow through the data bindings into
 * _Project. IsModified records whether those values differ from what was loaded or saved. Save,
 * Run and the close prompt all run ForceValidation and HasErrors before ProjectBusinessObject
 * saves, and Run starts an external console process keyed by the project description. The two Test
 * buttons hand the in-memory project to background workers whose progress shows in a modal status
 * dialog.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZALVITIA.UI.Forms
{
    public partial class ProjectMaintenance : XtraForm
    {
        #region private fields

        /// <summary>
        /// The project being edited; every editor is bound straight to it, so edits land here
        /// before any save.
        /// </summary>
        private Project _Project;
        /// <summary>
        /// Drives the "Save Changes?" prompts on closing and on Run; it is cleared on Shown, on
        /// cancel and after a successful save.
        /// </summary>
        private bool IsModified;
        /// <summary>
        /// Replaced by a fresh list built from the database in InitializeControl_DatabaseType.
        /// </summary>
        private BindingList<Data.Models.DatabaseType> DatabaseTypeList = new BindingList<Data.Models.DatabaseType>();

        #endregion private fields

        #region constructors

        /// <summary>
        /// A null or unknown projectPK gives a new project from NewProject. InitializeData must run
        /// first because binding and the error provider both read _Project, and the lookup source
        /// is set before cboDatabaseTypeFK is bound to the foreign key.
        /// </summary>
        public ProjectMaintenance(int? projectPK = null)
        {
            InitializeComponent();
            InitializeData(projectPK);
            InitializeControl_DatabaseType();
            InitializeControlsDataBinding();
            InitializeControlsValidation();
            InitializeErrorProvider();
        }

        #endregion constructors

        #region form events

        private void ProjectMaintenance_Shown(object sender, EventArgs e)
        {
            // Resetting here discards any change events raised while the bindings first push the
            // loaded values into the editors.
            IsModified = false;
        }

        #endregion form events

        #region control events

        /// <summary>
        /// Attached by InitializeControlsValidation to each editor that sits directly inside a
        /// group control.
        /// </summary>
        private void BaseEdit_EditValueChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        #endregion control events

        #region private members

        private void CancelAndClose()
        {
            // Cleared first so OnFormClosing skips the save prompt; edits then exist only in
            // _Project and are dropped with the form.
            IsModified = false;
            Close();
        }

        private void ForceValidation()
        {
            // Walks down nested containers to the innermost focused control.
            var c = ActiveControl;
            while (c is ContainerControl)
            {
                c = (c as ContainerControl).ActiveControl;
            }
            // The mask box is the inner text box of a DevExpress editor, so the owning editor is
            // its parent.
            if (c is TextBoxMaskBox)
            {
                c = c.Parent;
            }
            // Validating pushes the pending text into the bound property, because bindings update
            // on validation by default. HasErrors then sees the value just typed.
            if (c is BaseEdit)
            {
                (c as BaseEdit).DoValidate();
            }
        }

        /// <summary>
        /// Every rule is checked rather than stopping at the first, so all missing fields get
        /// flagged together. Errors from an earlier check are cleared first; the result also
        /// counts errors coming from the bound data source.
        /// </summary>
        private bool HasErrors()
        {
            dxErrorProvider.ClearErrors();
            if (string.IsNullOrWhiteSpace(_Project.Description))
            {
                dxErrorProvider.SetError(txtDescription, string.Format("The {0} field is required.", lblDescription.Text));
            }
            if (string.IsNullOrWhiteSpace(_Project.DestinationFolder))
            {
                dxErrorProvider.SetError(txtDestinationFolder, string.Format("The {0} field is required.", lblDestinationFolder.Text));
            }
            // Zero means no database type was picked.
            if (_Project.DatabaseTypeFK == 0)
            {
                dxErrorProvider.SetError(cboDatabaseTypeFK, string.Format("The {0} field is required.", lblDatabaseTypeFK.Text));
            }
            if (string.IsNullOrWhiteSpace(_Project.DatabaseName))
            {
                dxErrorProvider.SetError(txtDatabaseName, string.Format("The {0} field is required.", lblDatabaseName.Text));
            }
            if (string.IsNullOrWhiteSpace(_Project.ConnectionString))
            {
                dxErrorProvider.SetError(txtConnectionString, string.Format("The {0} field is required.", lblConnectionString.Text));
            }
            if (string.IsNullOrWhiteSpace(_Project.Namespace))
            {
                dxErrorProvider.SetError(txtNamespace, string.Format("The {0} field is required.", lblNamespace.Text));
            }
            // The spin editor starts at 0, so a new project is flagged until a number of 1 or more
            // is entered.
            if (_Project.MigrationNo < 1)
            {
                dxErrorProvider.SetError(spnMigrationNo, string.Format("The {0} field must be greater than 0.", lblMigrationNo.Text));
            }
            if (string.IsNullOrWhiteSpace(_Project.ClassName))
            {
                dxErrorProvider.SetError(txtClassName, string.Format("The {0} field is required.", lblClassName.Text));
            }
            return dxErrorProvider.HasErrors;
        }

        private void InitializeData(int? projectPK)
        {
            // The business object is disposed as soon as the project is read.
            using (var bo = new ProjectBusinessObject())
            {
                _Project = bo.GetProject(projectPK) ?? ProjectBusinessObject.NewProject();
            }
        }

        private void InitializeControlsDataBinding()
        {
            // Property names are plain strings, so a misspelled name fails only at run time.
            txtProjectPK.DataBindings.Add("EditValue", _Project, "ProjectPK");
            txtDescription.DataBindings.Add("EditValue", _Project, "Description");
            txtDestinationFolder.DataBindings.Add("EditValue", _Project, "DestinationFolder");
            cboDatabaseTypeFK.DataBindings.Add("EditValue", _Project, "DatabaseTypeFK");
            txtDatabaseName.DataBindings.Add("EditValue", _Project, "DatabaseName");
            txtConnectionString.DataBindings.Add("EditValue", _Project, "ConnectionString");
            txtNamespace.DataBindings.Add("EditValue", _Project, "Namespace");
            spnMigrationNo.DataBindings.Add("EditValue", _Project, "MigrationNo");
            txtProfile.DataBindings.Add("EditValue", _Project, "Profile");
            txtClassName.DataBindings.Add("EditValue", _Project, "ClassName");
            txtTags.DataBindings.Add("EditValue", _Project, "Tags");
        }

        private void InitializeControlsValidation()
        {
            // Only direct children of top-level group controls are hooked; editors placed
            // elsewhere do not mark the form modified.
            var groupControls = Controls.OfType<GroupControl>();
            foreach (var groupControl in groupControls)
            {
                var controls = groupControl.Controls;
                foreach (Control control in controls)
                {
                    if (control is BaseEdit)
                    {
                        (control as BaseEdit).EditValueChanged += BaseEdit_EditValueChanged;
                    }
                }
            }
        }

        private void InitializeErrorProvider()
        {
            // Must run after InitializeData, since it reads _Project.
            dxErrorProvider.DataSource = _Project;
        }

        private void InitializeControl_DatabaseType()
        {
            using (var bo = new DatabaseTypeBusinessObject())
            {
                // ToList reads every row before the business object is disposed.
                var databaseTypes = bo.GetAllDatabaseTypes().ToList();
                DatabaseTypeList = new BindingList<Data.Models.DatabaseType>(databaseTypes);
                cboDatabaseTypeFK.Properties.DataSource = DatabaseTypeList;
            }
            cboDatabaseTypeFK.Properties.DataSource = DatabaseTypeList;
            cboDatabaseTypeFK.Properties.DisplayMember = "Description";
            // DatabaseTypePK is the key stored in the bound DatabaseTypeFK; Description is what
            // the user sees.
            cboDatabaseTypeFK.Properties.ValueMember = "DatabaseTypePK";
            var lookupColumnCollection = cboDatabaseTypeFK.Properties.Columns;
            lookupColumnCollection.Add(new LookUpColumnInfo("Description", 0));
            lookupColumnCollection.Add(new LookUpColumnInfo("Inactive", 0));
            cboDatabaseTypeFK.Properties.BestFitMode = BestFitMode.BestFitResizePopup;
            cboDatabaseTypeFK.Properties.SearchMode = SearchMode.AutoComplete;
            // Column 0 is Description, so typing auto-completes on the description.
            cboDatabaseTypeFK.Properties.AutoSearchColumnIndex = 0;
        }

        /// <summary>
        /// Quotes a value for a Windows command line inside double quotes; null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value ?? string.Empty;
            }
            // Backslashes before a quote are doubled and the quote is escaped, so a\"b becomes
            // a\\\"b.
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they don't escape RunNow's closing quote, so
            // C:\dir\ becomes C:\dir\\.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        #endregion private members

        #region override members

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Only a close started by the user with pending edits prompts; No falls through and
            // lets the form close without saving.
            if (e.CloseReason == CloseReason.UserClosing && IsModified)
            {
                // Button3 makes Cancel the default, so pressing Enter keeps the form open.
                var dialogResult = MessageBox.Show(this, "Save Changes?", "Close", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        // If SaveAndClose fails validation or the save throws, the project stays
                        // modified and the close is cancelled.
                        SaveAndClose();
                        e.Cancel = IsModified;
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }
        #endregion override members

        private void RunNow(string description)
        {
            // The executable is found by name alone. With shell execute and ErrorDialog, a failed
            // start shows a system error dialog owned by this form.
            var psi = new ProcessStartInfo
            {
                FileName = "zalvitia.console.exe",
                UseShellExecute = true,
                ErrorDialog = true,
                ErrorDialogParentHandle = Handle,
                WindowStyle = ProcessWindowStyle.Normal,
                Arguments = string.Format("--project \"{0}\" --pause", EscapeArgument(description))
            };
            Process.Start(psi);
        }

        private void SaveAndClose()
        {
            // Commits the focused editor's text before the checks read _Project.
            ForceValidation();
            if (HasErrors())
            {
                // No message box here; the error icons beside the fields carry the errors.
                return;
            }
            try
            {
                using (var bo = new ProjectBusinessObject())
                {
                    bo.SaveProject(_Project);
                }
                IsModified = false;
                Close();
            }
            catch (Exception ex)
            {
                // Only the innermost exception's message is shown; the form stays open and
                // IsModified stays true.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                var errorMessage = string.Format("Error: {0}.", ex.Message);
                MessageBox.Show(this, errorMessage, "Save and Close", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SaveAndRun()
        {
            // Same sequence as SaveAndClose, but the form stays open and the console run starts
            // instead.
            ForceValidation();
            if (HasErrors())
            {
                return;
            }
            try
            {
                using (var bo = new ProjectBusinessObject())
                {
                    bo.SaveProject(_Project);
                }
                IsModified = false;
                // Runs with the description just saved.
                RunNow(_Project.Description);
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                var errorMessage = string.Format("Error: {0}.", ex.Message);
                MessageBox.Show(this, errorMessage, "Save and Run", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cmdTestDatabaseSettings_Click(object sender, EventArgs e)
        {
            using (var view = new ProcessStatus())
            {
                view.Text = "Test Database Settings";
                // Events are wired before RunWorkerAsync so no progress report is missed. The
                // worker gets the in-memory project, including unsaved and unvalidated edits.
                using (var viewModel = new Console.TestDatabaseSettings())
                {
                    view.Cancel += viewModel.Cancel;
                    viewModel.ProgressChanged += view.ProgressChanged;
                    viewModel.RunWorkerCompleted += view.RunWorkerCompleted;
                    viewModel.RunWorkerAsync(_Project);
                }
                // Modal, so the form waits here until the status dialog closes.
                view.ShowDialog(this);
            }
        }

        private void cmdTestProjectSettings_Click(object sender, EventArgs e)
        {
            using (var view = new ProcessStatus())
            {
                view.Text = "Test Project Settings";
                using (var viewModel = new Console.TestProjectSettings())
                {
                    view.Cancel += viewModel.Cancel;
                    viewModel.ProgressChanged += view.ProgressChanged;
                    viewModel.RunWorkerCompleted += view.RunWorkerCompleted;
                    // Gets the same in-memory project as the database test.
                    viewModel.RunWorkerAsync(_Project);
                }
                view.ShowDialog(this);
            }
        }

        private void iCancel_ItemClick(object sender, ItemClickEventArgs e)
        {
            CancelAndClose();
        }

        private void iRun_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (IsModified)
            {
                var dialogResult = MessageBox.Show(this, "Save Changes?", "Run Now", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        SaveAndRun();
                        break;

                    case DialogResult.No:
                        // Rereads the saved record and runs with its description, ignoring unsaved
                        // edits; if none is found, ?. yields null and EscapeArgument passes an
                        // empty value.
                        using (var bo = new ProjectBusinessObject())
                        {
                            RunNow(bo.GetProject(_Project.ProjectPK)?.Description);
                        }
                        break;

                    case DialogResult.Cancel:
                        break;
                }
            }
            else
            {
                // Nothing has changed, so the current description matches what is stored.
                RunNow(_Project.Description);
            }
        }

        private void iSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Goes through the same validation and save as the Yes answer in OnFormClosing.
            SaveAndClose();
        }
    }
}
