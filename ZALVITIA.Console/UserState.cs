/*
 * Carries a progress message to ReportProgress listeners. The tests send it with Append set for
 * Passed and Failed marks, and send plain strings for step headings.
 */
namespace ZALVITIA.Console
{
    public class UserState
    {
        #region Constructor

        public UserState(string message)
        {
            Message = message;
        }

        public UserState(string message,
                         bool append)
        {
            Append = append;
            Message = message;
        }

        #endregion Constructor

        #region Properties

        public bool Append { get; set; }

        public string Message { get; set; }

        #endregion Properties
    }
}
