/*
 * Lazily builds one shared T on first Instance access; the lock makes concurrent first callers
 * construct only one.
 */
namespace SysaVo.WinForms.Internal
{
	public static class Singleton<T> where T : class, new()
	{
		private static T instance;
		private static readonly object syncRoot = new object();

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = new T();
					}
				}
				return instance;
			}
		}
	}
}
