/*
 * Checks a project's destination folder in three steps on a background thread: the folder must
 * exist, a fixed-name test file must be creatable in it, and that file must be deletable. The
 * Project arrives as the worker argument and the TestResult leaves as the worker result. Each step
 * posts a heading at its percentage, checks for cancellation, then posts a Passed mark at the same
 * percentage. Any exception marks the test Failed with the innermost message.
 */
using System;
using System.ComponentModel;
using System.IO;

using ZALVITIA.Data.Models;

namespace ZALVITIA.Console
{
    public class TestProjectSettings : BaseSettingsTest
    {
        #region Constructor

        public TestProjectSettings()
        {
            // Three steps make GetPercentProgress divide by 4, so the steps report 25, 50 and 75
            // before the final 100.
            MaximumOnDoWorkSteps = 3;
            TestName = "Project Settings Test";
        }

        #endregion Constructor

        #region Methods

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            ReportProgress(0, GetTestStarted());
            TestResult = new TestResult();
            Project p = (Project)e.Argument;

            try
            {
                // Path.Combine throws if DestinationFolder is null, and the outer catch turns that
                // into a failure.
                string testFilePath = Path.Combine(p.DestinationFolder, @"_ZALVITIA.CONSOLE_Test_.TXT");

                // Test Folder

                ReportProgress(GetPercentProgress(1), "Testing Local Folder...");

                if (CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (Directory.Exists(p.DestinationFolder))
                {
                    ReportProgress(GetPercentProgress(1), new UserState("Passed", true));
                }
                else
                {
                    throw new Exception($"Folder Does Not Exist: {p.DestinationFolder}");
                }

                // Test Write Access

                ReportProgress(GetPercentProgress(2), "Testing Write Access...");

                if (CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                try
                {
                    // The using disposes the returned FileStream so the file is closed before the
                    // delete step. File.Create overwrites any existing file with this name.
                    using (File.Create(testFilePath))
                    {
                        ReportProgress(GetPercentProgress(2), new UserState("Passed", true));
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // Test Delete Access

                ReportProgress(GetPercentProgress(3), "Testing Delete Access...");

                if (CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                try
                {
                    File.Delete(testFilePath);
                    ReportProgress(GetPercentProgress(3), new UserState("Passed", true));
                }
                catch (Exception)
                {
                    throw;
                }

                TestPassed();
            }
            catch (Exception ex)
            {
                Exception iEx = ex;
                while (iEx.InnerException != null) iEx = iEx.InnerException;
                TestFailed(iEx.Message);
            }
            finally
            {
                TestResult.ProcessCompleted = DateTime.Now;
                e.Result = TestResult;

                if (TestResult.Status == TestStatus.Passed)
                {
                    ReportProgress(100, GetTestCompleted());
                }
            }
        }

        #endregion Methods
    }
}
