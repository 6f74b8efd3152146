/*
 * A TreeView that drops the left-button double-click message, so the control's default
 * double-click handling never runs.
 */
using System;
using System.Windows.Forms;

namespace CalsaVex.UserControl
{
    public class CustomTreeview : TreeView
    {
        protected override void WndProc(ref Message message)
        {
            const int wmLeftButtonDoubleClick = 0x0203;
            if (message.Msg == wmLeftButtonDoubleClick)
            {
                // Returning here without calling the base procedure marks the message as handled.
                message.Result = IntPtr.Zero; return;
            }
            base.WndProc(ref message);
        }
    }
}
