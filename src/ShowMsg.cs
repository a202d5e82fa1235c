/*
 * Shows a message box that closes itself after a timeout in milliseconds. Each call queues a
 * thread-pool job with a CloseState holding the caption and timeout. The job sleeps, looks up a
 * top-level window whose title equals the caption with FindWindow, and closes it with EndDialog,
 * so MessageBox.Show returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// 信息框类
    /// 
    /// </summary>
    public class ShowMsg
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool EndDialog(IntPtr hDlg, out IntPtr nResult);
        /// <summary>
        /// 有过期时间的消息，只能以OK方式返回提示信息
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="timeout">过期时间</param>
        /// <returns></returns>
        public static DialogResult ShowMessageBoxTimeout(string text, string caption, MessageBoxButtons buttons, int timeout)
        {
            // The job is queued before Show because Show blocks until the box closes; the
            // countdown starts at queueing.
            ThreadPool.QueueUserWorkItem(new WaitCallback(CloseMessageBox), new CloseState(caption, timeout));
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult ShowMessageBoxTimeout(string text, string caption, int timeout)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(CloseMessageBox), new CloseState(caption, timeout));
            return MessageBox.Show(text, caption);
        }

        private static void CloseMessageBox(object state)
        {
            CloseState Cs = state as CloseState;
            Thread.Sleep(Cs.Timeout);
            // A null class name matches any top-level window with this title, so another window
            // with the same caption can be closed instead. If the user has already closed the box,
            // no window is found and nothing happens.
            IntPtr WindowHwd = FindWindow(null, Cs.Caption);
            if (WindowHwd != IntPtr.Zero)
            {
                IntPtr result;
                EndDialog(WindowHwd, out result);
            }
        }

    }


    /// <summary>
    /// Read-only pair passed as the object state of QueueUserWorkItem and cast back in
    /// CloseMessageBox.
    /// </summary>
    class CloseState
    {
        private int _Timeout;

        public int Timeout
        {
            get { return _Timeout; }
        }
        private string _Caption;

        public string Caption
        {
            get { return _Caption; }
        }
        public CloseState(string caption, int timeout)
        {
            _Timeout = timeout;
            _Caption = caption;
        }
    }
}
