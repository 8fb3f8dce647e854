/*
 * Picture box that defers size-change handling to the UI message loop once its window handle
 * exists.
 */
using System;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC.Controls;

public class ResizablePictureBox : PictureBox
{
    protected override void OnSizeChanged(EventArgs e)
    {
        // BeginInvoke needs a created handle, so earlier size changes are handled inline.
        if (IsHandleCreated)
        {
            BeginInvoke((MethodInvoker)(() => base.OnSizeChanged(e)));
            return;
        }

        base.OnSizeChanged(e);
    }
}
