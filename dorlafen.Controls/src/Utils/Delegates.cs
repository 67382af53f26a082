namespace dorlafen.Controls.Utils
{
	/// <summary>
	/// Work run on a worker thread by WaitFormHelper and ThreadFunc; the number is the count of
	/// arguments.
	/// </summary>
	public delegate void ThreadFuncDelegate();
	public delegate void ThreadFuncDelegate1<T0>(T0 p0);
	public delegate void ThreadFuncDelegate2<T0, T1>(T0 p0, T1 p1);
	public delegate void ThreadFuncDelegate3<T0, T1, T2>(T0 p0, T1 p1, T2 p2);
	public delegate void ThreadFuncDelegate4<T0, T1, T2, T3>(T0 p0, T1 p1, T2 p2, T3 p3);
	public delegate void ThreadFuncDelegate5<T0, T1, T2, T3, T4>(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4);
	public delegate void ThreadFuncDelegate6<T0, T1, T2, T3, T4, T5>(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);
	public delegate void ThreadFuncDelegate7<T0, T1, T2, T3, T4, T5, T6>(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6);

	public delegate void ObjectHandler(object obj);
	public delegate void EmptyHandler();
	public delegate void BoolHandler(bool fValue);

	public interface IAction
	{
		void Run();
	}
}
