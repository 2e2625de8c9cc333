/*
 * Embeds a WinForms control in a native window and keeps it aligned with a second native window by
 * subclassing that window's procedure. SetParent reparents the control, records the handles and
 * installs the hook. After that, each WM_SIZE with a restored or maximized type moves the control
 * to the region's offset and resizes it to the reported client size. Every message is then passed
 * on to the previous procedure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace PInvoke
{
    public abstract class ControlProxy<T> where T : Control
    {
        private IntPtr WindowHwnd
        {
            get;
            set;
        }
        private IntPtr CWindowHwnd
        {
            get;
            set;
        }
        private IntPtr RegionHwnd
        {
            get;
            set;
        }

        // サブクラス化用
        private PInvoker.WndProcDelegate NewRegionWndProc;
        private IntPtr OldRegionWndProc;

        public T Control { get; set; }

        public ControlProxy(T control)
        {
            Control = control;
        }

        /// <summary>
        /// whwnd becomes the control's parent and rhwnd is the window it tracks. The hook is
        /// installed only on the first call.
        /// </summary>
        public void SetParent(int whwnd, int rhwnd)
        {
            PInvoker.SetParent(Control.Handle, whwnd);

            WindowHwnd = new IntPtr(whwnd);
            RegionHwnd = new IntPtr(rhwnd);
            // The region's parent is the origin for the control's offset.
            CWindowHwnd = PInvoker.GetParent(RegionHwnd);

            SetupHooks();
        }

        private void SetupHooks()
        {
            if (NewRegionWndProc == null)
            {
                NewRegionWndProc = SubclassRegionWndProc;

                PInvoker.SetLastErrorEx(0, 0);
                // -4 selects the window procedure (GWL_WNDPROC). A zero result is treated as
                // failure.
                OldRegionWndProc = PInvoker.SetWindowLong(RegionHwnd, -4, NewRegionWndProc);
                if (OldRegionWndProc == IntPtr.Zero)
                {
                    MessageBox.Show("Error=" + Marshal.GetLastWin32Error());
                }
            }
        }

        private IntPtr SubclassRegionWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case 0x05: // WM_SIZE
                    {
                        int type = wParam.ToInt32();
                        switch (type)
                        {
                            // Only SIZE_RESTORED (0) and SIZE_MAXIMIZED (2) reposition the
                            // control.
                            case 0:
                            case 2:
                                {
                                    PInvoker.RECT bounds1 = new PInvoker.RECT();
                                    PInvoker.GetWindowRect(CWindowHwnd, ref bounds1);
                                    PInvoker.RECT bounds2 = new PInvoker.RECT();
                                    PInvoker.GetWindowRect(RegionHwnd, ref bounds2);

                                    Control.Bounds = new System.Drawing.Rectangle();
                                    // Both rects are in screen coordinates. A parent at (100,50)
                                    // and a region at (130,90) give (30,40).
                                    Control.Left = bounds2.Left - bounds1.Left;
                                    Control.Top = bounds2.Top - bounds1.Top;
                                    // Width is lParam's low word and height its high word.
                                    // 0x012C0190 gives 400 by 300.
                                    Control.Width = lParam.ToInt32() & 0xFFFF;
                                    Control.Height = (lParam.ToInt32() & unchecked((int)0xFFFF0000)) >> 16;
                                    break;
                                }
                        }
                        break;
                    }
            }
            // Runs for every message, including handled WM_SIZE, so the region keeps its own
            // behaviour.
            return PInvoker.CallWindowProc(OldRegionWndProc, hWnd, msg, wParam, lParam);
        }
    }
}
