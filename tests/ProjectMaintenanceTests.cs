/*
 * Opens the ProjectMaintenance window on a project saved in a fresh Store and works it as a user
 * would. Shop saves a complete project, Find locates controls by name, Type fills an editor, Click
 * presses a toolbar button by caption, and Answer closes the next modal box. Each test builds the
 * Store before the form, so DataDirectory already points at that store when the form loads. The
 * tests check loading, validation and saving, running without saving, and the Test button's status
 * window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using Xunit;
using ZALVITIA.Console;
using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;
using ZALVITIA.UI.Forms;

namespace ZALVITIA.Tests
{
    /// <summary>
    /// Drives the window through its controls, found by name, under Xvfb. Profile and Tags stay
    /// null, as a user leaves them.
    /// </summary>
    public class ProjectMaintenanceTests
    {
        /// <summary>
        /// Returns the same object after saving, so its ProjectPK can open the form; DatabaseTypeFK
        /// 1 is the seeded SQL Server type.
        /// </summary>
        private static Project Shop(Store store)
        {
            return store.Save(new Project { Description = "Shop", DestinationFolder = store.Folder, DatabaseTypeFK = 1, DatabaseName = "shop", ConnectionString = "Server=.;Database=shop", Namespace = "Shop.Migrations", MigrationNo = 3, ClassName = "Step3" });
        }

        /// <summary>
        /// Searches nested controls too; Single throws when the name is missing or repeated, so a
        /// renamed control fails the test at once.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        // Types as a user does: focus, text, then focus moves on.
        private static void Type(Form form, string name, string text)
        {
            // SpinEdit derives from TextEdit, so spnMigrationNo is typed the same way; the text
            // goes into the inner MaskBox as keyboard input would.
            var edit = Find<TextEdit>(form, name);
            edit.MaskBox.Focus();
            edit.MaskBox.Text = text;
            Application.DoEvents();
        }

        private static void Click(Form form, string caption)
        {
            // Only BarDockControls directly on the form are searched; the caption must match
            // exactly one button, whose handler runs synchronously before DoEvents.
            var strips = form.Controls.OfType<BarDockControl>().SelectMany(d => d.Controls.OfType<ToolStrip>());
            strips.SelectMany(s => s.Items.OfType<ToolStripButton>()).Single(b => b.Text == caption).PerformClick();
            Application.DoEvents();
        }

        // Answers the next message box as a user does.
        private static void Answer(DialogResult answer)
        {
            // The box blocks the calling code while shown, so the answer comes from a WinForms
            // timer ticking every 100 ms on the box's own message loop. Call it before the action
            // that shows the box; disposing the timer on the first hit answers only once.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box != null)
                {
                    timer.Dispose();
                    box.DialogResult = answer;
                }
            };
            timer.Start();
        }

        [Fact]
        public void StoredProjectIsShownInTheEditors()
        {
            using (var store = new Store())
            using (var form = new ProjectMaintenance(Shop(store).ProjectPK))
            {
                // Show and then DoEvents let the form's load run so the editors hold the stored
                // values before they are read.
                form.Show();
                Application.DoEvents();
                Assert.Equal("Shop", Find<TextEdit>(form, "txtDescription").Text);
                Assert.Equal(store.Folder, Find<TextEdit>(form, "txtDestinationFolder").Text);
                Assert.Equal("SQL Server", Find<LookUpEdit>(form, "cboDatabaseTypeFK").Text);
                // The lookup shows the description but holds the key, 1.
                Assert.Equal(1, Find<LookUpEdit>(form, "cboDatabaseTypeFK").EditValue);
                // SpinEdit values are decimal, hence 3m.
                Assert.Equal(3m, Find<SpinEdit>(form, "spnMigrationNo").EditValue);
            }
        }

        [Fact]
        public void SaveAndCloseFlagsBlankFieldsThenSavesTheChanges()
        {
            using (var store = new Store())
            using (var form = new ProjectMaintenance(Shop(store).ProjectPK))
            {
                // The error provider is a private field, read by reflection to see the per-field
                // messages.
                var errors = (DXErrorProvider)typeof(ProjectMaintenance).GetField("dxErrorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Show();
                Application.DoEvents();
                Type(form, "txtDescription", "");
                Type(form, "txtDestinationFolder", " ");
                Click(form, "Save and Close");

                // Validation failed, so the form stays open; the whitespace-only folder is flagged
                // just as the empty description is.
                Assert.True(form.Visible);
                Assert.Equal("The Description field is required.", errors.GetError(Find<TextEdit>(form, "txtDescription")));
                Assert.Equal("The Destination Folder field is required.", errors.GetError(Find<TextEdit>(form, "txtDestinationFolder")));
                Assert.Equal("", errors.GetError(Find<TextEdit>(form, "txtNamespace")));
                using (var bo = new ProjectBusinessObject())
                {
                    // The stored project still has its old description, so the failed save wrote
                    // nothing.
                    Assert.Equal("Shop", bo.GetProject("Shop").Description);
                }

                // Closing with unsaved edits raises a box; answering Yes leaves the form open, as
                // the next assert requires.
                Answer(DialogResult.Yes);
                form.Close();
                Assert.True(form.Visible);

                var output = Path.Combine(store.Folder, "out");
                Type(form, "txtDescription", "Shop 2");
                Type(form, "txtDestinationFolder", output);
                Type(form, "spnMigrationNo", "4");
                Click(form, "Save and Close");

                // A valid save hides the form and stores the new description, folder and number 4.
                Assert.False(form.Visible);
                using (var bo = new ProjectBusinessObject())
                {
                    var project = bo.GetProject("Shop 2");
                    Assert.Equal(output, project.DestinationFolder);
                    Assert.Equal(4, project.MigrationNo);
                }
            }
        }

        [Fact]
        public void RunWithoutSavingRunsTheStoredProject()
        {
            // The second Store sets DataDirectory last, so the added type and the project go to
            // the store in the common data folder; the first supplies only a temporary folder for
            // the database file and the output.
            using (var source = new Store())
            using (var store = new Store(true))
            {
                using (var db = new zalvitiaEntities())
                {
                    // In the seeded store this type gets key 2, which the project below relies on.
                    db.DatabaseTypes.Add(new DatabaseType { Description = "SQL Server Compact", SchemaReader = "SqlServerCe" });
                    db.SaveChanges();
                }
                var file = Path.Combine(source.Folder, "Shop.sdf");
                SchemaTests.MakeShopDatabase(file);
                var project = store.Save(new Project { Description = "Shop", DestinationFolder = source.Folder, DatabaseTypeFK = 2, DatabaseName = "Shop", ConnectionString = "Data Source=" + file, Namespace = "Shop", MigrationNo = 1, ClassName = "Step1" });
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                using (var form = new ProjectMaintenance(project.ProjectPK))
                {
                    form.Show();
                    Application.DoEvents();
                    Type(form, "txtDescription", "Shop 2");
                    Type(form, "txtNamespace", "Shop");
                    // Answering No to the box that Run raises runs the stored settings without
                    // saving the edits.
                    Answer(DialogResult.No);
                    Click(form, "Run");

                    var migration = Path.Combine(source.Folder, "Step1.cs");
                    // The run finishes in the background, so the file is polled for up to 600 ×
                    // 100 ms, 60 seconds.
                    for (var wait = 0; wait < 600 && !File.Exists(migration); wait++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.True(File.Exists(migration));
                    // Step1 comes from the stored ClassName, and the editor still shows the
                    // unsaved "Shop 2".
                    Assert.Equal("Shop 2", Find<TextEdit>(form, "txtDescription").Text);
                }
            }
        }

        // Runs the test as the Test button does and presses Close when it is done.
        private static string RunInProcessStatus(string folder)
        {
            // BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the context
            // current at RunWorkerAsync, so this puts them on this thread's message loop, which
            // ShowDialog runs.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var view = new ProcessStatus())
            {
                using (var viewModel = new TestProjectSettings())
                {
                    view.Cancel += viewModel.Cancel;
                    viewModel.ProgressChanged += view.ProgressChanged;
                    viewModel.RunWorkerCompleted += view.RunWorkerCompleted;
                    // Pressing Close on completion lets ShowDialog return without user input.
                    viewModel.RunWorkerCompleted += (s, e) => Find<Button>(view, "cmdClose").PerformClick();
                    viewModel.RunWorkerAsync(new Project { DestinationFolder = folder });
                }
                view.ShowDialog();
                // After completion Cancel must be disabled.
                Assert.False(Find<Button>(view, "cmdCancel").Enabled);
                return Find<TextBox>(view, "txtStatus").Text;
            }
        }

        [Fact]
        public void ProjectSettingsTestShowsPassedOrFailedWithTheReason()
        {
            using (var store = new Store())
            {
                // An existing folder passes both checks; a missing one fails at the first check
                // with its path in the reason.
                var passed = RunInProcessStatus(store.Folder);
                Assert.Contains("Testing Local Folder... Passed", passed);
                Assert.Contains("Testing Delete Access... Passed", passed);
                Assert.EndsWith("Result: Passed", passed);

                var missing = Path.Combine(store.Folder, "missing");
                var failed = RunInProcessStatus(missing);
                Assert.Contains("Testing Local Folder... Failed", failed);
                Assert.EndsWith("Result: Failed - Folder Does Not Exist: " + missing, failed);
            }
        }
    }
}
