/*
 * Runs the status dialog for a background worker's settings test. ProgressChanged moves the bar
 * and logs messages. RunWorkerCompleted logs the error or result and swaps Cancel for Close. A
 * Cancel click only raises the Cancel event. With no control box, the dialog waits for Close,
 * which is enabled only after completion.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using ZALVITIA.Console;

namespace ZALVITIA.UI.Forms
{
    /// <summary>
    /// Shows the progress of a settings test that runs as a background worker, and its result.
    /// </summary>
    public partial class ProcessStatus : XtraForm
    {
        #region constructors

        public ProcessStatus()
        {
            InitializeComponent();
        }

        #endregion constructors

        #region events

        public event EventHandler Cancel;

        #endregion events

        #region control events

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // The button is disabled before the event is raised and nothing enables it again, so
            // repeated clicks raise Cancel only once.
            cmdCancel.Enabled = false;
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion control events

        #region worker events

        /// <summary>
        /// A string starts a new line; a UserState continues the current line when Append is set,
        /// as "Passed" and "Failed" do.
        /// </summary>
        public void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports may arrive after the form has been closed and disposed, and touching its
            // controls then would throw ObjectDisposedException.
            if (IsDisposed)
            {
                return;
            }
            prgStatus.Value = e.ProgressPercentage;
            var userState = e.UserState as UserState;
            if (userState != null)
            {
                WriteMessage(userState.Message, userState.Append);
            }
            else if (e.UserState != null)
            {
                WriteMessage(e.UserState.ToString(), false);
            }
        }

        public void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // A result is read only from a run that neither failed nor was cancelled, because
            // RunWorkerCompletedEventArgs.Result throws after an error or a cancel.
            var testResult = e.Error == null && !e.Cancelled ? e.Result as TestResult : null;
            if (e.Error != null)
            {
                WriteMessage(string.Format("Error: {0}", e.Error.Message), false);
            }
            else if (testResult != null)
            {
                var summary = testResult.Status == TestStatus.Failed ? " - " + testResult.Summary : string.Empty;
                WriteMessage(string.Format("Result: {0}{1}", testResult.Status, summary), false);
            }
            cmdCancel.Enabled = false;
            cmdClose.Enabled = true;
        }

        #endregion worker events

        #region private members

        private void WriteMessage(string message, bool append)
        {
            // The first text gets no separator. For example, "Testing connection" followed by an
            // appended "Passed" gives "Testing connection Passed" on one line.
            var separator = txtStatus.TextLength == 0 ? string.Empty : append ? " " : Environment.NewLine;
            txtStatus.AppendText(separator + message);
        }

        #endregion private members
    }
}
