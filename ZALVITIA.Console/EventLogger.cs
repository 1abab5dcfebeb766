/*
 * Writes messages to the console. LogMessage also appends each message to an in-memory queue,
 * which GetMessageFromQueue returns as one block of text. LogEvent writes only while the queue is
 * empty. Once any LogMessage has run, later LogEvent calls print nothing, because clearQueue
 * empties the queue but then appends the new message.
 */
using System;
using System.Text;

namespace ZALVITIA.Console
{
    internal class EventLogger
    {
        #region Constructor

        public EventLogger()
        {
        }

        public EventLogger(int projectPK)
        {
            ProjectPK = projectPK;
        }

        #endregion Constructor

        #region Fields

        private readonly StringBuilder _messageQueue = new StringBuilder();

        #endregion Fields

        #region Properties

        public int ProjectPK { get; protected set; }

        #endregion Properties

        #region Methods

        public string GetMessageFromQueue()
        {
            return _messageQueue.ToString();
        }

        public void LogEvent(string message)
        {
            if (_messageQueue.Length == 0)
            {
                // The message carries its own newline and WriteLine adds another, so each event is
                // followed by a blank line.
                WriteToConsole($"{message}{Environment.NewLine}");
            }
        }

        public void LogMessage(string message,
                               bool clearQueue = false)
        {
            if (clearQueue)
            {
                _messageQueue.Clear();
            }

            _messageQueue.AppendLine(message);

            WriteToConsole(message);
        }

        private static void WriteToConsole(string message)
        {
            System.Console.WriteLine(message);
        }

        #endregion Methods
    }
}
