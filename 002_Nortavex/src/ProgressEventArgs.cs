using System;
using Nortavex;

namespace Nortavex
{
    /// <summary>
    /// Encapsulates progress event args.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private readonly string m_Text;
        private LocalizableMessage m_Message;
        private readonly double m_Percent;
        private readonly Int32 m_Current;
        private readonly Int32 m_UpperBound;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="percent">Percentage.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(double percent, string message)
        {
            m_Text = message;
            m_Percent = percent;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="percent">Percentage.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(double percent, LocalizableMessage message)
        {
            m_Message = message;
            // Text is rendered once here with the default translator; later changes to the message
            // parameters do not update Message.
            m_Text = message.GetDefaultMessage();
            m_Percent = percent;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="current">Current iteration.</param>
        /// <param name="upperBound">Total number of iterations.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(int current, int upperBound, string message)
            : this(upperBound > 0 ? (double)current / upperBound : 0, message)
        {
            this.m_Current = current;
            this.m_UpperBound = upperBound;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="current">Current iteration.</param>
        /// <param name="upperBound">Total number of iterations.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(int current, int upperBound, LocalizableMessage message)
            : this(upperBound > 0 ? (double)current / upperBound : 0, message)
        {
            this.m_Current = current;
            this.m_UpperBound = upperBound;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="current">Current iteration.</param>
        /// <param name="upperBound">Total number of iterations.</param>
        /// <param name="percent">Percentage.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(int current, int upperBound, double percent, string message)
            : this(percent, message)
        {
            this.m_Current = current;
            this.m_UpperBound = upperBound;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="current">Current iteration.</param>
        /// <param name="upperBound">Total number of iterations.</param>
        /// <param name="percent">Percentage.</param>
        /// <param name="message">Progress text.</param>
        public ProgressEventArgs(int current, int upperBound, double percent, LocalizableMessage message)
            : this(percent, message)
        {
            this.m_Current = current;
            this.m_UpperBound = upperBound;
        }

        /// <summary>
        /// Progress text.
        /// </summary>
        public string Message
        {
            get { return m_Text; }
        }

        /// <summary>
        /// Progress text.
        /// </summary>
        public LocalizableMessage LocalizableMessage
        {
            get
            {
                if (m_Message == null)
                {
                    // Built on first access from the plain text as a format without key;
                    // placeholders in that text would be expanded on rendering.
                    m_Message = new LocalizableMessage(null, m_Text);
                }
                return m_Message;
            }
        }

        /// <summary>
        /// Current event.
        /// </summary>
        public int Current { get { return m_Current; } }

        /// <summary>
        /// Upper bound event.
        /// </summary>
        public int UpperBound { get { return m_UpperBound; } }

        /// <summary>
        /// Percent.
        /// </summary>
        public double Percent { get { return m_Percent; } }

        /// <summary>
        /// State.
        /// </summary>
        public Object State { get { return null; } }
    }
}
