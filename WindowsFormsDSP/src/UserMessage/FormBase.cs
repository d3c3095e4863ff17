using System.Windows.Forms;

namespace WindowsFormsDSP.UserMessage
{
    /// <summary>
    /// Base of the panels: MessageEvent sends to the owner, MessageProcess receives from it.
    /// </summary>
    public class FormBase : Form, IBaseMsg
    {
        public UserBaseMsgEvent MessageEvent;

        public virtual int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            return 0;
        }
    }
}
