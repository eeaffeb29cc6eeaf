using System;

namespace BelleRo.Utilities
{
	/// <summary>
	/// The one instance of T in the process, made on first use with T's parameterless
	/// constructor, public or not.
	/// </summary>
	public static class Singleton<T> where T : class
	{
		private static readonly Lazy<T> s_instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

		public static T UniqueInstance
		{
			get { return s_instance.Value; }
		}
	}
}
