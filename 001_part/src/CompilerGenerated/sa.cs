using System;

namespace CompilerGenerated
{
	/// <summary>
	/// The callable type the UnityScript compiler made for methods that take nothing and return
	/// nothing: it wraps one such method, and Call runs it (the arguments are not used). The
	/// player's state table holds one per state, called through Boo.Lang.ICallable.
	/// </summary>
	[Serializable]
	public sealed class sa : Boo.Lang.ICallable
	{
		private readonly Action method;

		public sa(Action method)
		{
			this.method = method;
		}

		public object Call(object[] args)
		{
			method();
			return null;
		}
	}
}
