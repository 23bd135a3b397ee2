/*
 * Defines the event data and delegate signatures for command execution, document pin changes and a
 * parameterless update notification.
 */
namespace Autodesk.DesignReview.Core
{
    using System;

    /// <summary>
    /// The only constructor overwrites both fields, so the empty-string and zero initial values
    /// never survive; handlers may still change them through the setters.
    /// </summary>
    public class ExecuteCommandEventArgs : EventArgs
    {
        private string m_commandID = string.Empty;
        private int m_commandIndex = 0;

        public ExecuteCommandEventArgs(string id, int index)
        {
            m_commandID = id;
            m_commandIndex = index;
        }

        public string CommandID
        {
            get { return m_commandID; }
            set { m_commandID = value; }
        }

        public int CommandIndex
        {
            get { return m_commandIndex; }
            set { m_commandIndex = value; }
        }
    }

    /// <summary>
    /// Read-only after construction, because the constructor sets both values and no setters exist.
    /// </summary>
    public class DocumentItemPinChangedEventArgs : EventArgs
    {
        private string m_documentName;
        private bool m_isPinned;

        public string DocumentName { get { return m_documentName; } }
        public bool IsPinned { get { return m_isPinned; } }

        public DocumentItemPinChangedEventArgs(string docName, bool isPinned)
        {
            m_documentName = docName;
            m_isPinned = isPinned;
        }
    }

    public delegate void DocumentItemPinChangedEventHandler(object sender, DocumentItemPinChangedEventArgs e);
    public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);
    /// <summary>
    /// Unlike the other two delegates, this one passes neither a sender nor event data.
    /// </summary>
    public delegate void UpdateQATEventHandler();
}
