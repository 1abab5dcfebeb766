/*
 * Records one test run. The start time is taken at construction, and every Status assignment also
 * stamps ProcessCompleted with the current time, so the completion time follows the last status
 * change unless it is set again later. Status starts as Running.
 */
using System;

namespace ZALVITIA.Console
{
    public class TestResult
    {
        #region Fields

        protected TestStatus status = TestStatus.Running;

        #endregion Fields

        #region Constructor

        public TestResult()
        {
            ProcessStarted = DateTime.Now;
        }

        #endregion Constructor

        #region Properties

        public DateTime? ProcessCompleted { get; set; }

        public DateTime ProcessStarted { get; set; }

        public TestStatus Status
        {
            get { return status; }
            set
            {
                ProcessCompleted = DateTime.Now;
                status = value;
            }
        }

        public string Summary { get; set; }

        #endregion Properties
    }
}
