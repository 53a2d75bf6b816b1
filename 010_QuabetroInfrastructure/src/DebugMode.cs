namespace Quabetro.Infrastructure
{
	public static class DebugMode
	{
		/// <summary>
		/// Для дебага что-то закомментировать поменяв ЭТО на *true*
		/// </summary>
		public static bool Debug
		{
			get
			{
#if DEBUG
				return true;
#else
                return false;
#endif
			}
		}
	}
}
