/*
 * Blocks the calling thread, polling every 5 ms until the last pack in list reaches EndResponse.
 * It then collects the name, code and message of every pack with a non-zero Error and passes them
 * to showMsg. When no pack has an error, a success notice is sent only if the calling thread is
 * named "Fresh".
 */
using System.Collections.Generic;
using System.Threading;
using WindowsFormsDSP.Communication;
namespace WindowsFormsDSP
{
    public class WaitEnd
    {
        public ShowMsg showMsg;
        public List<Pack> list = null;
        public void Wait()
        {
            if (list == null || list.Count == 0)
                return;

            // A null first entry also skips the wait.
            if (list[0] == null)
                return;

            Pack pk = list[list.Count - 1];
            // Only the last pack's status is polled, and the loop has no other exit.
            while (pk.Status != PackStatus.EndResponse)
            {
                Thread.Sleep(5);
            }
            string msg = "";
            foreach (var item in list)
            {
                if (item.Error != 0)
                {
                    msg += item.name + " " + item.Error+ " " + item.message;
                }
            }
            if (string.IsNullOrEmpty(msg))
            {
                if (Thread.CurrentThread.Name == "Fresh")
                {
                    showMsg?.Invoke(Thread.CurrentThread.Name + " is Suc.");
                }
            }
            else
                showMsg?.Invoke(msg);
        }

    }
}
