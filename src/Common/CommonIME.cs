/*
 * Shows or hides the device's soft input panel through one shared InputPanel instance, and
 * declares two native window functions from coredll.dll. Open_IME and Close_IME only set the
 * panel's Enabled flag, so they can be called repeatedly and in any order. FindWindow and
 * MoveWindow are static and never touch the panel.
 */
using System;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;

namespace pelterio.Common
{
    class CommonIME
    {
        /// <summary>
        /// 输入面板类
        /// </summary>
        public InputPanel oInputPanel = new InputPanel();

        /// <summary>
        /// 打开输入法
        /// </summary>
        /// <param name="sImeName">输入法名称</param>
        public void Open_IME(string sImeName)
        {
            oInputPanel.Enabled = true;
        }

        /// <summary>
        /// 关闭输入法
        /// </summary>
        public void Close_IME()
        {
            oInputPanel.Enabled = false;
        }


        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("coredll.dll")]
        public static extern bool MoveWindow(
                        IntPtr hWnd, // handle to window
                        int X, // horizontal position
                        int Y, // vertical position
                        int nWidth, // width
                        int nHeight, // height
                        bool bRepaint // repaint flag
                       );
    }
}
