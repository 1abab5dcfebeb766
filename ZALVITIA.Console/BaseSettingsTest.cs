/*
 * A BackgroundWorker base for settings checks. Subclasses override OnDoWork, set
 * MaximumOnDoWorkSteps and TestName, and report each step with a message string or a UserState.
 * The last reported percentage is kept so a failure can be reported at the same point.
 * GetTestStarted creates TestResult if it is absent, and the cancel, fail and pass helpers write
 * into it, so it must exist before they run.
 */
using System;
using System.ComponentModel;

namespace ZALVITIA.Console
{
    public class BaseSettingsTest : BackgroundWorker
    {
        #region Constructor

        /// <summary>
        /// ReportProgress and CancelAsync throw InvalidOperationException unless these two flags
        /// are on.
        /// </summary>
        public BaseSettingsTest()
        {
            MaximumOnDoWorkSteps = 1;
            PercentageCompleted = 0;
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }

        #endregion Constructor

        #region Properties

        public int MaximumOnDoWorkSteps { get; protected set; }

        public int PercentageCompleted { get; protected set; }

        public string TestName { get; set; }

        public TestResult TestResult { get; protected set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// CancelAsync only sets CancellationPending; OnDoWork stops at its next check. Setting
        /// Status also stamps ProcessCompleted, which GetTestCancelled then reuses.
        /// </summary>
        public void Cancel(object sender, EventArgs e)
        {
            CancelAsync();
            TestResult.Status = TestStatus.Cancelled;
            ReportProgress(0, GetTestCancelled());
        }

        /// <summary>
        /// Divides by one more than the step count so the last step stays below 100, leaving 100
        /// for completion. With 2 steps, step 1 gives 1/3 × 100 = 33 and step 2 gives 66.
        /// </summary>
        public int GetPercentProgress(int stepNo)
        {
            return Convert.ToInt32(Math.Truncate(Convert.ToDouble(stepNo) / Convert.ToDouble(MaximumOnDoWorkSteps + 1) * 100d));
        }

        /// <summary>
        /// A completion time that is already set, for example by a Status assignment, is kept, so
        /// the message shows when the test ended.
        /// </summary>
        public string GetTestCancelled()
        {
            if (!TestResult.ProcessCompleted.HasValue)
            {
                TestResult.ProcessCompleted = DateTime.Now;
            }

            return $"{TestName} Cancelled at {TestResult.ProcessCompleted.Value.ToLongTimeString()}";
        }

        public string GetTestCompleted()
        {
            if (!TestResult.ProcessCompleted.HasValue)
            {
                TestResult.ProcessCompleted = DateTime.Now;
            }

            return $"{TestName} Completed at {TestResult.ProcessCompleted.Value.ToLongTimeString()}";
        }

        public string GetTestStarted()
        {
            if (TestResult == null)
            {
                TestResult = new TestResult();
            }

            return $"{TestName} Started at {TestResult.ProcessStarted.ToLongTimeString()}";
        }

        /// <summary>
        /// This hides the base method rather than overriding it, so a call made through a
        /// BackgroundWorker reference does not update PercentageCompleted.
        /// </summary>
        public new void ReportProgress(int percentProgress)
        {
            PercentageCompleted = percentProgress;

            base.ReportProgress(percentProgress);
        }

        public void ReportProgress(int percentProgress,
                                   string userState)
        {
            PercentageCompleted = percentProgress;

            base.ReportProgress(percentProgress,
                                userState);
        }

        public void ReportProgress(int percentProgress,
                                   UserState userState)
        {
            PercentageCompleted = percentProgress;

            base.ReportProgress(percentProgress,
                                userState);
        }

        /// <summary>
        /// Reuses the last recorded percentage so the Failed mark, with Append set, belongs to the
        /// step that was running.
        /// </summary>
        public void TestFailed(string trSummary)
        {
            ReportProgress(PercentageCompleted,
                           new UserState("Failed", true));
            TestResult.Status = TestStatus.Failed;
            TestResult.Summary = trSummary;
        }

        public void TestPassed()
        {
            TestResult.Status = TestStatus.Passed;
        }

        #endregion Methods
    }
}
