/*
 * Runs on a background thread to check a project's database settings in two steps. First it looks
 * up the project's database type and parses its SchemaReader text into a DatabaseEngine. Then it
 * opens and closes a connection with the project's connection string. The Project arrives as the
 * worker argument and the TestResult leaves as the worker result. Cancellation is checked before
 * each step. Any exception ends the test as Failed with the innermost message.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

using ZALVITIA.Data.BusinessObjects;
using ZALVITIA.Data.Models;

namespace ZALVITIA.Console
{
    public class TestDatabaseSettings : BaseSettingsTest
    {
        #region Constructor

        public TestDatabaseSettings()
        {
            MaximumOnDoWorkSteps = 2;
            TestName = "Database Settings Test";
        }

        #endregion Constructor

        #region Methods

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            ReportProgress(0, GetTestStarted());
            // Replaces the TestResult made inside GetTestStarted, so ProcessStarted is taken again
            // here.
            TestResult = new TestResult();
            Project p = (Project)e.Argument;

            try
            {
                // Determine Database Engine

                ReportProgress(GetPercentProgress(1), "Getting Database Type...");

                if (CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                DatabaseEngine de;
                using (DatabaseTypeBusinessObject dtbo = new DatabaseTypeBusinessObject())
                {
                    DatabaseType dt = dtbo.GetDatabaseType(p.DatabaseTypeFK);
                    if (dt is null)
                        throw new Exception("Get DatabaseTypeBusinessObject.DatabaseType() Failed");
                    de = (DatabaseEngine)Enum.Parse(typeof(DatabaseEngine), dt.SchemaReader, true);
                }

                ReportProgress(GetPercentProgress(1), new UserState("Passed", true));

                // Test Connection String

                ReportProgress(GetPercentProgress(2), "Testing Connection String...");

                if (CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // SqlServerCe gets a SqlCeConnection; every other engine value is tried as a SQL
                // Server connection.
                using (System.Data.Common.DbConnection sc = de == DatabaseEngine.SqlServerCe ? (System.Data.Common.DbConnection)new System.Data.SqlServerCe.SqlCeConnection(p.ConnectionString) : new SqlConnection(p.ConnectionString))
                {
                    sc.Open();
                    sc.Close();
                }

                ReportProgress(GetPercentProgress(2), new UserState("Passed", true));

                TestPassed();
            }
            catch (Exception ex)
            {
                // The summary holds the innermost exception's message instead of that of any
                // wrapper.
                Exception iEx = ex;
                while (iEx.InnerException != null) iEx = iEx.InnerException;
                TestFailed(iEx.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns on cancellation. Only a pass
                // gets the 100% completion report; a failure was already reported through
                // TestFailed.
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
