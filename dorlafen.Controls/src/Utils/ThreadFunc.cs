/*
 * Packages a delegate and zero to seven arguments into IAction objects whose parameterless Run
 * calls the delegate, so a thread runner can start the work without knowing its signature. The
 * arguments are captured when the object is built, stored in an object array, and cast back to
 * their type parameters in Run. Run has no catch, so an exception from the delegate, including one
 * from a null delegate, propagates to whoever calls Run.
 */
namespace dorlafen.Controls.Utils
{
    public class ThreadFunc : IAction
    {
        private ThreadFuncDelegate _func;

        public ThreadFunc(ThreadFuncDelegate func)
        {
            _func = func;
        }

        /// <summary>
        /// Nothing is captured besides the delegate, so no argument array is needed.
        /// </summary>
        public void Run()
        {
            _func();
        }
    }

    public class ThreadFunc1<T0> : IAction
    {
        private ThreadFuncDelegate1<T0> _func;

        private object[] _objects;

        public ThreadFunc1(ThreadFuncDelegate1<T0> func, T0 p0)
        {
            _func = func;         
            // Value-type arguments are boxed here, so Run sees their values as they were at
            // construction. For reference types only the reference is stored, and later changes to
            // the object are seen.
            _objects = new object[] { p0 };
        }


        public void Run()
        {
            // The cast cannot fail, since the element was stored from a T0 parameter; for a value
            // type it unboxes the stored copy.
            _func((T0)_objects[0]);
        }
    }

    public class ThreadFunc2<T0, T1> : IAction
    {
        private ThreadFuncDelegate2<T0, T1> _func;

        private object[] _objects;

        public ThreadFunc2(ThreadFuncDelegate2<T0, T1> func, T0 p0, T1 p1)
        {
            _func = func;
            _objects = new object[] { p0, p1 };
        }
        

        public void Run()
        {
            // Each index matches the constructor's parameter order, so indices and type parameters
            // must stay in step when these classes change; the same holds for the larger versions
            // below.
            _func((T0)_objects[0],(T1)_objects[1]);
        }
    }

    public class ThreadFunc3<T0, T1, T2> : IAction
    {
        private ThreadFuncDelegate3<T0, T1, T2> _func;

        private object[] _objects;

        public ThreadFunc3(ThreadFuncDelegate3<T0, T1, T2> func, T0 p0, T1 p1, T2 p2)
        {
            _func = func;
            _objects = new object[] { p0, p1, p2 };
        }

        public void Run()
        {
            _func((T0)_objects[0], (T1)_objects[1], (T2)_objects[2]);
        }
    }


    public class ThreadFunc4<T0, T1, T2, T3> : IAction
    {
        private ThreadFuncDelegate4<T0, T1, T2, T3> _func;

        private object[] _objects;

        public ThreadFunc4(ThreadFuncDelegate4<T0, T1, T2, T3> func, T0 p0, T1 p1, T2 p2, T3 p3)
        {
            _func = func;
            _objects = new object[] { p0, p1, p2, p3 };
        }

        public void Run()
        {
            _func((T0)_objects[0], (T1)_objects[1], (T2)_objects[2],(T3)_objects[3]);
        }
    }

    public class ThreadFunc5<T0, T1, T2, T3, T4> : IAction
    {
        private ThreadFuncDelegate5<T0, T1, T2, T3, T4> _func;

        private object[] _objects;

        public ThreadFunc5(ThreadFuncDelegate5<T0, T1, T2, T3, T4> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            _func = func;
            _objects = new object[] { p0, p1, p2, p3, p4 };
        }

        /// <summary>
        /// Run may be called more than once, and each call reuses the same captured arguments.
        /// </summary>
        public void Run()
        {
            _func((T0)_objects[0], (T1)_objects[1], (T2)_objects[2], (T3)_objects[3], (T4)_objects[4]);
        }
    }

    public class ThreadFunc6<T0, T1, T2, T3, T4, T5> : IAction
    {
        private ThreadFuncDelegate6<T0, T1, T2, T3, T4, T5> _func;

        private object[] _objects;

        public ThreadFunc6(ThreadFuncDelegate6<T0, T1, T2, T3, T4, T5> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            _func = func;
            _objects = new object[] { p0, p1, p2, p3, p4, p5 };
        }

        public void Run()
        {
            _func((T0)_objects[0], (T1)_objects[1], (T2)_objects[2], (T3)_objects[3], (T4)_objects[4], (T5)_objects[5]);
        }
    }

    public class ThreadFunc7<T0, T1, T2, T3, T4, T5, T6> : IAction
    {
        private ThreadFuncDelegate7<T0, T1, T2, T3, T4, T5, T6> _func;

        private object[] _objects;

        public ThreadFunc7(ThreadFuncDelegate7<T0, T1, T2, T3, T4, T5, T6> func, T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6)
        {
            _func = func;
            _objects = new object[] { p0, p1, p2, p3, p4, p5, p6 };
        }

        public void Run()
        {
            _func((T0)_objects[0], (T1)_objects[1], (T2)_objects[2], (T3)_objects[3], (T4)_objects[4], (T5)_objects[5], (T6)_objects[6]);
        }
    }
}
