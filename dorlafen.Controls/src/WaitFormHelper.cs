/*
 * Runs a delegate on a worker thread while a modal form is shown and returns once the form closes.
 * Each public Wait wraps the delegate and its arguments in a ThreadFunc object and builds a
 * TheardRun bound to the form, which starts the worker after the form is shown and ends the dialog
 * with Cancel when the work finishes. The private Wait then shows the dialog and afterwards
 * rethrows, on the caller's thread, any exception the worker stored.
 */
using System;
using System.Windows.Forms;

namespace dorlafen.Controls
{
    public class WaitFormHelper
    {
        private static DialogResult Wait(IWin32Window owner, ShowForm form, ITheardRun thread)
        {
            // The TheardRun is built while the arguments are evaluated, before this call, so its
            // handlers are attached before the form can raise AfterShowed.
            DialogResult r = form.ShowDialog(owner);
            // A worker aborted because the form closed first leaves Exception null, so that case
            // returns the dialog result without throwing.
            if (thread.Exception != null)
                throw thread.Exception;
            // This is Cancel when the worker finished first, and otherwise whatever result closed
            // the form.
            return r;
        }

        public static DialogResult Wait(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate func)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc>(form, new Utils.ThreadFunc(func)));
        }

        public static DialogResult Wait<T0>(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate1<T0> func, T0 p0)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc1<T0>>(form, new Utils.ThreadFunc1<T0>(func, p0)));
        }

        public static DialogResult Wait<T0, T1>(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate2<T0,T1> func, T0 p0, T1 p1)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc2<T0,T1>>(form, new Utils.ThreadFunc2<T0,T1>(func, p0, p1)));
        }

        public static DialogResult Wait<T0, T1, T2>(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate3<T0, T1, T2> func, T0 p0, T1 p1, T2 p2)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc3<T0, T1, T2>>(form, new Utils.ThreadFunc3<T0, T1, T2>(func, p0, p1, p2)));
        }

        public static DialogResult Wait<T0, T1, T2, T3>(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate4<T0, T1, T2, T3> func, T0 p0, T1 p1, T2 p2, T3 p3)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc4<T0, T1, T2, T3>>(form, new Utils.ThreadFunc4<T0, T1, T2, T3>(func, p0, p1, p2, p3)));
        }

        public static DialogResult Wait<T0, T1, T2, T3, T4>(IWin32Window owner, ShowForm form, Utils.ThreadFuncDelegate5<T0, T1, T2, T3, T4> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc5<T0, T1, T2, T3, T4>>(form, new Utils.ThreadFunc5<T0, T1, T2, T3, T4>(func, p0, p1, p2, p3, p4)));
        }

        public static DialogResult Wait<T0, T1, T2, T3, T4, T5>(IWin32Window owner, ShowForm form,
            Utils.ThreadFuncDelegate6<T0, T1, T2, T3, T4, T5> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc6<T0, T1, T2, T3, T4, T5>>(form, new Utils.ThreadFunc6<T0, T1, T2, T3, T4, T5>(func, p0, p1, p2, p3, p4, p5)));
        }

        public static DialogResult Wait<T0, T1, T2, T3, T4, T5, T6>(IWin32Window owner, ShowForm form,
            Utils.ThreadFuncDelegate7<T0, T1, T2, T3, T4, T5, T6> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6)
        {
            return Wait(owner, form, new TheardRun<Utils.ThreadFunc7<T0,T1,T2,T3, T4, T5, T6>>(form, new Utils.ThreadFunc7<T0,T1,T2,T3,T4,T5,T6>(func, p0, p1, p2, p3, p4, p5, p6)));
        }
    }
}
